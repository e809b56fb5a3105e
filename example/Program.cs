// The host's part: builds scene "Sample" in code, then runs frames and clicks read from standard input.
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Each name must be a public GUIManager field: Part looks it up by name, and a missing one
    /// leaves f null, so SetValue throws.
    /// </summary>
    static readonly string[] Panels = { "MainScreen", "SettingsScreen", "LevelSelection", "InstructionsScreen", "ModelSelectionScreen", "GameScreen", "PauseScreen", "QuitScreen", "GameOverScreen" };
    static readonly string[] Levels = { "DesertLvl", "VillageLvl", "NatureLvl" };

    static GameObject Make(string name, GameObject parent, Vector3 position = new Vector3())
    {
        GameObject g = new GameObject(name);
        g.transform.parent = parent?.transform;
        g.transform.position = position;
        return g;
    }

    // Makes an object and hands it, or its Text, to the GUIManager field of that name.
    static GameObject Part(GUIManager gui, string name, GameObject parent, bool active = true)
    {
        GameObject g = Make(name, parent);
        g.SetActive(active);
        FieldInfo f = typeof(GUIManager).GetField(name);
        // A Text field gets a new Text component on the object; any other field, such as a panel
        // or a level, gets the object itself.
        f.SetValue(gui, f.FieldType == typeof(Text) ? g.AddComponent<Text>() : g);
        return g;
    }

    // Scene "Sample": every script of src/, placed so that each part of the game can be reached.
    public static void Build()
    {
        GameObject player = Make("Player", null, new Vector3(0, 1, 0));
        player.tag = "Player";
        // Starts off; the tests expect choosing a level to switch it on and pausing to switch it
        // off.
        player.AddComponent<FPSInputControllerMobile>().enabled = false;
        Gun gun = player.AddComponent<Gun>();
        gun.Bullet = player.AddComponent<AS_Bullet>();
        player.AddComponent<GunHanddle>().Gun = gun;

        Make("ScoreManager", null).AddComponent<ScoreManager>();
        GameObject sound = Make("SoundManager", null);
        SoundManager sounds = sound.AddComponent<SoundManager>();
        sounds.soundSource = sound.AddComponent<AudioSource>();
        sounds.musicSource = sound.AddComponent<AudioSource>();
        // Each public AudioClip field gets a clip named after it, so a clip in field buttonSound
        // prints "sound: buttonSound".
        foreach (FieldInfo f in typeof(SoundManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            f.SetValue(sounds, new AudioClip { name = f.Name });

        GUIManager gui = Make("GUI", null).AddComponent<GUIManager>();
        foreach (string name in Panels)
            Part(gui, name, null, false);
        Part(gui, "Score", gui.GameScreen);
        Part(gui, "HighScore", gui.GameOverScreen);
        Part(gui, "GameOverScore", gui.GameOverScreen);
        Part(gui, "soundOnButton", gui.SettingsScreen);
        Part(gui, "soundOffButton", gui.SettingsScreen);
        Part(gui, "buttonSpeed", gui.GameScreen);
        Part(gui, "SpeedUp", gui.GameScreen);
        Part(gui, "FirstPageOfInstructions", gui.InstructionsScreen);
        Part(gui, "SecondPageOfInstructions", gui.InstructionsScreen);
        gui.banner = new AdMobBanner();
        gui.Gunzooming = gun;
        gui.gunhandle = player.GetComponent<GunHanddle>();
        // Under GameScreen the countdown only runs while that panel shows, because RunFrame starts
        // and updates only objects active in the hierarchy.
        gui.timer = Make("Timer", gui.GameScreen).AddComponent<CountDownTiimer>();
        gui.moreAppURL = "https://example.com/more-apps";
        gui.shareURL = "https://example.com/share";

        // Prefabs stay out of the scene list, so FindObjectsOfType, Raycast and Step ignore this
        // crow and its components get no Awake; only its copies take part.
        GameObject crow = GameObject.Prefab("Crow");
        Rigidbody body = crow.AddComponent<Rigidbody>();
        body.useGravity = false;
        crow.AddComponent<BoxCollider>();
        crow.AddComponent<Animation>();
        Hit_Normal hit = crow.AddComponent<Hit_Normal>();
        // These point at the prefab's own object and body; Instantiate rewrites them to each
        // copy's own.
        hit.CrowObject = crow;
        hit.Crow = body;
        hit.Particleprefab = GameObject.Prefab("Particles");
        hit.HitSound = new AudioClip { name = "HitSound" };
        foreach (string name in Levels)
        {
            GameObject level = Part(gui, name, null, false);
            BirdsAnimator birds = Make("Birds", level).AddComponent<BirdsAnimator>();
            birds.Crow = body;
            birds.CrowObj = GameObject.Instantiate(crow, new Vector3(0, 3, 0), Quaternion.identity);
            // Instantiate leaves the copy at the root; parenting it under the level keeps it
            // hidden until that level shows.
            birds.CrowObj.transform.parent = level.transform;
        }

        GameObject villageCrow = Make("VillageCrow", gui.VillageLvl, new Vector3(12, 2, 5));
        Rigidbody villageBody = villageCrow.AddComponent<Rigidbody>();
        villageBody.useGravity = false;
        villageCrow.AddComponent<Animation>();
        villageCrow.AddComponent<CrowController>().Crow = villageBody;

        // Wide boxes across the crows' path: the collider cube, and behind it the destroyer box.
        GameObject cube = Make("Cube", gui.NatureLvl, new Vector3(0, 3, 15));
        // Centred at (0, 3, 15), this box spans x -40..40, y -7..13 and z 14.5..15.5.
        cube.AddComponent<BoxCollider>().size = new Vector3(80, 20, 1);
        cube.AddComponent<CheckCollider>();
        // This one spans z 19.5..20.5, so a crow moving along +z meets the cube first.
        GameObject destroyer = Make("DestroyerBox", gui.NatureLvl, new Vector3(0, 3, 20));
        destroyer.AddComponent<BoxCollider>().size = new Vector3(80, 20, 1);
        destroyer.AddComponent<DestroyerBox>();
    }

    // The player, and so the gun, faces that point.
    public static void Aim(Vector3 point)
    {
        Transform player = GameObject.Find("Player").transform;
        // With the player at (0, 1, 0), aiming at (0, 1, 10) gives forward (0, 0, 1); aiming at
        // the player's own position gives NaN in every component.
        player.forward = (point - player.position).normalized;
    }

    static string Status()
    {
        GUIManager gui = GUIManager.Instance;
        // Find sees only active objects, so this is the level shown, or none.
        string level = Levels.FirstOrDefault(l => GameObject.Find(l) != null) ?? "none";
        IEnumerable<string> crows = GameObject.FindObjectsOfType<Rigidbody>().Select(r => $"({r.transform.position.x:F1},{r.transform.position.y:F1},{r.transform.position.z:F1})");
        return $"t={Time.time:F1} state={gui.currentState} panels={string.Join(",", Panels.Where(p => GameObject.Find(p) != null))} level={level} {gui.Score.text} "
            + $"timer={gui.timer.Minutes}:{gui.timer.Seconds:00} zoom={(gui.Gunzooming.Zooming ? "on" : "off")} crows={string.Join(" ", crows)}";
    }

    static void Main()
    {
        // Fixes the decimal point so F1 output and float.TryParse of aim and wait read "1.5" alike
        // on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Application.Quit does not exit by itself; after OnApplicationQuit it raises this event,
        // so this handler ends the process.
        Application.quitting += () => Environment.Exit(0);
        Application.AddLevel("Sample", Build);
        Application.LoadLevel("Sample");
        // The first frame shows before any click.
        Application.RunFrame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            int frames = 1;
            // A click on the button wired to a public method of GUIManager, else of SoundManager.
            BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            // The whole line must exactly name a parameterless method, since Invoke passes no
            // arguments; DeclaredOnly stops inherited MonoBehaviour methods such as Invoke from
            // matching.
            MethodInfo click = typeof(GUIManager).GetMethod(line, flags);
            object target = GUIManager.Instance;
            if (click == null)
            {
                click = typeof(SoundManager).GetMethod(line, flags);
                target = SoundManager.Instance;
            }
            if (click != null)
                click.Invoke(target, null);
            else if (line == "escape")
                Input.held.Add(KeyCode.Escape);
            else if (words.Length == 4 && words[0] == "aim" && float.TryParse(words[1], out float x) && float.TryParse(words[2], out float y) && float.TryParse(words[3], out float z))
                Aim(new Vector3(x, y, z));
            else if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], out float seconds))
                frames = Math.Max(1, (int)Math.Round(seconds * Application.targetFrameRate));
            else
                Console.WriteLine("unknown command: " + line);
            for (int i = 0; i < frames; i++)
                Application.RunFrame();
            Input.held.Clear();
            Console.WriteLine(Status());
        }
    }
}
