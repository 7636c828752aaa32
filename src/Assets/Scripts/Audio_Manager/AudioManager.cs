/*
 * Owns the game's sounds from one component. Awake adds four AudioSources to its own GameObject,
 * routes each to a mixer group, and starts the looping ambience and music right away. Other
 * scripts reach it through Instance to play single clips. Whispers have their own source, while
 * footsteps, jumps and the death sound share the player source, so a new player clip cuts off the
 * one playing. Background pitch and ambience volume are set by writing float parameters on the
 * mixer that owns the background music group.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : Singleton<AudioManager>
{
    [SerializeField]
    private List<AudioClip> crystalWhispers;
    [SerializeField]
    private List<AudioClip> footsteps;
    [SerializeField]
    private AudioClip jumpClip;
    [SerializeField]
    private AudioClip ambienceClip;
    [SerializeField]
    private AudioClip backgroundMusicClip;

    private AudioSource whisperSource;
    private AudioSource playerSource;

    private AudioSource ambienceSource;
    private AudioSource backgroundMusicSource;

    [Header("Mixer Groups")]
    [SerializeField]
    private AudioMixerGroup playerSourceGroup;
    [SerializeField]
    private AudioMixerGroup whispersSourceGroup;
    [SerializeField]
    private AudioMixerGroup ambienceSourceGroup;
    [SerializeField]
    private AudioMixerGroup backgroundMusicGroup;

    /// <summary>
    /// Starts at 100 but reaches the mixer only when the setter runs; MainCrystal writes its value
    /// divided by 100, so 150 becomes 1.5.
    /// </summary>
    private float backgroundPitchValue = 100f;
    public float BackgroundPitchValue
    {
        get => backgroundPitchValue;
        set
        {
            backgroundPitchValue = value;
            if (backgroundMusicGroup != null)
            {
                backgroundMusicGroup.audioMixer.SetFloat("pitch", backgroundPitchValue);
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
        //sfx
        whisperSource = gameObject.AddComponent<AudioSource>();
        playerSource = gameObject.AddComponent<AudioSource>();
        //ambience
        ambienceSource = gameObject.AddComponent<AudioSource>();
        backgroundMusicSource = gameObject.AddComponent<AudioSource>();
        whisperSource.outputAudioMixerGroup = whispersSourceGroup;
        playerSource.outputAudioMixerGroup = playerSourceGroup;
        ambienceSource.outputAudioMixerGroup = ambienceSourceGroup;
        backgroundMusicSource.outputAudioMixerGroup = backgroundMusicGroup;

        // Called from Awake, so both loops start as soon as the manager exists, before any Start
        // method runs.
        PlayAmbience();
        PlayBackgroundMusic();
    }
    private void PlayAmbience()
    {
        ambienceSource.loop = true;
        ambienceSource.clip = ambienceClip;
        ambienceSource.Play();
    }

    private void PlayBackgroundMusic()
    {
        backgroundMusicSource.loop = true;
        backgroundMusicSource.clip = backgroundMusicClip;
        backgroundMusicSource.Play();
    }

    public void PlayWhisper()
    {
        // Integer Random.Range excludes the upper bound, so 4 clips give an index from 0 to 3; the
        // list needs at least one clip.
        int random = Random.Range(0, crystalWhispers.Count);
        whisperSource.clip = crystalWhispers [random];
        whisperSource.Play();
    }
    public void PlayFootstep()
    {
        int random = Random.Range(0 , footsteps.Count);
        playerSource.clip = footsteps[random];
        playerSource.Play();
    }
    public void PlayJump()
    {
        playerSource.clip = jumpClip;
        playerSource.Play();
    }

    public AudioMixerGroup GetBackgroundMusicGroup() => backgroundMusicGroup;

    public void SetAmbienceValue(float value)
    {
        backgroundMusicGroup.audioMixer.SetFloat("ambienceVolume", value);
    }
    public void PlayPlayerDeathSound()
    {
        int random = Random.Range(0, crystalWhispers.Count);
        playerSource.clip = crystalWhispers[random];
        playerSource.Play();
    }
}
