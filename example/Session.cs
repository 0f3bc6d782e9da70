using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part for one player: loads the first scene, runs frames, and carries out
/// the typed commands that stand in for the player's eyes and hands.
/// </summary>
public class Session
{
    const float FrameSeconds = 1f / 60f;

    private readonly TextWriter output;
    private long workSeen = ThreadPool.CompletedWorkItemCount;

    public Session(TextWriter output)
    {
        this.output = output;
    }

    public void Start(string scene)
    {
        Scenes.Register();
        Time.timeScale = 1;
        Application.QuitRequested = false;
        SceneManager.LoadScene(scene);
        RunFrames(1);
    }

    /// <summary>Carries out one line; false once the player quits.</summary>
    public bool Execute(string line)
    {
        string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        switch (words[0])
        {
            case "screen":
                output.Write(Screen());
                break;
            case "click":
                Click(words[1], words.Length > 2 ? int.Parse(words[2]) : 1);
                break;
            case "type":
                Type(words[1], string.Join(" ", words.Skip(2)));
                break;
            case "drag":
                Drag(words[1], World(words[2], words[3]));
                break;
            case "tap":
                // The press, then a frame with the button up: no player clicks twice in one frame.
                Input.PressMouse(Camera.main.WorldToScreenPoint(World(words[1], words[2])));
                RunFrames(2);
                break;
            case "swipe":
                Swipe(new Vector2(Number(words[1]), Number(words[2])));
                break;
            case "pinch":
                Pinch(Number(words[1]));
                break;
            case "wait":
                RunFrames((int)Math.Round(Number(words[1]) / FrameSeconds));
                break;
            case "quit":
                return false;
            default:
                output.WriteLine("unknown command " + words[0]);
                break;
        }
        Settle();
        return !Application.QuitRequested;
    }

    /// <summary>Carries out the lines until the end of input or a quit.</summary>
    public void Run(TextReader input)
    {
        string line;
        while ((line = input.ReadLine()) != null && Execute(line))
        {
        }
    }

    /// <summary>
    /// The scene name, then each active Text as "Name: text", each active Button as "[Name]"
    /// (" off" when not interactable) and each active InputField as "Name: &lt;text&gt;".
    /// </summary>
    public string Screen()
    {
        var screen = new StringWriter();
        screen.WriteLine("scene " + SceneManager.GetActiveScene().name);
        foreach (GameObject root in Engine.SceneRoots())
        {
            foreach (GameObject gameObject in root.GetComponentsInChildren<Transform>().Select(t => t.gameObject))
            {
                if (gameObject.GetComponent<Text>() is Text text && text.enabled)
                {
                    screen.WriteLine(gameObject.name + ": " + text.text);
                }
                if (gameObject.GetComponent<Button>() is Button button && button.enabled)
                {
                    screen.WriteLine("[" + gameObject.name + "]" + (button.IsInteractable() ? "" : " off"));
                }
                if (gameObject.GetComponent<InputField>() is InputField input && input.enabled)
                {
                    screen.WriteLine(gameObject.name + ": <" + input.text + ">");
                }
            }
        }
        return screen.ToString();
    }

    /// <summary>Frames of 1/60 s of real time; game time follows the time scale.</summary>
    public void RunFrames(int count)
    {
        for (int i = 0; i < count && !Application.QuitRequested; i++)
        {
            Engine.Frame(FrameSeconds);
            if (ThreadPool.CompletedWorkItemCount != workSeen || ThreadPool.PendingWorkItemCount > 0)
            {
                Settle();
            }
        }
    }

    /// <summary>
    /// Lets the cloud calls in flight finish (they run on the thread pool, as network calls do)
    /// before the next frame: the stand-in server answers at once compared to a frame.
    /// </summary>
    private void Settle()
    {
        var quiet = Stopwatch.StartNew();
        while (quiet.ElapsedMilliseconds < 15)
        {
            Thread.Sleep(1);
            long done = ThreadPool.CompletedWorkItemCount;
            if (done != workSeen || ThreadPool.PendingWorkItemCount > 0)
            {
                workSeen = done;
                quiet.Restart();
            }
        }
    }

