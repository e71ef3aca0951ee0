using System.Collections;
using UnityEngine;

// Coroutine helpers.
public static class CoroutineUtil
{
    // Waits in real time, so that the wait also ends while Time.timeScale is 0.
    public static IEnumerator WaitForRealSeconds(float time)
    {
        yield return new WaitForSecondsRealtime(time);
    }
}
