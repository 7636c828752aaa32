/*
 * Runs the game without an engine, driven by text commands. Main builds scene 0 through Load. It
 * then passes each line of standard input to Run until input ends or Application.Quit raises
 * quitting. Run handles one command: it sets or releases input, calls a GameManager method by
 * name, moves an object, sends a message to an object's scripts, or steps 0.02 s frames and prints
 * the player and torch state. Any exception becomes an "error:" line, so one bad command never
 * ends the session. BuildScene makes the objects, fills the scripts' private fields by reflection
 * through Add, and hides the objects that start off screen.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public static class Host
{
    static void Main()
    {
        bool running = true;
        // Application.Quit invokes quitting, so an exit command ends the loop once the current
        // line has run.
        Application.quitting += () => running = false;
        Load();
        string line;
        while (running && (line = Console.ReadLine()) != null)
        {
            // Non-blank commands are echoed only when input comes from a file or pipe, so a
            // transcript shows each command above its output.
            if (Console.IsInputRedirected && line.Trim() != "")
            {
                Console.WriteLine("> " + line);
            }
            Run(line);
        }
    }

    public static void Load()
    {
        // Index 0 is the only scene. LoadScene removes every existing object before calling
        // BuildScene, so calling Load again gives a fresh scene.
        SceneManager.scenes = new Action[] { BuildScene };
        SceneManager.LoadScene(0);
    }

    public static void Run(string line)
    {
        // Text after # is a comment, and repeated spaces are dropped: "  wait  1 # x" gives the
        // words "wait" and "1".
        string[] word = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (word.Length == 0 ? "" : word[0])
            {
                case "":
                    break;
                case "click":
                    // Only public parameterless GameManager methods can be clicked. An unknown
                    // name makes GetMethod return null, so the Invoke throws and the catch reports
                    // it.
                    typeof(GameManager).GetMethod(word[1]).Invoke(Find("GameManager").GetComponent<GameManager>(), null);
                    break;
                case "hold":
                    // The value defaults to 1, so "hold Jump" acts as a button while "hold
                    // Horizontal -1" sets an axis.
                    Input.Hold(word[1], word.Length > 2 ? float.Parse(word[2]) : 1);
                    break;
                case "release":
                    Input.Release(word[1]);
                    break;
                case "key":
                    // Going through KeyCode turns a name that is not an enum member into an error
                    // before it reaches Input.
                    Input.Press(Enum.Parse<KeyCode>(word[1]).ToString());
                    break;
                case "wait":
                    // Seconds become whole 0.02 s frames: "wait 0.1" runs 5 frames, and "wait
                    // 0.01" runs none but still prints the status line.
                    for (int frames = (int)Math.Round(float.Parse(word[1]) / 0.02f); frames > 0; frames--)
                    {
                        Engine.Frame();
                    }
                    // Every wait ends with this line. It needs Player and Torch to exist,
                    // otherwise the command reports an error after its frames have already run.
                    GameObject player = Find("Player");
                    Console.WriteLine($"t={Time.time:0.00} player at {player.transform.position} velocity {player.GetComponent<Rigidbody2D>().velocity}"
                        + $" facing {(player.transform.localScale.x < 0 ? "left" : "right")} torch {Find("Torch").GetComponent<Light>().intensity:0.000}");
                    break;
                case "at":
                    // Sets the world position directly, bypassing physics, with z fixed at 0.
                    Find(word[1]).transform.position = new Vector3(float.Parse(word[2]), float.Parse(word[3]), 0);
                    break;
                case "send":
                    // A fourth word is sent as a float when it parses as one, else as the named
                    // object's collider. For example, "send Spikes OnTriggerEnter2D Player" passes
                    // the player's BoxCollider2D.
                    Find(word[1]).SendMessage(word[2], word.Length < 4 ? null : float.TryParse(word[3], out float value) ? value : Find(word[3]).GetComponent<Collider2D>());
                    break;
                default:
                    throw new ArgumentException("unknown command " + word[0]);
            }
        }
        catch (Exception e)
        {
            // Methods called through reflection wrap their exceptions in
            // TargetInvocationException, so the inner message is printed when there is one.
            Console.WriteLine("error: " + (e.InnerException ?? e).Message);
        }
    }

    /// <summary>
    /// Unlike GameObject.Find, this fails at once, so a mistyped name becomes an error line instead
    /// of a null reference later.
    /// </summary>
    static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("no object " + name);

    /// <summary>
    /// The names given to Add must match private instance fields of each script. GameManager is
    /// added last among the scripts because it receives the canvases, HUD manager, level and
    /// particle object as references.
    /// </summary>
    static void BuildScene()
    {
        Make("ObserverPattern").AddComponent<ObserverPattern>();
        GameObject start = Make("StartCanvas");
        start.AddComponent<StartScreenUI>();
        GameObject endGame = Make("EndGame");
        Add<EndGameVigrette>(endGame, "textMesh", endGame.AddComponent<TextMeshProUGUI>());
        GameObject hud = Make("HUD");
        UIManager uiManager = Add<UIManager>(hud, "playerLives", Make("Lives", hud).AddComponent<TextMeshProUGUI>(),
            "spiresLeft", Make("Spires", hud).AddComponent<TextMeshProUGUI>());
        GameObject level = Make("Level");
        GameObject ground = Make("Ground", level, 0, -1.4f);
        // Layer 8 is the only bit in the mask 1 << 8 passed to PlayerMovementController, so the
        // ground is the only object in that mask.
        ground.layer = 8;
        Box(ground, 40, 1);
        GameObject player = Make("Player", level);
        player.AddComponent<Rigidbody2D>();
        Box(player, 1, 1.6f);
        player.AddComponent<Animator>();
        player.AddComponent<PlayerInputController>();
        Add<PlayerMovementController>(player, "groundLayer", (LayerMask)(1 << 8));
        MakeSpire(level, "Spire1", 5);
        MakeSpire(level, "Spire2", 10);
        GameObject spikes = Make("Spikes", level, -5);
        Box(spikes, 2, 1);
        spikes.AddComponent<SpikeTrap>();
        GameObject crystal = Make("Crystal", level, 15);
        Box(crystal, 4, 4);
        crystal.AddComponent<Animator>();
        GameObject textOffset = Make("TextOffset", crystal, 15, 2);
        GameObject floatingText = Make("FloatingText", textOffset, 15, 2);
        floatingText.AddComponent<TextMesh>();
        floatingText.AddComponent<Animator>();
        Add<FloatingText>(floatingText, "mainCrystal", Add<MainCrystal>(crystal, "floatingTextOffset", textOffset, "floatingText", floatingText,
            "textToPopUp", new List<string> { "Free us", "Light the spires", "The dark is near" }, "pitchValue", 80f));
        GameObject torch = Make("Torch", level, 2, 1);
        torch.AddComponent<Light>().intensity = 1;
        Add<LightFlicker>(torch, "amount", 0.5f, "speed", 2f);
        AudioMixer mixer = new AudioMixer { name = "Mixer" };
        Add<AudioManager>(Make("AudioManager"), "crystalWhispers", new List<AudioClip> { Clip("Whisper1"), Clip("Whisper2") },
            "footsteps", new List<AudioClip> { Clip("Footstep1"), Clip("Footstep2") }, "jumpClip", Clip("Jump"), "ambienceClip", Clip("Ambience"),
            "backgroundMusicClip", Clip("Music"), "playerSourceGroup", Group(mixer, "Player"), "whispersSourceGroup", Group(mixer, "Whispers"),
            "ambienceSourceGroup", Group(mixer, "Ambience"), "backgroundMusicGroup", Group(mixer, "Music"));
        GameObject menu = Make("Menu");
        GameObject deathParticle = Make("DeathParticle");
        Add<GameManager>(Make("GameManager"), "startCanvas", start, "menuCanvas", menu, "endGameObject", endGame, "uiManager", uiManager,
            "currentScene", level, "respawnPos", new Vector3(0, 0, 0), "playerDeathParticle", deathParticle);
        // Hiding happens after every component is added. Engine.Frame skips inactive objects, so
        // the Awake and Start of anything under these wait until it is shown.
        foreach (GameObject hidden in new[] { menu, endGame, hud, deathParticle, level })
        {
            hidden.SetActive(false);
        }
    }

    static void MakeSpire(GameObject level, string name, float x)
    {
        // Each spire gets a child light and a child particle object at its own x. The particles
        // start hidden.
        GameObject spire = Make(name, level, x);
        Box(spire, 2, 3);
        spire.AddComponent<Animator>();
        GameObject particles = Make(name + " Particles", spire, x);
        Add<Spire>(spire, "lightObject", Make(name + " Light", spire, x).AddComponent<Light>(), "particleObject", particles);
        particles.SetActive(false);
    }

    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        GameObject o = new GameObject(name);
        // A null parent leaves the object at the root. The position is stored as a world value.
        o.transform.SetParent(parent?.transform);
        o.transform.position = new Vector3(x, y, 0);
        return o;
    }

    /// <summary>
    /// The fields array alternates names and values: ("amount", 0.5f, "speed", 2f) sets two fields.
    /// Only non-public instance fields declared by T are found, so a public, inherited or misspelt
    /// name makes GetField return null and the call throw. An odd count throws on fields[i + 1].
    /// </summary>
    static T Add<T>(GameObject o, params object[] fields) where T : Component, new()
    {
        T component = o.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
        {
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, fields[i + 1]);
        }
        return component;
    }

    /// <summary>
    /// The size is set in world units, and the collider stays centred on the object.
    /// </summary>
    static void Box(GameObject o, float width, float height) => o.AddComponent<BoxCollider2D>().size = new Vector2(width, height);

    static AudioClip Clip(string name) => new AudioClip { name = name };

    static AudioMixerGroup Group(AudioMixer mixer, string name) => new AudioMixerGroup { name = name, audioMixer = mixer };
}
