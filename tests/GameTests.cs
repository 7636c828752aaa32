/*
 * Drives the game through Host.Run commands, as a typed session would, and checks object state and
 * the captured console output. xUnit makes a new instance for each test. The constructor sends
 * Console output to a buffer, reloads the scene, lets the first frames wake the start screen,
 * clicks StartGame and ends the start canvas fade, so every test begins with the level and HUD
 * shown. Dispose releases the inputs the tests hold, because Input keeps them in static state that
 * Host.Load does not clear.
 */
using System;
using System.IO;
using TMPro;
using UnityEngine;
using Xunit;

public class GameTests : IDisposable
{
    /// <summary>
    /// Collects everything printed since construction, so tests can search for sounds, errors and
    /// messages in order.
    /// </summary>
    StringWriter output = new StringWriter();

    public GameTests()
    {
        Console.SetOut(output);
        Host.Load();
        // The first wait lets the active objects run Awake and Start before the click. The last
        // one gives the newly shown level five frames to wake.
        Play("wait 0.1", "click StartGame", "send StartCanvas OnFadeOutFinished", "wait 0.1");
    }

    /// <summary>
    /// Without these releases a held axis or button would still be down in the next test's fresh
    /// scene.
    /// </summary>
    public void Dispose() => Play("release Horizontal", "release Jump", "release Action");

    static void Play(params string[] lines) => Array.ForEach(lines, Host.Run);

    static GameObject Find(string name) => GameObject.Find(name);

    static T Get<T>(string name) => Find(name).GetComponent<T>();

    static string Text(string name) => Get<TextMeshProUGUI>(name).text;

    static Vector2 Velocity() => Get<Rigidbody2D>("Player").velocity;

    /// <summary>
    /// The sequence the tests use to light a spire: enter its trigger, hold Action for three
    /// frames, finish the lighting animation, then leave.
    /// </summary>
    static void LightSpire(string spire) => Play($"send {spire} OnTriggerEnter2D Player", "hold Action", "wait 0.06", "release Action",
        "send Player OnLightingFinished", $"send {spire} OnTriggerExit2D Player");

    [Fact]
    public void StartShowsLevelAndHudWithThreeLives()
    {
        Assert.True(Find("Level").activeSelf && Find("HUD").activeSelf);
        Assert.False(Find("StartCanvas").activeSelf);
        Assert.Equal(3, GameManager.Instance.LivesLeft);
        // Two spires are built, so "x 2 left" is the count before any is lit.
        Assert.Equal(("x 3", "x 2 left"), (Text("Lives"), Text("Spires")));
    }

    [Fact]
    public void EscapeOpensAndClosesTheMenu()
    {
        Play("key Escape", "wait 0.04");
        Assert.True(Find("Menu").activeSelf);
        Play("key Escape", "wait 0.04");
        Assert.False(Find("Menu").activeSelf);
    }

    [Fact]
    public void RestartLoadsTheSceneAnew()
    {
        GameManager first = GameManager.Instance;
        GameObject player = Find("Player");
        Play("send Spikes OnTriggerEnter2D Player", "click RestartGame", "wait 0.04");
        // New instances after RestartGame show that the scene was rebuilt, not reset, and the
        // lives are back to three even though the spikes cost one.
        Assert.NotSame(first, GameManager.Instance);
        Assert.NotSame(player, Find("Player"));
        Assert.Equal(3, GameManager.Instance.LivesLeft);
    }

    [Fact]
    public void SecondSingletonLogsAnErrorAndTheFirstStays()
    {
        GameManager first = GameManager.Instance;
        // The new object is active, so its GameManager wakes on the next frame, when an Instance
        // already exists.
        new GameObject("Second").AddComponent<GameManager>();
        Play("wait 0.02");
        Assert.Same(first, GameManager.Instance);
        Assert.Contains("Trying to instanciate a second instance", output.ToString());
    }

    [Fact]
    public void ExitQuitsTheApplication()
    {
        bool quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        Play("click ExitGame");
        Application.quitting -= onQuit;
        Assert.True(quit);
    }

    [Fact]
    public void RunSetsVelocityFacingAndAnimatorSpeed()
    {
        Play("hold Horizontal 0.5", "wait 0.04");
        // An axis of 0.5 gives 4 and an axis of -1 gives -8, so the run speed is 8 times the axis.
        Assert.Equal(4, Velocity().x);
        Assert.Equal(0.5f, Get<Animator>("Player").GetFloat("speed"));
        Play("hold Horizontal -1", "wait 0.04");
        Assert.Equal(-8, Velocity().x);
        // Facing left is shown by a negative x scale, as the host's status line also reads it.
        Assert.Equal(-1, Find("Player").transform.localScale.x);
    }

