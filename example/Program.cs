// The host: starts the engine stand-in in the Menu scene, then turns the commands typed on standard
// input, one a line, into the frames and the input a player gives, and answers each on standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// One step lasts 1/30 s, about 0.033 s. Every command that moves time forward steps by this
    /// amount, so press, release and key each add one step, and tap adds two.
    /// </summary>
    public const float Frame = 1 / 30f;
    /// <summary>
    /// These are the panel object names that State can report; a name is listed only when Find
    /// returns an object that is active in the hierarchy.
    /// </summary>
    static readonly string[] Panels = { "Upgrade", "TankStorePanel", "RestoreTip", "BuffConfirm", "LevelRecover", "LevelComplete", "LevelFail", "RatingPanel" };

    public static void Main()
    {
        // Start has to run before the first command, because the commands look up objects in the
        // Menu scene and read LevelParam.
        Start();
        Console.WriteLine("> ready: type wait S, press, release, tap, click Name or Parent/Name, hover Name, key G, state, inspect Name or quit");
        string line;
        // The loop ends when standard input closes (ReadLine gives null) or when Command returns
        // false for quit. The body is empty because Command writes its own answer.
        while ((line = Console.ReadLine()) != null && Command(line, Console.Out))
        {
        }
    }

    public static void Start()
    {
        // The scenes and prefabs are registered before LoadScene, so the name "Menu" already has a
        // builder when it is loaded.
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        // The loaded Menu objects get one step and then 0.1 s more before any command is read.
        Engine.Step(Frame);
        Engine.Run(0.1f, Frame);
    }

    /// <summary>Runs one typed command; false on quit.</summary>
    public static bool Command(string line, TextWriter output)
    {
        // A split count of 2 keeps everything after the first space as one argument, so "click
        // HUD/Watch" keeps its path whole. After the Trim, a blank line gives no words at all.
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string argument = words.Length > 1 ? words[1].Trim() : "";
        string answer = "ok";
        // A blank line maps to the empty case and returns without writing an answer.
        switch (words.Length == 0 ? "" : words[0])
        {
            case "":
                return true;
            case "wait":
                float seconds;
                // The invariant culture makes "0.5" parse with a dot on any locale. A number that
                // fails to parse gets an answer, and no steps are run.
                if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                {
                    answer = "not a number of seconds: " + argument;
                    break;
                }
                Engine.Run(seconds, Frame);
                break;
            case "press":
                // Press and release are separate commands, so the pointer can stay held through
                // later wait commands. Tap steps once after each of the two, so the press is seen
                // for one step.
                Input.Press();
                Engine.Step(Frame);
                break;
            case "release":
                Input.Release();
                Engine.Step(Frame);
                break;
            case "tap":
                Input.Press();
                Engine.Step(Frame);
                Input.Release();
                Engine.Step(Frame);
                break;
            case "click":
                answer = Click(argument);
                break;
            case "hover":
                answer = Hover(argument);
                break;
            case "key":
                KeyCode key;
                // Enum.TryParse also accepts numeric text such as "999", which gives a KeyCode
                // value with no name; IsDefined turns such values away.
                if (!Enum.TryParse(argument, out key) || !Enum.IsDefined(key))
                {
                    answer = "unknown key: " + argument + " (keys: G)";
                    break;
                }
                Input.Strike(key);
                Engine.Step(Frame);
                break;
            case "state":
                answer = State();
                break;
            case "inspect":
                answer = Inspect(argument);
                break;
            case "quit":
                output.WriteLine("> bye");
                return false;
            default:
                answer = "unknown command: " + words[0];
                break;
        }
        // A multi-line answer, as State gives, gets "> " in front of every line, not just the
        // first.
        output.WriteLine("> " + answer.Replace("\n", "\n> "));
        return true;
    }

    public static GameObject Find(string name)
    {
        // Active objects sort ahead of inactive ones with the same name, so a visible "Fill" wins
        // over a hidden one. Ties keep the order of Engine.Objects, and the result is null when no
        // object has the name.
        return Engine.Objects.Where(go => go.name == name).OrderByDescending(go => go.activeInHierarchy).FirstOrDefault();
    }

    /// <summary>
    /// A press on the visible UI button of that name (Parent/Name where two share it): it becomes the
    /// selected object, its onClick runs, and the frame of the press runs. Hidden buttons can't be pressed.
    /// </summary>
    static string Click(string name)
    {
        // "Parent/Name" matches only when the object's direct parent has that name. A path with
        // three or more parts matches nothing, because the length test allows only 1 or 2.
        string[] path = name.Split('/');
        List<Button> buttons = Engine.Objects.Where(go => go.activeInHierarchy && go.name == path[path.Length - 1]
            && (path.Length == 1 || path.Length == 2 && go.transform.parent != null && go.transform.parent.name == path[0]))
            .Select(go => go.GetComponent<Button>()).Where(button => button != null).ToList();
        // When no button or several buttons match, the method returns at once, with no selection,
        // no onClick and no step.
        if (buttons.Count != 1)
        {
            return buttons.Count == 0 ? "no visible button " + name : buttons.Count + " visible buttons named " + name + ": click Parent/Name";
        }
        if (!buttons[0].interactable)
        {
            return "button " + name + " is not interactable";
        }
        // The button is selected before onClick runs, so handlers that read
        // EventSystem.current.currentSelectedGameObject see the clicked button.
        EventSystem.current.currentSelectedGameObject = buttons[0].gameObject;
        // A pointer already held by press stays held. Otherwise a press is made just for the
        // click's step and released afterwards.
        bool held = Input.GetMouseButton(0);
        if (!held)
        {
            Input.Press(true);
        }
        buttons[0].onClick.Invoke();
        Engine.Step(Frame);
        if (!held)
        {
            Input.Release();
        }
        return "ok";
    }

    static string Hover(string name)
    {
        GameObject go = Find(name);
        // An object that is missing or hidden counts the same as one that has no enter handler.
        IPointerEnterHandler handler = go == null || !go.activeInHierarchy ? null : go.GetComponent<IPointerEnterHandler>();
        if (handler == null)
        {
            return "nothing to hover named " + name;
        }
        handler.OnPointerEnter(new PointerEventData(EventSystem.current));
        Engine.Step(Frame);
        return "ok";
    }

    public static string State()
    {
        List<string> lines = new List<string>();
        LevelParam param = LevelParam.instance;
        // GetInt returns 0 when "Gem" was never saved.
        lines.Add("scene " + SceneManager.GetActiveScene().name + ", level " + param.levelIndex + ", coins " + param.totalCoin + ", gems " + PlayerPrefs.GetInt("Gem") + ", tank " + param.tankIndex);
        if (param.currentGrade != null)
        {
            // The buff time is rounded up to whole seconds and never shown below zero: 2.1 shows
            // as 3, and -3.2 shows as 0.
            lines.Add("grades: power " + param.currentGrade[0] + ", fire rate " + param.currentGrade[1] + ", energy " + param.currentGrade[2] + "; coin buff " + Math.Max(0, Mathf.CeilToInt(param.coinBuffTime)) + " s");
        }
        GameManager game = Object.FindObjectOfType<GameManager>();
        LevelScript level = Object.FindObjectOfType<LevelScript>();
        // Both objects exist only in a Level scene, so in the Menu the answer has just the first
        // lines and the open list.
        if (game != null && level != null)
        {
            PlayerController player = level.playerControl;
            lines.Add("energy " + player.timefirfire.ToString("F1", CultureInfo.InvariantCulture) + " of " + player.maxTime.ToString("F1", CultureInfo.InvariantCulture) + " s, fire rate " + player.fireRate + ", attack " + game.bulletATK);
            // The stage total is the tower count plus one, so two towers read "of 3".
            lines.Add("stage " + game.CurrentStep + " of " + (level.Towers.Length + 1) + ", to destroy " + game.CurrentObstaclestoDestroy + ", target " + level.showNum + " of " + level.totalNum
                + ", started " + game.GameStarted + ", moving " + player.IsMoving + ", failed " + game.levelFail + ", complete " + game.LevelComplete + ", level coins " + game.currentCoin);
        }
        lines.Add("open: " + string.Join(", ", Panels.Where(p => Find(p) != null && Find(p).activeInHierarchy)));
        return string.Join("\n", lines);
    }

    static string Inspect(string name)
    {
        GameObject go = Find(name);
        if (go == null)
        {
            return "no object " + name;
        }
        // The position is in world space; the rotation and scale are local.
        string answer = name + ": active " + go.activeInHierarchy + ", position " + go.transform.position + ", rotation " + go.transform.localEulerAngles + ", scale " + go.transform.localScale;
        Text text = go.GetComponent<Text>();
        if (text != null)
        {
            answer += ", text \"" + text.text + "\", colour " + text.color;
        }
        Image image = go.GetComponent<Image>();
        if (image != null)
        {
            answer += ", fill " + image.fillAmount.ToString("F2", CultureInfo.InvariantCulture);
        }
        Renderer renderer = go.GetComponent<Renderer>();
        if (renderer != null)
        {
            answer += ", material " + renderer.sharedMaterial.name + " " + renderer.sharedMaterial.color;
        }
        Button button = go.GetComponent<Button>();
        if (button != null)
        {
            answer += ", interactable " + button.interactable;
        }
        return answer;
    }
}
