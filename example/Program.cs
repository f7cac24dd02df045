/*
 * Replays a script of commands from standard input against the scene. Main resets the player-prefs
 * file, registers the scenes and loads the loading scene, then hands each line to Run. Run turns a
 * line into host input, a sent message or frame steps. An exception from one line is printed and
 * the loop goes on with the next. PlayerPrefs are saved once, after input ends or quit is
 * requested.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: loads the loading scene, then runs frames at 60 a second of game time and
/// feeds the host events read from standard input, one a line, until input ends or the game quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        EngineHost.Reset(Environment.GetEnvironmentVariable("PLAYER_PREFS") ?? "player.prefs.json");
        Scenes.Register();
        EngineHost.LoadScene("loading");
        string line;
        // QuitRequested is tested before ReadLine, so no further line is read once the game has
        // asked to quit.
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception: " + e);
            }
        }
        PlayerPrefs.Save();
    }

    public static void Run(string line)
    {
        string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines, and lines whose first word starts with #, are skipped without being echoed.
        if (a.Length == 0 || a[0].StartsWith("#")) return;
        Console.WriteLine("> " + line);
        switch (a[0])
        {
            case "wait":
                EngineHost.Run(Number(a[1]));
                break;
            case "click":
                // A click is a swipe with equal ends: "click 400 300" presses and releases at
                // (400, 300) over two frames.
                Mouse(Point(a, 1), Point(a, 1));
                break;
            case "swipe":
                Mouse(Point(a, 1), Point(a, 3));
                break;
            case "touch":
                // The format is "touch FINGER PHASE X Y". The phase name is matched ignoring case;
                // the key name below is not.
                Input.HostTouches(new Touch { fingerId = int.Parse(a[1]), phase = Enum.Parse<TouchPhase>(a[2], true), position = Point(a, 3) });
                EngineHost.Frame();
                break;
            case "key":
                Input.HostKey(Enum.Parse<KeyCode>(a[1]));
                EngineHost.Frame();
                break;
            case "send":
                Find(a[1]).SendMessage(a[2]);
                break;
            case "hit":
                GameObject target = Find(a[1]);
                Collider other = Find(a[2]).GetComponent<Collider>();
                // Both the collision message and the trigger-entry message are sent, so whichever
                // handler the target has will react.
                target.SendMessage("OnCollisionEnter", new Collision { collider = other });
                target.SendMessage("OnTriggerEnter", other);
                break;
            case "leave":
                Find(a[1]).SendMessage("OnTriggerExit", Find(a[2]).GetComponent<Collider>());
                break;
            case "show":
                foreach (Text text in Find("Canvas").GetComponentsInChildren<Text>())
                {
                    Console.WriteLine(text.name + ": " + text.text);
                }
                break;
            default:
                throw new ArgumentException("Unknown command: " + line);
        }
    }

    static void Mouse(Vector2 press, Vector2 release)
    {
        Input.HostMouse(press, true, false);
        EngineHost.Frame();
        Input.HostMouse(release, false, true);
        EngineHost.Frame();
    }

    static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("No active object " + name);
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    static Vector2 Point(string[] a, int i) => new Vector2(Number(a[i]), Number(a[i + 1]));
}
