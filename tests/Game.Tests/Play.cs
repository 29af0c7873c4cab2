// What the tests do to a loaded scene, through the host's own commands; the engine is one per
// process, so no two tests run at once.
using System;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    public static void Click(string path) => Assert.Null(Commands.Click(path));
    public static void Type(string path, string text) => Assert.Null(Commands.Type(path, text));
    public static bool Shown(string path) => Engine.Find(path).activeInHierarchy;
    public static bool On(string path) => Engine.Find(path).GetComponent<Button>().interactable;
    public static string Text(string path) => Engine.Find(path).GetComponent<TextMeshProUGUI>().text;
    public static T Get<T>(string path) where T : class => Engine.Find(path).GetComponent<T>();

    /// <summary>Steps game time in frames of a tenth of a second.</summary>
    public static void Frames(float seconds)
    {
        for (int i = 0; i < (int)Math.Round(seconds * 10); i++) Engine.Step(0.1f);
    }

    /// <summary>Steps short frames until the condition holds, for at most five seconds of real time.</summary>
    public static void Until(Func<bool> condition)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(5);
        while (!condition())
        {
            Assert.True(DateTime.UtcNow < end, "timed out waiting");
            Thread.Sleep(5);
            Engine.Step(0.01f);
        }
    }
}
