// The host: does the Unity player's part for the game's scripts. It starts in GameScene, runs
// frames and turns typed commands into taps, keys and button clicks (see README).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Reads commands line by line until input ends or Run returns false on quit, and only then
    /// shuts the engine down.
    /// </summary>
    public static void Main()
    {
        Start();
        Console.WriteLine("GameScene started; type a command (show, tap, frames N, click OBJECT METHOD, quit)");
        string line;
        while ((line = Console.ReadLine()) != null && Run(line, Console.Out))
        {
        }
        Engine.Quit();
    }

    /// <summary>
    /// BuildScene must be set before the first load, because the scene load calls it to build the
    /// objects; Load then steps the frames that run it.
    /// </summary>
    public static void Start()
    {
        Engine.BuildScene = Scenes.Build;
        Load("GameScene");
    }

    static void Load(string scene)
    {
        Application.LoadLevel(scene);
        Step();
    }

    /// <summary>One frame; where it loads a scene, two more, so that the new scene has started.</summary>
    static void Step()
    {
        // Read before the frame, because the frame's pending load clears nextLevel; the new scene
        // is built at the end of that frame, so its Start and Update come in the following frames.
        bool loading = Engine.nextLevel != null;
        Engine.Frame();
        if (loading)
            Frames(2);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.Frame();
    }

    /// <summary>Runs one command; false on quit.</summary>
    public static bool Run(string line, TextWriter output)
    {
        // Runs of spaces count as one separator, so "frames   3" works, and a blank line gives no
        // words and falls to the null case, doing nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words.FirstOrDefault())
            {
                case null:
                    break;
                case "tap":
                    // The press is seen by scripts in this one frame only, since the frame clears
                    // pressed input after Update and coroutines.
                    Input.Press(0);
                    Engine.Frame();
                    break;
                case "escape":
                    Input.Press(KeyCode.Escape);
                    Engine.Frame();
                    break;
                case "click":
                    output.WriteLine(Click(words[1], words[2]));
                    break;
                case "frames":
                    Frames(int.Parse(words[1]));
                    break;
                case "wait":
                    DateTime start = DateTime.Now;
                    // Paces frames to real time at 60 a second: wait 0.5 gives (int)(0.5*60) = 30
                    // frames, frame i being due at start plus i/60 s. When frames run late, due is
                    // not positive and no sleep happens, so the wait only stretches. A wait under
                    // 1/60 s runs no frame.
                    for (int i = 1; i <= (int)(float.Parse(words[1]) * 60); i++)
                    {
                        Engine.Frame();
                        TimeSpan due = start.AddSeconds(i / 60.0) - DateTime.Now;
                        if (due > TimeSpan.Zero)
                            Thread.Sleep(due);
                    }
                    break;
                case "load":
                    // As the main menu's GameScene button does (ShopMenuManager.GameSceneLoad).
                    if (words[1] == "GameScene" && UnityEngine.Object.FindObjectOfType(typeof(GameManager)) is GameManager manager)
                        manager.SetCurrentState(GameStates.READY);
                    // Only GameScene with a live GameManager is set to READY first; any other
                    // scene loads with the state unchanged.
                    Load(words[1]);
                    break;
                case "background":
                    Engine.Broadcast("OnApplicationPause", true);
                    break;
                case "foreground":
                    Engine.Broadcast("OnApplicationPause", false);
                    break;
                case "show":
                    Show(output);
                    break;
                case "quit":
                    return false;
                default:
                    output.WriteLine("unknown command: " + line);
                    break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            // Only missing words and unparsable numbers land here; any other exception, such as an
            // OverflowException from int.Parse on a huge count, passes up to the caller.
            output.WriteLine("usage: tap | escape | click OBJECT[#N] METHOD | frames N | wait SECONDS | load SCENE | background | foreground | show | quit");
        }
        return true;
    }

    /// <summary>Calls a public method of a script on the named active object, as a UI button does, then steps a frame.</summary>
    static string Click(string target, string method)
    {
        // OBJECT#N skips N live objects of that name, so Button#1 is the second one; a non-number
        // after # is a FormatException and prints the usage.
        string[] parts = target.Split('#');
        GameObject obj = Engine.Live().Where(g => g.name == parts[0]).Skip(parts.Length > 1 ? int.Parse(parts[1]) : 0).FirstOrDefault();
        // Takes the first script on that object whose type has a public parameterless method of
        // that name; Engine.Send then calls it.
        MonoBehaviour script = obj?.components.OfType<MonoBehaviour>().FirstOrDefault(s => s.GetType().GetMethod(method, Type.EmptyTypes) != null);
        if (script == null)
            return "no active " + target + " with a method " + method;
        Engine.Send(script, method);
        // Step rather than one frame, so that a click which starts a scene load also lets the new
        // scene start before the reply.
        Step();
        return "clicked " + target + " " + method;
    }

    static void Show(TextWriter output)
    {
        GameManager manager = UnityEngine.Object.FindObjectOfType(typeof(GameManager)) as GameManager;
        // The state, gold and best score appear only while some live object has a GameManager.
        output.WriteLine("scene " + Application.loadedLevelName + (manager == null ? "" : ", state " + manager.GetCurrentState() + ", gold " + manager.Gold + ", best " + manager.BestScore));
        // Roots also lists inactive objects; the recursive Show skips them and everything under
        // them.
        foreach (GameObject root in Engine.Roots())
            Show(root.transform, "", output);
    }

    static void Show(Transform tr, string path, TextWriter output)
    {
        if (!tr.gameObject.activeSelf)
            return;
        path += tr.gameObject.name;
        // Each line is the slash-joined path from the root, such as GameUI/Heart0/Fill, then the
        // world position and a note for each listed kind of component.
        string line = path + " " + tr.position;
        foreach (Component c in tr.gameObject.components)
        {
            if (c is Text text)
                line += " text \"" + text.text + "\"";
            else if (c is TextMesh mesh)
                line += (c.renderer != null && !c.renderer.enabled ? " hidden" : "") + " text \"" + mesh.text + "\"";
            else if (c is SpriteRenderer sprite)
                line += sprite.enabled ? " sprite " + sprite.sprite?.name : " hidden";
            else if (c is Image image)
                line += " image " + image.sprite?.name + " fill " + image.fillAmount.ToString("0.000") + " " + image.color;
            else if (c is LayoutElement layout)
                line += " height " + layout.preferredHeight;
            else if (c is Animator animator && animator.trigger != null)
                line += " trigger " + animator.trigger;
        }
        // Only a nonzero z tilt is printed, rounded to whole degrees.
        if (tr.eulerAngles.z != 0)
            line += " angle " + tr.eulerAngles.z.ToString("0");
        output.WriteLine(line);
        foreach (Transform child in tr.children)
            Show(child, path + "/", output);
    }
}
