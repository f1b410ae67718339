/*
 * Parses one typed line per Run call and dispatches on its first word to the engine, returning
 * text for the console or an empty string when there is nothing to print. A known command that is
 * missing a word or carries an unreadable number comes back as an unknown command instead of an
 * exception. Find, Show and ShowObject all search Engine.objects by name in load order. Show also
 * resets each object's play counters as it reports them, so its played list covers only what
 * happened since the previous show.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The typed commands, one a line: each input (tap, slide, key, scene) is handled in one frame;
/// wait runs frames of 0.02 s; show prints the screen.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Set once quit has run; the console read loop stops on it and then skips its own Engine.Quit,
    /// so OnApplicationQuit is sent only once.
    /// </summary>
    public static bool quit;

    public static string Run(string line)
    {
        // Runs of spaces give no empty words, so "tap  retryButton" still reads retryButton as
        // words[1].
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            // A blank or all-space line has no words and maps to "", which prints nothing and runs
            // no frame.
            switch (words.Length == 0 ? "" : words[0])
            {
                case "":
                    return "";
                case "wait":
                    // The seconds become a frame count, for example 0.5 / 0.02 = 25 frames when
                    // Time.deltaTime is 0.02; zero or negative seconds run no frame.
                    for (int i = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Time.deltaTime); i > 0; i--) Engine.Frame();
                    return "";
                case "tap":
                    var button = Find<Button>(words[1]);
                    if (button == null) return "no button " + words[1];
                    // A hidden or disabled button is refused without invoking its listeners or
                    // running a frame.
                    if (!button.gameObject.activeInHierarchy || !button.interactable) return words[1] + " can't be tapped now";
                    button.onClick.Invoke();
                    break;
                case "slide":
                    var slider = Find<Slider>(words[1]);
                    if (slider == null || !slider.gameObject.activeInHierarchy) return "no slider " + words[1];
                    slider.value = float.Parse(words[2], CultureInfo.InvariantCulture);
                    slider.onValueChanged.Invoke(slider.value);
                    break;
                // "key" followed by anything but escape falls to default, and a bare "key" throws
                // IndexOutOfRangeException on words[1], which the catch turns into an unknown
                // command.
                case "key" when words[1] == "escape":
                    // Engine.Frame clears keyDown after its Update pass, so the key is seen during
                    // exactly the one frame run below.
                    Engine.keyDown = KeyCode.Escape;
                    break;
                case "scene":
                    if (!Engine.scenes.ContainsKey(words[1])) return "no scene " + words[1];
                    // The builder runs at once; the frame that follows is the first one, in which
                    // the new scripts get Start.
                    Engine.LoadScene(words[1]);
                    break;
                // network and background return early, so they change state without running a
                // frame.
                case "network" when words[1] == "on" || words[1] == "off":
                    Engine.networkOn = words[1] == "on";
                    return "network " + words[1];
                case "background" when words[1] == "on" || words[1] == "off":
                    Engine.Pause(words[1] == "on");
                    return "background " + words[1];
                // This guarded case must stay above plain "show"; the remaining words are rejoined
                // so a name with spaces still matches.
                case "show" when words.Length > 1:
                    return ShowObject(string.Join(" ", words.Skip(1)));
                case "show":
                    return Show();
                case "quit":
                    Engine.Quit();
                    quit = true;
                    return "";
                default:
                    return "unknown command: " + line;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            return "unknown command: " + line;
        }
        // Reached only through break, by tap, slide, key and scene, each of which is followed by
        // exactly one frame.
        Engine.Frame();
        return "";
    }

    /// <summary>
    /// Inactive objects are included, and objects sharing the name are tried in load order until
    /// one carries a T; callers check activeInHierarchy themselves.
    /// </summary>
    public static T Find<T>(string name) => Engine.objects.Where(o => o.name == name).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);

    /// <summary>The scene, each shown text and button, the blocks, and what played since the last show.</summary>
    static string Show()
    {
        var screen = new StringBuilder("scene " + Engine.sceneName);
        // Only objects active in the hierarchy are listed, in load order.
        foreach (var obj in Engine.objects.Where(o => o.activeInHierarchy))
        {
            var text = obj.GetComponent<Text>();
            if (text != null) screen.Append("\n" + obj.name + ": " + text.text);
            var button = obj.GetComponent<Button>();
            if (button != null) screen.Append("\n" + obj.name + ": " + (button.interactable ? "on" : "off"));
            // Blocks report localPosition, relative to their parent, unlike ShowObject's world
            // position.
            if (obj.GetComponent<BlockCollision>() != null)
            {
                screen.Append(string.Format(CultureInfo.InvariantCulture, "\n{0} at ({1:0.00}, {2:0.00})", obj.name, obj.transform.localPosition.x, obj.transform.localPosition.y));
            }
        }
        var played = new StringBuilder();
        // Every object is counted, hidden ones included, and each counter is zeroed once read, so
        // two shows in a row give "played: nothing" the second time.
        foreach (var obj in Engine.objects)
        {
            int plays = 0;
            foreach (var sound in obj.GetComponents<AudioSource>()) { plays += sound.plays; sound.plays = 0; }
            foreach (var effect in obj.GetComponents<ParticleSystem>()) { plays += effect.plays; effect.plays = 0; }
            if (plays > 0) played.Append(" " + obj.name + " x" + plays);
        }
        return screen + "\nplayed:" + (played.Length > 0 ? played.ToString() : " nothing");
    }

    /// <summary>One object: shown or hidden, its world position, and its slider, sound or sprite.</summary>
    static string ShowObject(string name)
    {
        // Takes the first object with the exact name, shown or hidden, and does not require any
        // particular component.
        var obj = Engine.objects.FirstOrDefault(o => o.name == name);
        if (obj == null) return "no object " + name;
        // The position is world space from transform.position, formatted to two decimals with
        // invariant culture so the decimal separator is always a point.
        var line = new StringBuilder(string.Format(CultureInfo.InvariantCulture, "{0}: {1} at ({2:0.00}, {3:0.00})",
            name, obj.activeInHierarchy ? "shown" : "hidden", obj.transform.position.x, obj.transform.position.y));
        var slider = obj.GetComponent<Slider>();
        if (slider != null) line.Append(string.Format(CultureInfo.InvariantCulture, " value {0:0.00}", slider.value));
        var sound = obj.GetComponent<AudioSource>();
        if (sound != null) line.Append(string.Format(CultureInfo.InvariantCulture, " volume {0:0.00} mute {1}", sound.volume, sound.mute ? "true" : "false"));
        var sprite = obj.GetComponent<SpriteRenderer>();
        if (sprite != null) line.Append(" flipX " + (sprite.flipX ? "true" : "false"));
        return line.ToString();
    }
}
