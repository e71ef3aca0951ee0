using System.Collections;
using UnityEngine;

/// <summary>
/// Base for pooled pickups. Activate resets state, Collect marks the item picked up, and Deactivate
/// unregisters it from its Line. Each subclass then releases it to its own pool.
/// </summary>
public abstract class Collectable : MonoBehaviour {

    [HideInInspector]
    // indicate whether this simple coin is active or if it has been picked up
    public bool isActive { get; protected set; }

    // indicate whether this collectable has been collected
    public bool isCollected { get; protected set; }

    // indicate how long this collectable should
    // stay in its currently collected state before returning to the pool
    protected float limboTime = 3f;

    public Sprite profilePicture;
    public char letter;

    // represent the amount of time a player's rescue operation has been extended
    public int value = 1;

    // reference to the level that this simple coin belongs to
    public Line line { get; set; }

    void Start() {
        isActive = true;
        isCollected = false;
    }

    public void Collect() {
        //for preventing double collection.
        isActive = false;
        isCollected = true;
        OnCollect();
    }

    protected abstract void OnCollect();

    protected virtual void Update()
    {
        // The countdown starts only after collection. It fires once, because limboTime stays at or
        // below 0 until Activate resets it.
        if (isCollected && limboTime > 0f)
        {
            limboTime -= Time.deltaTime;
            if (limboTime <= 0f)
            {
                Deactivate();
            }
        }
    }

    public abstract void Activate();

    public virtual void Deactivate() {

        // line may be unset, and then there is nothing to unregister.
        if (line != null) {

            line.Unregister(gameObject);
        }
    }

    public void DeactivateOnTime(float time) {

        StartCoroutine(IE_DeactivateOnTime(time));
    }

    IEnumerator IE_DeactivateOnTime(float time) {

        // WaitForSeconds uses scaled time, so a lower Time.timeScale delays the deactivation.
        yield return new WaitForSeconds(time);

        Deactivate();
    }
}
