/*
 * Reports the end of a text animation to its crystal, which may then queue the next line.
 */
using UnityEngine;

public class FloatingText : MonoBehaviour
{
    [SerializeField]
    private MainCrystal mainCrystal;
    private void AnimationFinished()
    {
        mainCrystal.SetFloatingText();
        mainCrystal.isAnimationFinished = true;
    }
}
