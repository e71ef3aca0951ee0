using UnityEngine;

// Keeps its object across scene loads (GameSettings.ResetData destroys them all to start afresh).
public class DontDestroyOnLoad : MonoBehaviour
{
    private void Awake()
    {
        Object.DontDestroyOnLoad(gameObject);
    }
}
