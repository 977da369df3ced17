// The engine's frame loop for this example: starts the game and runs one simulated frame after each
// typed command (tap NAME [N], wait SECONDS, show, pause, resume, quit).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Drives the game from console text: Main calls Start once, then hands each typed line to Execute,
/// which returns text to print and advances the simulation by one frame.
/// </summary>
public static class Host
{
    /// <summary>Plays the title scene until the main scene is up and its list has slid in.</summary>
    public static void Start()
    {
        SceneBuilder.Register();
        SceneManager.LoadScene(0);
        // Waits for GameMain to appear, but gives up after 3000 frames and carries on either way,
        // so a scene that never loads cannot hang startup.
        for (int i = 0; i < 3000 && Object.FindObjectOfType<GameMain>() == null; i++) Engine.Frame();
        Engine.RunSeconds(2f);
    }

    public static void Main()
    {
        Start();
        Console.WriteLine("type: tap NAME [N] | wait SECONDS | show | pause | resume | quit");
        string line;
        // The loop ends at end of input, where ReadLine returns null, or at "quit" even with
        // surrounding spaces.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            Console.Write(Execute(line));
        // Leaving takes the same path as the pause command, with true.
        Engine.SendPause(true);
    }

    /// <summary>Runs one command, then one frame; returns what it prints.</summary>
    public static string Execute(string line)
    {
        // Runs of spaces are dropped, so "tap  ButtonOK   2" gives three words. A blank line gives
        // an empty array, so FirstOrDefault is null and reaches the null case.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string output = "";
        Action input = null;
        switch (words.FirstOrDefault())
        {
            case "tap":
                // N is 1-based and defaults to 1. A non-numeric N makes int.Parse throw.
                output = Tap(words.ElementAtOrDefault(1), words.Length > 2 ? int.Parse(words[2]) : 1, out input);
                break;
            case "wait":
                // The invariant culture makes "0.5" parse with a dot whatever the machine locale
                // is.
                Engine.RunSeconds(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "show":
                output = Show();
                break;
            case "pause":
            case "resume":
                // Pause and resume share one call, and the flag is true only for pause.
                Engine.SendPause(words[0] == "pause");
                break;
            case null:
                break;
            default:
                output = "unknown command: " + line.Trim() + "\n";
                break;
        }
        // A frame runs after every command, even an empty or unknown one. A tap's press action is
        // not invoked here; it is passed to this frame, so the click happens inside it.
        Engine.Frame(input);
        return output;
    }

    /// <summary>
    /// Picks the n-th scene object with this name that has a Selectable or an EventTrigger. It
    /// returns a message when that object cannot be pressed; otherwise it sets press and returns
    /// "".
    /// </summary>
    static string Tap(string name, int n, out Action press)
    {
        press = null;
        List<GameObject> found = Engine.SceneObjects().Where(go => go.name == name
            && (go.GetComponent<Selectable>() != null || go.GetComponent<EventTrigger>() != null)).ToList();
        // For example, "tap ButtonClose 3" with two matches prints "no active ButtonClose 3". When
        // n is 1 the number is left out.
        if (found.Count < n) return "no active " + name + (n > 1 ? " " + n : "") + "\n";
        GameObject target = found[n - 1];
        Selectable selectable = target.GetComponent<Selectable>();
        // Only a Selectable has an interactable check; an object with only an EventTrigger is
        // always pressable here.
        if (selectable != null && !selectable.interactable) return name + " is not interactable\n";
        // A disabled EventSystem counts as blocked input, so nothing is pressed.
        if (!EventSystem.current.enabled) return "input is blocked\n";
        press = () =>
        {
            // One touch is present only while the handlers run. The finally clears it even when a
            // handler throws.
            Input.touches = new[] { new Touch() };
            try
            {
                // A Button fires onClick. A Toggle flips, unless its group disallows switch-off,
                // in which case it ends up on: for isOn true with allowSwitchOff false, !true ||
                // true stays true. Anything else fires every EventTrigger entry with a fresh
                // PointerEventData.
                if (selectable is Button button) button.onClick.Invoke();
                else if (selectable is Toggle toggle) toggle.isOn = !toggle.isOn || (toggle.group && !toggle.group.allowSwitchOff);
                else foreach (EventTrigger.Entry entry in target.GetComponent<EventTrigger>().triggers) entry.callback.Invoke(new PointerEventData(EventSystem.current));
            }
            finally { Input.touches = new Touch[0]; }
        };
        return "";
    }

    /// <summary>
    /// Lists objects in SceneObjects order. Each enabled Text gives "name: text", and each Button
    /// or Toggle gives its name with [on] or [off].
    /// </summary>
    static string Show()
    {
        var lines = new List<string>();
        foreach (GameObject go in Engine.SceneObjects())
        {
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled) lines.Add(go.name + ": " + text.text);
            Selectable selectable = go.GetComponent<Selectable>();
            // ?? binds tighter than ?:, so a Toggle shows its isOn and a Button shows its
            // interactable flag.
            if (selectable is Button || selectable is Toggle)
                lines.Add(go.name + ((selectable as Toggle)?.isOn ?? selectable.interactable ? " [on]" : " [off]"));
        }
        // The result always ends in a newline, so an empty scene prints just "\n".
        return string.Join("\n", lines) + "\n";
    }
}
