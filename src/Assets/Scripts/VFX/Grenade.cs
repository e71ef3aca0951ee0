/*
 * Moves a pooled grenade from one point to another along two animation curves, one for horizontal
 * progress and one for height, and returns it to the pool when its time runs out.
 */
using UnityEngine;

public class Grenade : MonoBehaviour 
{
    #region PUBLIC_VARIABLES

    public AnimationCurve position;
    public AnimationCurve positionY;
    public float time = 0F;

    #endregion

    #region PRIVATE_VARIABLES

    private Vector3 fromPosition;
    private Vector3 toPosition;
    private Vector3 diffPosition;
    private bool isRunning = false;

    #endregion

    #region UNITY_CALLBACK

    void Start()
    {
    }

    void Update()
    {
        if (isRunning)
        {
            transform.position = new Vector3(fromPosition.x - diffPosition.x * position.Evaluate(time), fromPosition.y - diffPosition.y * positionY.Evaluate(time), fromPosition.z - diffPosition.z * position.Evaluate(time));
            // Time runs at 1.5x real time, so reaching the 1.7 cutoff takes about 1.13 s; the
            // curves are sampled up to 1.7.
            time += Time.deltaTime * 1.5F;
        }

        if (time > 1.7f)
        {
            isRunning = false;
            Singleton<ObjectPoolManager>.Instance.grenadePool.Release(gameObject);
        }
    }

    #endregion

    #region PUBLIC_METHOD

    public void Init(Vector3 from, Vector3 to)
    {
        time = 0F;
        diffPosition = from - to;
        fromPosition = from;
        toPosition = to;
        isRunning = true;
    }

    #endregion
}
