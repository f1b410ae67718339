using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scenes through its own commands, each test from an empty store and the
/// scripts' and stand-ins' statics as a new start of the program has them.
/// </summary>
static class Play
{
    static readonly List<(FieldInfo, object)> statics = new[] { typeof(TheStack), typeof(Engine), typeof(Commands) }
        .SelectMany(t => t.Assembly.GetTypes()).Where(t => !t.ContainsGenericParameters)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToList();

    /// <summary>A new start: the start screen, online, then the named scene; a file keeps the store.</summary>
    public static void Start(string scene, string prefsFile = null)
    {
        foreach (var (field, value) in statics) field.SetValue(null, value);
        if (prefsFile != null) PlayerPrefs.Open(prefsFile);
        else PlayerPrefs.DeleteAll();
        Console.SetError(TextWriter.Null);
        Scenes.Register();
        Engine.LoadScene("NetworkConnection");
        if (scene == "NetworkConnection") return;
        Run("wait 5.1");
        if (scene != "Menu") Run("scene " + scene);
    }

    public static string Run(params string[] lines) => string.Join("\n", lines.Select(Commands.Run));
    public static T Find<T>(string name) => Commands.Find<T>(name);
    public static string Text(string name) => Find<Text>(name).text;
    public static bool On(string button) => Find<Button>(button).interactable;
    public static string Lit(params string[] buttons) => string.Concat(buttons.Select(b => On(b) ? "1" : "0"));

    /// <summary>Taps when the swinging block will drop at this offset from the block beneath, then waits for it to settle.</summary>
    public static void Drop(float offset = 0)
    {
        var stack = Find<TheStack>("TheStack");
        Func<int, float> x = i => stack.transform.GetChild(i % 5).localPosition.x;
        float before = x(stack.stackIndex);
        for (int frame = 0; ; frame++)
        {
            Assert.True(frame < 2000, "the block never reached the offset");
            Run("wait 0.02");
            float now = x(stack.stackIndex);
            if (Math.Abs(2 * now - before - x(stack.stackIndex + 1) - offset) < 0.3f) break;
            before = now;
        }
        Run("tap stack", "wait 3");
    }
}
