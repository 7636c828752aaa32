/*
 * Shows the lives and spires left, such as "x 3" and "x 2 left", read from GameManager whenever
 * its counts change.
 */
using UnityEngine;
using TMPro;

public class UIManager : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI playerLives;
    [SerializeField]
    private TextMeshProUGUI spiresLeft;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void UpdateUI()
    {
        playerLives.text = "x " + GameManager.Instance.LivesLeft;
        spiresLeft.text = "x " + GameManager.Instance.SpiresLeft + " left";
    }
}