    private void Click(string name, int index)
    {
        Button button = Find<Button>(name).Skip(index - 1).FirstOrDefault();
        if (button == null)
        {
            output.WriteLine("no button " + name);
            return;
        }
        EventSystem.current?.SetSelectedGameObject(button.gameObject);
        if (!button.IsInteractable())
        {
            output.WriteLine(name + " is off");
            return;
        }
        // The engine handles input in Update, after the Start of objects made in the last frame.
        Engine.StartPending();
        try
        {
            button.onClick.Invoke();
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
        }
        RunFrames(1);
    }

    private void Type(string name, string text)
    {
        InputField field = Find<InputField>(name).FirstOrDefault();
        if (field == null)
        {
            output.WriteLine("no input field " + name);
            return;
        }
        field.text = text;
        RunFrames(1);
    }

    /// <summary>Begin, frames, drag, frames, end, as a finger does, with the pointer at the drop point.</summary>
    private void Drag(string name, Vector3 to)
    {
        GameObject dragged = Find<Transform>(name).Select(t => t.gameObject).FirstOrDefault();
        if (dragged == null)
        {
            output.WriteLine("no object " + name);
            return;
        }
        Input.mousePosition = Camera.main.WorldToScreenPoint(to);
        var pointer = new PointerEventData(EventSystem.current);
        Engine.StartPending();
        foreach (IBeginDragHandler handler in dragged.GetComponents<IBeginDragHandler>())
        {
            handler.OnBeginDrag(pointer);
        }
        RunFrames(2);
        foreach (IDragHandler handler in dragged.GetComponents<IDragHandler>())
        {
            handler.OnDrag(pointer);
        }
        RunFrames(2);
        foreach (IEndDragHandler handler in dragged.GetComponents<IEndDragHandler>())
        {
            handler.OnEndDrag(pointer);
        }
        RunFrames(1);
    }

    private void Swipe(Vector2 delta)
    {
        var start = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
        Input.SetTouches(new Touch { position = start, phase = TouchPhase.Began });
        RunFrames(1);
        Input.SetTouches(new Touch { position = start + delta, deltaPosition = delta, phase = TouchPhase.Moved });
        RunFrames(1);
        Input.SetTouches(new Touch { position = start + delta, phase = TouchPhase.Ended });
        RunFrames(1);
    }

    private void Pinch(float spread)
    {
        var centre = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
        var apart = new Vector2(100, 0);
        var move = new Vector2(spread / 2, 0);
        Input.SetTouches(new Touch { position = centre - apart, phase = TouchPhase.Began },
            new Touch { fingerId = 1, position = centre + apart, phase = TouchPhase.Began });
        RunFrames(1);
        Input.SetTouches(new Touch { position = centre - apart - move, deltaPosition = -move, phase = TouchPhase.Moved },
            new Touch { fingerId = 1, position = centre + apart + move, deltaPosition = move, phase = TouchPhase.Moved });
        RunFrames(1);
        Input.SetTouches(new Touch { position = centre - apart - move, phase = TouchPhase.Ended },
            new Touch { fingerId = 1, position = centre + apart + move, phase = TouchPhase.Ended });
        RunFrames(1);
    }

    /// <summary>Active objects whose name, or path ending ("Panel/Button"), is the one given.</summary>
    private static IEnumerable<T> Find<T>(string name) where T : Component
    {
        foreach (GameObject root in Engine.SceneRoots())
        {
            foreach (T component in root.GetComponentsInChildren<T>())
            {
                string path = component.name;
                for (Transform t = component.transform.parent; t != null; t = t.parent)
                {
                    path = t.name + "/" + path;
                }
                if (component.name == name || path == name || path.EndsWith("/" + name))
                {
                    yield return component;
                }
            }
        }
    }

    private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    private static Vector3 World(string x, string y) => new Vector3(Number(x), Number(y), 0);
}
