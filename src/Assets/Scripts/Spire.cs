/*
 * Counts itself as a spire to light in Start, and joins the action observer list while something
 * is inside its trigger. When notified, it lights up, blooms and lowers the spire count.
 */
using UnityEngine;

public class Spire : MonoBehaviour, IObserver
{
    [SerializeField]
    private GameObject parentObject;
    [SerializeField]
    private Light lightObject;
    [SerializeField]
    private GameObject particleObject;

    [SerializeField]
    private float torchLitRange = 30f;

    public void Notify()
    {
        particleObject.SetActive(true);
        lightObject.range = torchLitRange;
        GetComponent<Animator>().Play("Spire Bloom");
        // When this brings the count to zero, GameManager shows the win text.
        GameManager.Instance.SpiresLeft--;
    }

    void Start()
    {
        GameManager.Instance.SpiresLeft++;
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        ObserverPattern.Instance.AddActionObserver(this);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        ObserverPattern.Instance.RemoveActionObserver(this);
    }
}
