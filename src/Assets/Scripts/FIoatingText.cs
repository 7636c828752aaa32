using UnityEngine;

public class FloatingText : MonoBehaviour
{
    [SerializeField]
    private MainCrystal mainCryslal;
    private void AnimationFinished()
    {
        mainCryslal.SetFloatingText();
        mainCryslal.isAnimationFinished = true;
    }
}
