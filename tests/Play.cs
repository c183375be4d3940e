/*
 * Starts scenes and runs command lines while capturing console output, and looks up components,
 * text and visibility by object path. Parallel test runs are turned off for the assembly, since
 * every test shares PlayerPrefs and the redirected Console.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the start program's commands as a player types them, and gives back what they printed.
static class Play
{
    // Starts the scene afresh with only the given prefs stored.
    public static string Start(string scene, params (string key, int value)[] prefs)
    {
        // Prefs are cleared first, so only the listed ones exist; for a repeated key, the last
        // value wins.
        PlayerPrefs.DeleteAll();
        foreach (var (key, value) in prefs)
            PlayerPrefs.SetInt(key, value);
        var output = new StringWriter();
        // Console is redirected before the scene starts, so messages printed during the start are
        // returned too.
        Console.SetOut(output);
        Player.Start(scene);
        return output.ToString();
    }

    public static string Run(params string[] lines)
    {
        // A fresh writer per call returns only what these lines printed.
        var output = new StringWriter();
        Console.SetOut(output);
        foreach (string line in lines)
            Player.Run(line);
        return output.ToString();
    }

    public static T Get<T>(string path) => Player.Find(path).GetComponent<T>();

    public static string Text(string path) => Get<UnityEngine.UI.Text>(path).text;

    /// <summary>
    /// activeInHierarchy reports an object under an inactive parent as hidden.
    /// </summary>
    public static bool Shown(string path) => Player.Find(path).activeInHierarchy;
}

public class SplashTests
{
    [Fact]
    public void Splash_FadesTheLogoInThenLoadsTheMenuAndShowsStartAppsSplash()
    {
        // The logo is half faded in after 1 s. After 1.1 s more, the menu is loaded, the splash ad
        // is shown and the Splash root is gone.
        Assert.Contains("StartApp: initialised", Play.Start("Splash"));
        Play.Run("wait 1");
        Assert.InRange(Play.Get<UnityEngine.UI.Image>("Splash/Logo").color.a, 0.4f, 0.6f);

        string output = Play.Run("wait 1.1");
        Assert.Contains("StartApp: splash ad shown", output);
        Assert.True(Play.Shown("Menu/SelectType"));
        Assert.Null(Engine.roots.Find(go => go.name == "Splash"));
    }
}
