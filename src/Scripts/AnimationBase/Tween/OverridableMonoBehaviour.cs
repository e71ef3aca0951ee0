using UnityEngine;

/// <summary>
/// Behaviour whose per-frame work is UpdateMe, called once a frame
/// </summary>
public class OverridableMonoBehaviour : MonoBehaviour
{
    public virtual void UpdateMe()
    {
    }

    void Update()
    {
        UpdateMe();
    }
}
