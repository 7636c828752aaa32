/*
 * Holds the lives and spires left in a run and reacts to them. Both property setters refresh the
 * UI and, when a count reaches zero, activate the end-game object with the win or defeat text.
 * Spires add themselves in Start and subtract when lit. SpikeTrap calls PlayerDeath, which spends
 * a life, hides the player, plays the death sound and particle, then respawns the player after
 * playerRespawnTime unless no lives remain.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : Singleton<GameManager>
{
    [SerializeField]
    private GameObject startCanvas;
    [SerializeField]
    private GameObject menuCanvas;
    [SerializeField]
    private GameObject endGameObject;
    [SerializeField]
    private UIManager uiManager;
    [SerializeField]
    private GameObject currentScene;

    [SerializeField]
    private Vector3 respawnPos;
    private float playerRespawnTime = 1.5f;

    [SerializeField]
    private GameObject playerDeathParticle;

    string winText = "Spirits are free now from their prison \n\n Your purpose here is completed";
    string defeatText = "Darkness prevailed upon you\n\nYou are now returned back to your prison";

    private int spiresLeft;
    public int SpiresLeft { 
        get => spiresLeft;
        set
        {
            spiresLeft = value;
            if (uiManager != null)
            {
                uiManager.UpdateUI();
            }
            // Spires count up from zero in their Start calls, so zero comes again only when the
            // last one is lit.
            if(spiresLeft == 0)
            {
                endGameObject.GetComponent<EndGameVigrette>().SetText(winText);
                endGameObject.SetActive(true);
            }
        }
    }

    private int livesLeft = 3;
    public int LivesLeft
    {
        get => livesLeft;
        set
        {
            livesLeft = value;
            if (uiManager != null)
            {
                uiManager.UpdateUI();
            }
            if (livesLeft == 0)
            {
                endGameObject.GetComponent<EndGameVigrette>().SetText(defeatText);
                endGameObject.SetActive(true);
            }
        }
    }

    public void StartGame()
    {
        // Writes the field, not the property, so neither the UI refresh nor the zero check runs.
        livesLeft = 3;
        currentScene.SetActive(true);
        uiManager.gameObject.SetActive(true);
    }
    public void SetMenu()
    {
        menuCanvas.SetActive(!menuCanvas.activeSelf);
    }

    public void RestartGame()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    public void ExitGame()
    {
        Application.Quit();
    }

    public void DoEndGame()
    {
        currentScene.SetActive(false);
    }
    public void PlayerDeath(GameObject player)
    {
        // An inactive player is already dead and waiting to respawn, so another hit in that window
        // costs no extra life.
        if (!player.activeSelf) return;

        LivesLeft--;
        player.SetActive(false);   
        
        AudioManager.Instance.PlayPlayerDeathSound();
        StartCoroutine(PlayerDeathParticles(player));
        
        // Example: with 3 lives, the third death takes LivesLeft to 0, the setter shows the defeat
        // text, and no respawn is scheduled.
        if (LivesLeft == 0) return;

        StartCoroutine(RespawnPlayer(player));
    }

    IEnumerator RespawnPlayer(GameObject player)
    {
        yield return new WaitForSeconds(playerRespawnTime);
        player.transform.position = respawnPos;
        player.SetActive(true);
    }

    IEnumerator PlayerDeathParticles(GameObject player)
    {
        GameObject deathParticle = Instantiate(playerDeathParticle, player.transform.position, player.transform.rotation);

        yield return new WaitForSeconds(playerRespawnTime);
        Destroy(deathParticle);
    }
}
