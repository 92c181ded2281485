// The example host: it does the Unity engine's part for the game's scripts, through the stand-in in stubs/UnityEngine.
// It builds the scenes' objects, runs frames, and turns the commands typed on standard input into taps, touches and presses.
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using UnityEngine;

public static class Program
{
    #region fields

    /// <summary>
    /// Set once from the command line; it decides which of the two scene 1 builds BuildScene makes:
    /// a bare MenuMain object, or the UIManager with its buttons and level pages.
    /// </summary>
    public static bool UseMenuMain;

    /// <summary>
    /// The position each finger id had in its last touch command, kept for the whole run, so
    /// deltaPosition is the move since that finger's previous command.
    /// </summary>
    private static readonly Dictionary<int, UnityEngine.Vector2> lastPositions = new Dictionary<int, UnityEngine.Vector2>();

    #endregion fields

    #region methods

    public static void Main(string[] args)
    {
        UseMenuMain = args.Contains("MenuMain");
        Start();
        string line;

        // Running is checked before each read, so once a frame sets it false, as Application.Quit
        // does in the stub, no further line is consumed.
        while (Engine.Running && (line = Console.ReadLine()) != null)
        {
            Execute(line);
        }
    }

    public static void Start()
    {
        Engine.Start(BuildScene);
    }

