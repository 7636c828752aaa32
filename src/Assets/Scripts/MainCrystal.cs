/*
 * Drives a crystal that speaks while the player is near. Entering its trigger turns on an effect
 * and, if the last line has finished, starts the floating-text routine. The routine waits a random
 * delay, scatters and tilts the text anchor around its start, picks a random line, restarts the
 * text animation and plays a whisper. FloatingText calls back when that animation ends, so lines
 * repeat until the player leaves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainCrystal : MonoBehaviour
{
    [SerializeField]
    private GameObject floatingTextOffset;
    [SerializeField]
    private GameObject floatingText;

    [SerializeField]
    private List<string> textToPopUp;
    [SerializeField]
    private float pitchValue;

    private int crystalSpeakingTextID;
    private int chromaticAberrationOnID;
    private int chromaticAberrationOffID;

    private Vector3 startingOffset;
    float xOffset = 1.5f;
    float yOffset = 1.5f;
    float zAngleOffset = 22f;

    private bool isPlayerNearCrystal = false;
    float maxDelay = 5f;
    /// <summary>
    /// True from the end of one text animation until the next one starts; FloatingText sets it and
    /// the routine clears it.
    /// </summary>
    public bool isAnimationFinished = false;
    
    void Start()
    {
        startingOffset = floatingTextOffset.transform.position;
        crystalSpeakingTextID = Animator.StringToHash("Crystal Speaking Text");
        chromaticAberrationOnID = Animator.StringToHash("Chromatic Abberation On");
        chromaticAberrationOffID = Animator.StringToHash("Chromatic Abberation Off");
        AudioManager.Instance.PlayWhisper();
    }

    public void SetFloatingText()
    {
        if(isPlayerNearCrystal)
        {
            StartCoroutine(SetFloatingTextRoutine());
        }
    }

    IEnumerator SetFloatingTextRoutine()
    {
        // Float Random.Range, so the delay is anywhere from 0 to 5 seconds.
        yield return new WaitForSeconds(Random.Range(0, maxDelay));

        float randomOffsetX = Random.Range(-xOffset, xOffset);
        float randomOffsetY = Random.Range(-yOffset, yOffset);
        // The offset is taken from the position saved in Start, not the last one, so the anchor
        // stays within 1.5 units of it on each axis.
        floatingTextOffset.transform.position = new Vector3(startingOffset.x + randomOffsetX, startingOffset.y + randomOffsetY, startingOffset.z);

        float randomAngle = Random.Range(-zAngleOffset, zAngleOffset);
        Vector3 eulerAngles = floatingTextOffset.transform.eulerAngles;
        eulerAngles.z = randomAngle;
        floatingTextOffset.transform.eulerAngles = eulerAngles;

        int random = Random.Range(0, textToPopUp.Count);
        floatingText.GetComponent<TextMesh>().text = textToPopUp[random];

        // Layer -1 and time 0 restart the state from its beginning even if it is already playing.
        floatingText.GetComponent<Animator>().Play(crystalSpeakingTextID, -1, 0f);
        AudioManager.Instance.PlayWhisper();
        isAnimationFinished = false;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        isPlayerNearCrystal = true;
        if(isAnimationFinished)
        {
            SetFloatingText();
        }
        GetComponent<Animator>().Play(chromaticAberrationOnID);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        isPlayerNearCrystal = false;
        GetComponent<Animator>().Play(chromaticAberrationOffID);
    }

    public void SetAudioBackgroundPitch()
    {
        // A pitchValue of 150 sends 1.5 to the mixer.
        AudioManager.Instance.BackgroundPitchValue = pitchValue / 100;
    }

    public void SetAudioAmbienceValume(float value) => AudioManager.Instance.SetAmbienceValue(value);

}