    [Fact]
    public void JumpFromGroundHoldsAndFallIsCapped()
    {
        Play("hold Jump", "wait 0.04");
        // The upward velocity keeps rising while Jump is held: 6.3 after two frames, 8.2 one frame
        // later. The stub body has no gravity, so only the script changes it.
        Assert.Equal(6.3f, Velocity().y, 3);
        Assert.Contains("AudioManager: plays Jump on Player", output.ToString());
        Play("wait 0.02");
        Assert.Equal(8.2f, Velocity().y, 3);
        Get<Rigidbody2D>("Player").velocity = new Vector2(0, -40);
        Play("release Jump", "wait 0.02");
        // A fall of -40 is capped at -25 within one frame.
        Assert.Equal(-25, Velocity().y);
    }

    [Fact]
    public void GroundIsFoundByEitherFootAndCoyoteTimeIsShort()
    {
        Animator animator = Get<Animator>("Player");
        // The ground box spans x from -20 to 20, so at 20.3 the player's centre is already past
        // its edge, yet the ground is still found.
        Play("at Player 20.3 0", "wait 0.02");
        Assert.True(animator.GetBool("isOnGround"));
        Play("at Player 20.5 0", "hold Jump", "wait 0.04");
        Assert.False(animator.GetBool("isOnGround"));
        // At 20.5 a jump still happens right after the player was on the ground.
        Assert.Equal(6.3f, Velocity().y, 3);
        Play("release Jump", "wait 0.2");
        float before = Velocity().y;
        Play("hold Jump", "wait 0.1");
        // After 0.2 s in the air a new jump changes nothing, so the grace period is shorter than
        // that.
        Assert.Equal(before, Velocity().y);
    }

    [Fact]
    public void LightingASpireBloomsOnlyTheSpireThePlayerStaysIn()
    {
        LightSpire("Spire1");
        Assert.True(Find("Spire1 Particles").activeSelf);
        Assert.Equal(30, Get<Light>("Spire1 Light").range);
        Assert.Equal("Spire Bloom", Get<Animator>("Spire1").state);
        Assert.Equal("x 1 left", Text("Spires"));
        // Spire2 is left before Action is held, so finishing the lighting neither blooms it nor
        // changes the count.
        Play("send Spire2 OnTriggerEnter2D Player", "send Spire2 OnTriggerExit2D Player", "hold Action", "wait 0.06", "send Player OnLightingFinished");
        Assert.False(Find("Spire2 Particles").activeSelf);
        Assert.Equal("x 1 left", Text("Spires"));
    }

    [Fact]
    public void NoRunAndNoJumpWhileLighting()
    {
        // No OnLightingFinished is sent, so lighting is still under way while Horizontal and Jump
        // are held, and the velocity stays zero.
        Play("hold Action", "wait 0.04", "release Action", "hold Horizontal 1", "hold Jump", "wait 0.06");
        Assert.Equal(new Vector2(0, 0), Velocity());
    }

    [Fact]
    public void LastSpireWinsAndTheEndHidesTheLevel()
    {
        LightSpire("Spire1");
        LightSpire("Spire2");
        Assert.True(Find("EndGame").activeSelf);
        Assert.StartsWith("Spirits are free now", Text("EndGame"));
        // The end screen's post effect finishing is what hides the level.
        Play("send EndGame PostEffectCompleted");
        Assert.False(Find("Level").activeSelf);
    }

    [Fact]
    public void SpikesCostALifeOnceAndThePlayerRespawns()
    {
        // Two trigger entries in a row cost only one life. After 1.4 s the player is hidden and
        // the death particle clone exists; 0.2 s later the player is back at the respawn x of 0
        // and the clone is gone.
        Play("at Player -5 0", "send Spikes OnTriggerEnter2D Player", "send Spikes OnTriggerEnter2D Player", "wait 1.4");
        Assert.Equal("x 2", Text("Lives"));
        Assert.False(Find("Player").activeSelf);
        // Only output after the hit message counts, so the whisper has to follow the hit.
        Assert.Contains("AudioManager: plays Whisper", output.ToString().Split("is Hit!")[1]);
        Assert.NotNull(Find("DeathParticle(Clone)"));
        Play("wait 0.2");
        Assert.True(Find("Player").activeSelf);
        Assert.Equal(0, Find("Player").transform.position.x);
        Assert.Null(Find("DeathParticle(Clone)"));
    }

