// The start: plays Unity's part for the game's scripts. It registers the two scenes, loads the
// loading screen and then reads commands, one a line, until the input ends or the game quits.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Host.Start();
        string line;
        // Engine.quit is tested before each read, so a command that quits the game ends the loop
        // without waiting for another line. A null from ReadLine means the input has ended.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
            Host.Command(line);
    }
}

public static class Host
{
    public const string Help = "commands: tap NAME [N], down NAME [N], up NAME [N], key KEY, mic [FILE], wait SECONDS, show";

    public static void Start()
    {
        Engine.Reset();
        // Both scenes are registered by index before any load, and LoadScene(0) then builds the
        // one registered under index 0, the loading screen.
        Engine.RegisterScene(0, "Loading", Scenes.Loading);
        Engine.RegisterScene(1, "Main", Scenes.MainScene);
        Engine.LoadScene(0);
    }

    public static void Command(string line)
    {
        // Empty entries are dropped, so extra spaces do nothing. A blank line gives an empty
        // array, FirstOrDefault yields null, and the command is ignored without printing the help.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case null:
                return;
            case "tap":
            case "down":
            case "up":
                GameObject target = Find(words);
                if (target == null)
                    return;
                var pointer = new PointerEventData { position = target.transform.position };
                // The three verbs share one body: tap sends down, then up, then click; down sends
                // only down; up sends only up. ExecuteHierarchy delivers each event to the nearest
                // object, at or above the named one, that handles it.
                if (words[0] != "up")
                    ExecuteEvents.ExecuteHierarchy(target, pointer, ExecuteEvents.pointerDownHandler);
                if (words[0] != "down")
                {
                    ExecuteEvents.ExecuteHierarchy(target, pointer, ExecuteEvents.pointerUpHandler);
                    if (words[0] == "tap")
                        ExecuteEvents.ExecuteHierarchy(target, pointer, ExecuteEvents.pointerClickHandler);
                }
                // Tap, down, up and key each end by calling Engine.Frame once; mic and show do not
                // call it.
                Engine.Frame();
                return;
            // A missing word, or a name that is not a KeyCode member, fails the guard, leaves the
            // switch and prints the help.
            case "key" when words.Length > 1 && Enum.TryParse(words[1], out KeyCode key):
                Engine.PressKey(key);
                Engine.Frame();
                return;
            case "mic":
                // The file is everything after the word mic, spaces included: for "  mic my
                // clip.wav " Trim gives "mic my clip.wav", Substring(4) drops "mic " and the last
                // Trim leaves "my clip.wav". A bare mic sets null.
                Engine.microphoneFile = words.Length > 1 ? line.Trim().Substring(4).Trim() : null;
                return;
            // With the invariant culture, 0.5 parses the same under any system locale. A number
            // that does not parse prints the help.
            case "wait" when words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                Engine.Run(seconds);
                return;
            case "show":
                // Only active objects without a parent start a tree; Show then walks down through
                // their active children.
                foreach (var root in Engine.Objects().Where(g => g.transform.parent == null && g.activeSelf))
                    Show(root, 0);
                return;
        }
        Console.WriteLine(Help);
    }

    /// <summary>The N-th active object called NAME, in hierarchy order.</summary>
    static GameObject Find(string[] words)
    {
        // N counts from 1 and is 1 when it is absent or not a number. Skip(n - 1) turns it into an
        // offset, so "tap play 2" skips one match. For an n of 0 or less, Skip skips nothing and
        // the first match is returned.
        int n = words.Length > 2 && int.TryParse(words[2], out int k) ? k : 1;
        // activeInHierarchy also requires every parent to be active. Show instead tests activeSelf
        // as it walks down from active roots.
        GameObject found = words.Length > 1 ? Engine.Objects().Where(g => g.activeInHierarchy && g.name == words[1]).Skip(n - 1).FirstOrDefault() : null;
        // With no name at all, the help is printed instead of a not-found message.
        if (found == null)
            Console.WriteLine(words.Length > 1 ? $"no active {words[1]} #{n}" : Help);
        return found;
    }

    /// <summary>An active object and what a player sees of it, then its active children, indented.</summary>
    static void Show(GameObject g, int depth)
    {
        string seen = g.name;
        // Only what differs from the defaults is added, so a plain object prints just its name.
        if (g.transform.localPosition != Vector3.zero)
            seen += " at " + g.transform.localPosition;
        if (g.transform.localRotation.eulerAngles.z != 0)
            seen += $" turned {Number(g.transform.localRotation.eulerAngles.z)}°";
        if (g.GetComponent<Text>() is Text text)
            seen += $" \"{text.text}\"";
        if (g.GetComponent<Image>() is Image image && image.sprite != null)
            seen += $" [{image.sprite.name}]" + (image.fillAmount < 1 ? $" filled {Number(image.fillAmount)}" : "");
        if (g.GetComponent<Graphic>() is Graphic graphic && graphic.color.a != 1)
            seen += $" faded to {Number(graphic.color.a)}";
        if (g.GetComponent<CanvasGroup>() is CanvasGroup group)
            seen += $" alpha={Number(group.alpha)}";
        if (g.GetComponent<AudioSource>() is AudioSource source && source.isPlaying)
            seen += " playing";
        if (g.GetComponent<EventSystem>() is EventSystem events)
            seen += $" drag threshold {events.pixelDragThreshold}";
        if (g.GetComponent<Button>() is Button button && !button.interactable)
            seen += " (can't press)";
        if (g.GetComponent<LineRenderer>() is LineRenderer line)
            seen += $" wave of {line.positionCount} points";
        Console.WriteLine(new string(' ', depth * 2) + seen);
        // Up to two decimals, with trailing zeros dropped and a dot whatever the locale: 0.5 gives
        // "0.5", 1 gives "1" and 0.333 gives "0.33".
        static string Number(float f) => f.ToString("0.##", CultureInfo.InvariantCulture);
        // Each child is tested with activeSelf, so an inactive child and everything below it are
        // left out. Each level adds two spaces of indent.
        for (int i = 0; i < g.transform.childCount; i++)
            if (g.transform.GetChild(i).gameObject.activeSelf)
                Show(g.transform.GetChild(i).gameObject, depth + 1);
    }
}
