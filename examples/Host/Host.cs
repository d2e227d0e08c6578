// The example that does Unity's part for the game: it builds the scene the game asks for as blank
// objects, calls Start and Update, and hands on the actions read from standard input as button clicks.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>The scenes in the build, in build order.</summary>
    static readonly string[] levels = { "UIMainMenu", "UILevelSelection", "Level1", "Level2", "Level3", "Level4", "Level5", "FreeMode" };

    /// <summary>The loaded scene's screen script, which the actions are sent to.</summary>
    public static MonoBehaviour screen;

    public static void Main()
    {
        Start();
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            Act(line);
        }
    }

    /// <summary>Starts the game at its main menu.</summary>
    public static void Start()
    {
        Application.levels = levels;
        Application.LoadLevel(levels[0]);
        Frame();
    }

    /// <summary>Does one action, then runs one frame.</summary>
    public static void Act(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words[0])
            {
                case "Escape": Input.heldKey = KeyCode.Escape; break;
                case "complete": GamePlayValues.islevelCompleted = true; break;
                case "fail": GamePlayValues.isLevelFailed = true; break;
                case "set": PlayerPrefs.SetInt(words[1], int.Parse(words[2])); break;
                case "show": Show(); break;
                default:
                    if (words.Length > 1) screen.gameObject.SendMessage(words[0], int.Parse(words[1]));
                    else screen.gameObject.SendMessage(words[0]);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            Console.WriteLine("unknown action: " + line);
        }
        Frame();
        Input.heldKey = KeyCode.None;
    }

    /// <summary>One frame: the level asked for is built and started first, then the screen's Update runs.</summary>
    static void Frame()
    {
        string name = Application.FinishLoad();
        if (name != null)
        {
            Console.WriteLine("scene " + name);
            Build(name);
            screen.gameObject.SendMessage("Start");
        }
        screen.gameObject.SendMessage("Update");
    }

    static void Build(string name)
    {
        if (name == "UIMainMenu")
        {
            var menu = Screen<UIMainMenu>(name);
            menu.gameObject.AddComponent<AudioSource>();
            Field(menu, "soundImg", Field(menu, "gamePanel", null));
            Field(menu, "exitPanel", null, false);
        }
        else if (name == "UILevelSelection")
        {
            var selection = Screen<UILevelSelection>(name);
            selection.totalLevels = 5;
            var buttons = Field(selection, "levelsSelection", null);
            for (int n = 1; n <= 5; n++)
            {
                var button = Child("Button" + n, buttons);
                Child("Lock", button, n > 1);
                Child("Selected", button, false);
            }
            Field(selection, "loadingScreen", null, false);
        }
        else
        {
            var hud = Screen<UINController>(name);
            var gamePlay = Field(hud, "gamePlay", null);
            // OnPanelCrossDown reveals the timer and the button controls; the wheel waits for steering mode.
            foreach (var hidden in new[] { "Accel", "Brake", "Steering", "LeftTurn", "RightTurn", "timeController" })
            {
                Field(hud, hidden, gamePlay, false);
            }
            foreach (var shown in new[] { "soundImg", "scoreText", "water" })
            {
                Field(hud, shown, gamePlay);
            }
            Field(hud, "StatementPanel", null);
            var paused = Field(hud, "gamePaused", null, false);
            Field(hud, "pausedScoreText", paused);
            Child("Buttons", paused).AddComponent<Button>();
            Child("Steering", paused).AddComponent<Button>();
            Field(hud, "completedScoreText", Field(hud, "levelCompleted", null, false));
            Field(hud, "failedScoreText", Field(hud, "levelFailed", null, false));
            Child("Siren1", null).AddComponent<AudioSource>().enabled = false;
            Field(hud, "vc", null);
        }
    }

    static T Screen<T>(string name) where T : MonoBehaviour
    {
        var script = new GameObject(name).AddComponent<T>();
        screen = script;
        return script;
    }

    static GameObject Child(string name, GameObject parent, bool active = true)
    {
        var child = new GameObject(name);
        if (parent != null) child.transform.parent = parent.transform;
        child.SetActive(active);
        return child;
    }

    /// <summary>
    /// A blank object for the script's public field of that name, with the component the field's type
    /// asks for; the field is pointed at it.
    /// </summary>
    static GameObject Field(MonoBehaviour script, string name, GameObject parent, bool active = true)
    {
        var field = script.GetType().GetField(name);
        var obj = Child(name, parent, active);
        field.SetValue(script, field.FieldType == typeof(GameObject) ? obj : obj.AddComponent(field.FieldType));
        return obj;
    }

    /// <summary>Prints the scene, an object a line under its parent, then the prefs, time scale and flags.</summary>
    static void Show()
    {
        foreach (var root in GameObject.scene.Where(o => o.transform.parent == null))
        {
            Print(root.transform, "  ");
        }
        Console.WriteLine("  prefs: " + string.Join(" ", new[] { "unlockedLevels", "levelNumber", "MusicValue", "GameScore" }.Select(k => k + "=" + PlayerPrefs.GetInt(k))));
        Console.WriteLine("  timeScale=" + Time.timeScale + " AudioListener.pause=" + AudioListener.pause + " "
            + string.Join(" ", typeof(GamePlayValues).GetFields().Select(f => f.Name + "=" + f.GetValue(null))));
    }

    static void Print(Transform transform, string indent)
    {
        var obj = transform.gameObject;
        string line = indent + obj.name + (obj.activeSelf ? "" : " (hidden)");
        if (obj.GetComponent<Text>() is Text text) line += " text=\"" + text.text + "\"";
        if (obj.GetComponent<Button>() is Button button) line += " interactable=" + button.interactable;
        if (obj.GetComponent<AudioSource>() is AudioSource audio) line += " AudioSource.enabled=" + audio.enabled;
        if (obj.GetComponent<ParticleSystem>() is ParticleSystem water) line += " emission=" + water.enableEmission;
        if (obj.GetComponent<VehicleCamera>() is VehicleCamera vc)
        {
            line += " distance=" + vc.distance + " height=" + vc.height + " Angle=" + vc.Angle + " yRotation=" + vc.yRotation;
        }
        Console.WriteLine(line);
        for (int i = 0; i < transform.childCount; i++)
        {
            Print(transform.GetChild(i), indent + "  ");
        }
    }
}