    [Fact]
    public void LastLifeLostIsDefeatWithoutRespawn()
    {
        // Each wait is longer than the 1.6 s respawn seen above, so every hit lands on a shown
        // player and the third one is the last life.
        Play("send Spikes OnTriggerEnter2D Player", "wait 1.6", "send Spikes OnTriggerEnter2D Player", "wait 1.6", "send Spikes OnTriggerEnter2D Player", "wait 2");
        Assert.Equal("x 0", Text("Lives"));
        Assert.StartsWith("Darkness prevailed", Text("EndGame"));
        Assert.True(Find("EndGame").activeSelf);
        Assert.False(Find("Player").activeSelf);
    }

    [Fact]
    public void CrystalWhispersAndSpeaksOnlyWhileThePlayerIsNear()
    {
        Assert.Contains("AudioManager: plays Whisper", output.ToString());
        // Away from the crystal, a finished animation and 5.1 s bring no text.
        Play("send FloatingText AnimationFinished", "wait 5.1");
        Assert.Null(Get<TextMesh>("FloatingText").text);
        Play("send Crystal OnTriggerEnter2D Player");
        Assert.Equal("Chromatic Abberation On", Get<Animator>("Crystal").state);
        Play("wait 5.1");
        Assert.NotNull(Get<TextMesh>("FloatingText").text);
        Assert.Equal("Crystal Speaking Text", Get<Animator>("FloatingText").state);
        Vector3 offset = Find("TextOffset").transform.position;
        // The text offset is checked only against ranges around the crystal, within 1.5 on each
        // axis and 22 degrees of tilt, since its value is random.
        Assert.InRange(offset.x, 13.5f, 16.5f);
        Assert.InRange(offset.y, 0.5f, 3.5f);
        Assert.InRange(Find("TextOffset").transform.eulerAngles.z, -22, 22);
        Play("send Crystal OnTriggerExit2D Player");
        Assert.Equal("Chromatic Abberation Off", Get<Animator>("Crystal").state);
        output.GetStringBuilder().Clear();
        // After a reload and only one frame past StartGame, the whispers start again in the new
        // scene.
        Host.Load();
        Play("click StartGame", "wait 0.02");
        Assert.Contains("plays Whisper", output.ToString());
    }

    [Fact]
    public void SoundLoopsFootstepsOnGroundAndMixerEvents()
    {
        Assert.Contains("AudioManager: plays Ambience looped on Ambience", output.ToString());
        Assert.Contains("AudioManager: plays Music looped on Music", output.ToString());
        Play("send Player PlayFootstep", "at Player 0 3", "wait 0.02", "send Player PlayFootstep", "send Player PlayJump");
        // Two parts mean exactly one footstep was printed: the second PlayFootstep, with the
        // player raised to y 3, plays nothing.
        Assert.Equal(2, output.ToString().Split("plays Footstep").Length);
        Assert.EndsWith("AudioManager: plays Jump on Player", output.ToString().Trim());
        Play("send Crystal SetAudioBackgroundPitch", "send Crystal SetAudioAmbienceValume -10");
        UnityEngine.Audio.AudioMixer mixer = AudioManager.Instance.GetBackgroundMusicGroup().audioMixer;
        mixer.GetFloat("pitch", out float pitch);
        mixer.GetFloat("ambienceVolume", out float volume);
        // A pitchValue of 80 sets the mixer pitch to 0.8. The volume -10 arrives as a float
        // because Run parses it.
        Assert.Equal((0.8f, -10f), (pitch, volume));
    }

    [Fact]
    public void TorchFlickersSmoothlyAroundItsStartIntensity()
    {
        Light torch = Get<Light>("Torch");
        float start = torch.intensity;
        float last = start;
        for (int i = 0; i < 50; i++)
        {
            Play("wait 0.02");
            // Each frame the intensity stays within 1 to 1.5 and moves by less than 0.05. After 50
            // frames, one second, it must differ from the start.
            Assert.InRange(torch.intensity, 1, 1.5f);
            Assert.InRange(torch.intensity - last, -0.05f, 0.05f);
            last = torch.intensity;
        }
        Assert.NotEqual(start, last);
    }
}
