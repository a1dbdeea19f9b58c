// The host's part for the game: builds the scenes the scripts load by name, wiring each component
// as the inspector would (blank placeholder clips, no art), and runs typed commands at 60 frames a second.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using MoreMountains.Tools;
using StandIn;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Program
{
    static readonly Dictionary<string, Action> buttons = new();
    static PlayableDirector director;
    static MMProgressBar bar;
    static bool quit;

    public static void Main() => Run(Console.In);

    public static void Run(TextReader input)
    {
        quit = false;
        Application.quitting += () => quit = true;
        SceneManager.sceneLoaded += (scene, mode) => Build(scene.name);
        SceneManager.LoadScene("Samantha");
        Host.Step(1 / 60f);
        for (string line; !quit && (line = input.ReadLine()) != null;)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                if (words.Length == 0) continue;
                Command(words);
                if (!quit && words[0] is not ("wait" or "show")) Host.Step(1 / 60f);
            }
            catch (Exception e) when (e is IndexOutOfRangeException or FormatException or ArgumentException or KeyNotFoundException)
            {
                Console.WriteLine($"cannot do '{line}': {e.Message}");
            }
        }
    }

    static void Command(string[] w)
    {
        switch (w[0])
        {
            case "wait": for (var n = Math.Round(Number(w[1]) * 60); n > 0; n--) Host.Step(1 / 60f); break;
            case "axis": Host.SetAxis(w[1], Number(w[2])); break;
            case "key": Host.PressKey(Enum.Parse<KeyCode>(w[1])); break;
            case "enter" or "exit": Host.Trigger(Find(w[1]), Find(w[2]), w[0] == "enter"); break;
            case "hover" or "leave": Host.Pointer(Find(w[1]), w[0] == "hover"); break;
            case "click": buttons[w[1]](); break;
            case "focus": Host.Focus(bool.Parse(w[1])); break;
            case "show": Show(); break;
            default: Console.WriteLine("unknown command: " + w[0]); break;
        }
    }

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);
    static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("no object named " + name);

    static void Show()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
        foreach (var player in Object.FindObjectsOfType<PlayerController>())
            Console.WriteLine($"{player.name} at {player.transform.position} facing {player.transform.eulerAngles.y:F0} running {player.GetComponent<Animator>().GetBool("running")} indicator {player.interactIndicator.activeSelf}");
        foreach (var guard in Object.FindObjectsOfType<EnemyAI>())
            Console.WriteLine($"{guard.name} at {guard.transform.position} facing {GameObject.Find(guard.name + "Visuals").transform.eulerAngles.y:F0}");
        if (Host.LiveCamera is { } live) Console.WriteLine("live camera " + live.name);
        if (bar != null) Console.WriteLine($"bar {bar.Fill:F1}");
        if (FoodManager.Instance != null) Console.WriteLine("hasEaten " + FoodManager.Instance.hasEaten);
        foreach (var source in Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying))
            Console.WriteLine($"{source.name} plays {source.clip.name}");
        if (director != null) Console.WriteLine("cutscene " + director.state);
        foreach (var text in Object.FindObjectsOfType<TextMeshProUGUI>())
            Console.WriteLine($"button {text.text} {text.fontStyle}");
    }

    static void Build(string scene)
    {
        buttons.Clear();
        if (scene == "Samantha")
        {
            var menu = new GameObject("MainMenu").AddComponent<MainMenuScript>();
            Button("Start", menu.StartGame, true);
            Button("Quit", menu.QuitGame, true);
            var music = new GameObject("MenuMusic").AddComponent<AudioPlaylistController>();
            music.songs = new[] { Clip("Menu theme", 30), Clip("Menu waltz", 30) };
            music.altavoz = music.gameObject.AddComponent<AudioSource>();
        }
        else if (scene == "DeadShit") Button("Menu", new GameObject("DeadMenu").AddComponent<MainMenuScript>().GoMenu, false);
        else if (scene == "Park") Park();
    }

    static void Button(string name, Action click, bool underline)
    {
        var button = new GameObject(name);
        buttons[name] = click;
        if (!underline) return;
        button.AddComponent<ButtonUnderlineScript>();
        Make(name + "Text", default, button.transform).AddComponent<TextMeshProUGUI>().text = name;
    }

    static AudioClip Clip(string name, int seconds) => AudioClip.Create(name, seconds * 44100, 2, 44100, false);

    static GameObject Make(string name, Vector3 position, Transform parent = null, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.position = position;
        go.transform.SetParent(parent);
        return go;
    }

    static GameObject Area(string name, Vector3 position, string tag = "Untagged", Transform parent = null)
    {
        var area = Make(name, position, parent, tag);
        area.AddComponent<BoxCollider>();
        return area;
    }

    static void Park()
    {
        var camera = Make("Main Camera", new Vector3(0, 8, -12), tag: "MainCamera");
        camera.AddComponent<Camera>();
        camera.transform.rotation = Quaternion.Euler(30, 0, 0);
        var cameras = new[] { "General", "Maze", "Restaurant", "Pond", "Player" }
            .Select(area => new GameObject(area + "Cam").AddComponent<CinemachineCamera>()).ToArray();
        cameras[0].Priority = 1;

        var one = Player("Player1", InputSource.WASD, Vector3.zero);
        one.cloneAnimators.Add(new GameObject("Player1Clone").AddComponent<Animator>());
        one.yOffsetForClone = 2;
        var changer = one.gameObject.AddComponent<CameraChanger>();
        foreach (var (field, cam) in new[] { "general", "maze", "restaurant", "pond", "mycamera" }.Zip(cameras))
            Host.Set(changer, field, cam);
        Player("Player2", InputSource.IJKL, new Vector3(3, 0, 0));
        Area("Maze", new Vector3(20, 0, 0), "Maze");
        Area("Restaurant", new Vector3(-20, 0, 0), "Restaurant");

        new GameObject("FoodManager").AddComponent<FoodManager>();
        var minigame = new GameObject("Minigame");
        minigame.SetActive(false);
        bar = minigame.AddComponent<MMProgressBar>();
        var mashing = minigame.AddComponent<MashingGame>();
        Host.Set(mashing, "key", KeyCode.Space);
        Host.Set(mashing, "progressBar", bar);
        var counter = Area("Counter", new Vector3(0, 0, 5), "Interactable").AddComponent<Interactable>();
        (counter.e = new UnityEvent()).AddListener(() => minigame.SetActive(true));

        Guard("Guard", false, new Vector3(10, 0, 0), new Vector3(10, 0, 6));
        Guard("Watchman", true, new Vector3(-10, 0, 0), new Vector3(-10, 0, 0));

        var timeline = new GameObject("Timeline");
        timeline.SetActive(false);
        director = timeline.AddComponent<PlayableDirector>();
        Host.Set(Area("CutsceneZone", new Vector3(0, 0, 20)).AddComponent<CutsceneTrigger>(), "timeline", director);

        Make("Sprite", new Vector3(5, 1, 5)).AddComponent<Billboard>();
        new GameObject("Splash").AddComponent<SoundParticle>().clip = Clip("Splash", 1);
        new GameObject("ParkMusic").AddComponent<MusicPlayer>().clips = new List<AudioClip> { Clip("Park theme", 20), Clip("Park march", 20) };
    }

    static PlayerController Player(string name, InputSource source, Vector3 position)
    {
        var player = Make(name, position, tag: "Player");
        player.AddComponent<CharacterController>();
        player.AddComponent<Animator>();
        var controller = player.AddComponent<PlayerController>();
        controller.inputSource = source;
        controller.m_SpeedMultiplier = 5;
        controller.cloneAnimators = new List<Animator>();
        controller.interactIndicator = Make(name + "Indicator", position, player.transform);
        controller.interactIndicator.SetActive(false);
        return controller;
    }

    static void Guard(string name, bool stationary, Vector3 from, Vector3 to)
    {
        var guard = Make(name, from);
        var ai = guard.AddComponent<EnemyAI>();
        Host.Set(ai, "isStationary", stationary);
        Host.Set(ai, "enemyVisuals", Make(name + "Visuals", from, guard.transform));
        Area(name + "Field", from, parent: guard.transform).AddComponent<DetectionField>();
        Host.Set(ai, "patrolPoints", new[] { Make(name + "PointA", from), Make(name + "PointB", to) });
        var facing = Make(name + "Facing90", from);
        facing.transform.rotation = Quaternion.Euler(0, 90, 0);
        Host.Set(ai, "targetRotations", new[] { Make(name + "Facing0", from).transform, facing.transform });
        Host.Set(ai, "rotationSpeed", stationary ? 30f : 90f);
        Host.Set(ai, "moveSpeed", 2f);
    }
}
