/*
 * Shows the given end message and asks GameManager to end the game once its effect completes.
 */
using UnityEngine;
using TMPro;

public class EndGameVigrette : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI textMesh;

    public void PostEffectCompleted()
    {
        GameManager.Instance.DoEndGame();
    }

    public void SetText(string text)
    {
        textMesh.text = text;
    }
}