    // frames N | click NAME | press TEXT | touch FINGER PHASE X Y | show
    public static void Execute(string line)
    {
        // Splits only at the first space, so the argument may hold spaces, as an object name can;
        // an empty line gives an empty command word, which no case matches, and unknown commands
        // are ignored the same way.
        var words = line.Trim().Split(new[] { ' ' }, 2);
        var argument = words.Length > 1 ? words[1].Trim() : string.Empty;

        switch (words[0])
        {
            case "frames":
                // int.Parse throws on a missing or non-numeric count; the loop stops early once a
                // frame ends the engine.
                for (var i = int.Parse(argument); i > 0 && Engine.Running; i--)
                {
                    Engine.Frame();
                }
                break;
            case "click":
                // The button's listeners run at once, between frames rather than inside one.
                GameObject.Find(argument).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                break;
            case "press":
                // Frame clears Engine.Pressed after OnGUI, so a press is seen only by the first
                // frame a later frames command runs.
                Engine.Pressed = argument;
                break;
            case "touch":
                var parts = argument.Split(' ');
                var finger = int.Parse(parts[0]);
                var position = new UnityEngine.Vector2(float.Parse(parts[2]), float.Parse(parts[3]));
                var last = lastPositions.ContainsKey(finger) ? lastPositions[finger] : position;
                // The phase must be spelled as the enum member, such as Began or Moved.
                var phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), parts[1]);
                // Example: touch 0 Began 100 200 gives delta (0, 0), then touch 0 Moved 130 180
                // gives (30, -20); a finger's first report also gives zero, since last is then its
                // own position.
                var touch = new Touch { fingerId = finger, phase = phase, position = position, deltaPosition = phase == TouchPhase.Began ? new UnityEngine.Vector2() : position - last };
                lastPositions[finger] = position;
                // Several touch commands before one frame pile up here; Engine.Frame empties the
                // array after that frame.
                Input.touches = Input.touches.Concat(new[] { touch }).ToArray();
                break;
            case "show":
                Show();
                break;
        }
    }

    private static void Show()
    {
        // Only objects active in the hierarchy, in Engine.Objects order; objects taken out of that
        // list, as scene 0's DataObject and Debugging are, never show.
        foreach (var gameObject in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            var position = gameObject.transform.position;
            // The 0.## format rounds to two places and drops trailing zeros: 2 prints as 2, 1.5 as
            // 1.5, 0.127 as 0.13.
            var line = string.Format("{0} at ({1:0.##}, {2:0.##})", gameObject.name, position.x, position.y);
            var renderer = gameObject.GetComponent<SpriteRenderer>();
            var text = gameObject.GetComponent<UnityEngine.UI.Text>();
            var animator = gameObject.GetComponent<Animator>();
            var audio = gameObject.GetComponent<AudioSource>();
            var camera = gameObject.GetComponent<Camera>();

            if (renderer != null && renderer.sprite != null)
            {
                line += string.Format(" sprite {0} turned {1}", renderer.sprite.name, gameObject.transform.eulerAngles.z);
            }

            if (text != null)
            {
                line += " text \"" + text.text + "\"";
            }

            if (animator != null)
            {
                line += string.Concat(animator.parameters.Select(p => " " + p.Key + "=" + p.Value));
            }

            if (audio != null)
            {
                line += audio.isPlaying ? " playing" : " paused";
            }

            if (camera != null)
            {
                line += " size " + camera.orthographicSize.ToString("0.##");
            }

            Console.WriteLine(line);
        }

        // These are what the last frame's OnGUI calls drew, since Frame clears both lists just
        // before OnGUI.
        Console.WriteLine("labels: " + string.Join(" | ", Engine.Labels));
        Console.WriteLine("buttons: " + string.Join(" | ", Engine.Buttons));
        Console.WriteLine("volume: " + AudioListener.volume);
    }

    // Builds scene n's objects as the scene would hold them.
    private static void BuildScene(int scene)
    {
        // Scene numbers other than 0, 1 and 2 build nothing.
        if (scene == 0)
        {
            var data = new GameObject("DataObject");
            data.AddComponent<Data>();
            var debugging = new GameObject("Debugging");
            debugging.AddComponent<Debugging>();
            // Out of Engine.Objects, their behaviours are never run by the engine and Show never
            // lists them; they are reachable only through the Initializer's fields.
            Engine.Objects.Remove(data);
            Engine.Objects.Remove(debugging);

            var initializer = new GameObject("Initializer").AddComponent<Initializer>();
            initializer.DataObject = data;
            initializer.Debugging = debugging;
        }
        else if (scene == 1 && UseMenuMain)
        {
            var menu = new GameObject("MenuMain");
            menu.AddComponent<AudioSource>();
            menu.AddComponent<MenuMain>();
            var gameMode = new GameObject("GameMode");
            gameMode.tag = "Single";
            // Keeps the tagged GameMode object through the next scene load, as DontDestroyOnLoad
            // does in Unity.
            UnityEngine.Object.DontDestroyOnLoad(gameMode);
        }
        else if (scene == 1)
        {
            var music = new GameObject("Music");
            CreateChild("MusicSource", music).AddComponent<AudioSource>();
            var manager = new GameObject("UIManager").AddComponent<UIManagerScript>();

            // GetFields and GetMethod without binding flags see public members only. Example: a
            // field named optionsMode gives a button named options, whose click calls a public
            // optionsFunction on the manager if there is one; either way the field gets the
            // button's new Animator.
            foreach (var field in typeof(UIManagerScript).GetFields().Where(f => f.FieldType == typeof(Animator)))
            {
                var name = field.Name.Replace("optionsMode", "options").Replace("highscoresMode", "highscores");
                var button = CreateButton(name, null);
                var function = typeof(UIManagerScript).GetMethod(name + "Function");

                if (function != null)
                {
                    // function is declared inside the loop, so each listener calls its own method.
                    button.onClick.AddListener(() => function.Invoke(manager, null));
                }

                field.SetValue(manager, button.gameObject.AddComponent<Animator>());
            }

            // Level pages, two level buttons a page.
            manager.levels = new List<Animator>();
            // Needs Game.Initialize to have run before this scene is built; GetAllLevels also
            // refreshes each level's Unlocked flag.
            var levels = Game.GetInstance().GetAllLevels().ToList();

            for (var i = 0; i < levels.Count; i++)
            {
                // Example: five levels give Levels1 (indexes 0 and 1), Levels2 (2 and 3) and
                // Levels3 (4 alone).
                if (i % 2 == 0)
                {
                    manager.levels.Add(new GameObject("Levels" + (i / 2 + 1)).AddComponent<Animator>());
                }

                // Each level button is named by its level id and goes on the newest page.
                CreateButton(levels[i].Id.ToString(), manager.levels.Last().gameObject);
            }
        }
        else if (scene == 2)
        {
            var camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>().orthographic = true;
            camera.AddComponent<TouchInput>();
            new GameObject("GameManager").AddComponent<GameManager>().CharacterDelay = 1;
        }
    }

    private static GameObject CreateChild(string name, GameObject parent)
    {
        var child = new GameObject(name);
        // A null parent leaves the child at the root.
        child.transform.parent = parent == null ? null : parent.transform;
        return child;
    }

    // A UI button with a text child.
    private static UnityEngine.UI.Button CreateButton(string name, GameObject parent)
    {
        var button = CreateChild(name, parent);
        // The text child's name is the button's name plus Text; the Button component goes on the
        // parent object itself.
        CreateChild(name + "Text", button).AddComponent<UnityEngine.UI.Text>();
        return button.AddComponent<UnityEngine.UI.Button>();
    }

    #endregion methods
}
