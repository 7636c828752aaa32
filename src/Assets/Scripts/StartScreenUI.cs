/*
 * Deactivates its own object when the start screen's fade-out finishes.
 */
using UnityEngine;

public class StartScreenUI : MonoBehaviour
{
    public void OnFadeOutFinished()
    {
        gameObject.SetActive(false);
    }
}
