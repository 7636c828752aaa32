/*
 * Kills whatever enters its trigger by passing it to GameManager.PlayerDeath.
 */
using UnityEngine;

public class SpikeTrap : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        Debug.Log(collision.gameObject.name + " is Hit!");
        GameManager.Instance.PlayerDeath(collision.gameObject);
    }
}
