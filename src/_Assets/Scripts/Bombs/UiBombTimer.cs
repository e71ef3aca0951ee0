using UnityEngine;

// The timer panel over a bomb (or over the gate): its look follows its type, its TweenPlayer plays a warning when
// time runs short, and it shows a cross once its bomb is disabled.
public class UiBombTimer : MonoBehaviour
{
    public enum Type
    {
        Normal,
        Highscore,
        Gate
    }

    public GameObject coin;
    public GameObject cross;
    public GameObject[] typeObjects = new GameObject[0];    // one look for each Type, in its order

    public void Init(Type type, bool reset = false)
    {
        for (int i = 0; i < typeObjects.Length; i++)
            typeObjects[i].SetActive(i == (int)type);

        if (reset)
        {
            Reset();
            cross.SetActive(false);
        }
    }

    public void PlayWarning()
    {
        GetComponent<TweenPlayer>().Play();
    }

    public void Reset()
    {
        GetComponent<TweenPlayer>().ResetToStart();
    }

    public void ActivateCross()
    {
        Reset();
        cross.SetActive(true);
    }
}
