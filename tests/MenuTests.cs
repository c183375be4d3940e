/*
 * Drives MainMenu with click and key commands and checks the song list for each type, starring,
 * choosing a song and then a mode, back navigation, ad output and the moving background shapes.
 * Favourites and play counts live in PlayerPrefs under Fav_ and Num_ keys followed by the song
 * title, which the tests seed through Menu. ShownTitles reads back the titles of the active song
 * buttons, so each filter can be compared by title.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Song buttons are the children 0, 1 and 2 of this scroll view.
    /// </summary>
    const string Songs = "Menu/SelectSong/ScrollView/";

    /// <summary>
    /// Returns what the menu printed while starting, which the ad test checks.
    /// </summary>
    static string Menu(params (string key, int value)[] prefs) => Play.Start("MainMenu", prefs);

    /// <summary>
    /// Only indices 0 to 2 are looked at; inactive buttons are left out, and titles keep button
    /// order.
    /// </summary>
    static string[] ShownTitles() =>
        Enumerable.Range(0, 3).Where(i => Play.Shown(Songs + i)).Select(i => Play.Text(Songs + i + "/Title")).ToArray();

    [Fact]
    public void SongList_HasAButtonPerSongInOrderAndTheStoredTotal()
    {
        Menu(("totalScore", 7));
        // A click command names an object path, then a name, with an optional argument after it.
        Play.Run("click Menu SelectAllSong");

        Assert.Equal(new[] { "Ode to Joy", "Twinkle Twinkle", "Fur Elise" }, ShownTitles());
        Assert.Equal("background_green", Play.Get<Image>(Songs + "1").sprite.name);
        Assert.Equal("7", Play.Text("Menu/TotalScore"));
    }

    [Fact]
    public void SongTypes_ShowAllStarredOrPlayedMoreThanTenTimes()
    {
        // Num_ counts plays: Ode to Joy at 10 is not hot, and Twinkle Twinkle at 11 is.
        Menu(("Fav_Fur Elise", 1), ("Num_Ode to Joy", 10), ("Num_Twinkle Twinkle", 11));

        Play.Run("click Menu SelectAllSong");
        Assert.Equal(3, ShownTitles().Length);
        Play.Run("click Menu Back", "click Menu SelectFavorit");
        Assert.Equal(new[] { "Fur Elise" }, ShownTitles());
        Play.Run("click Menu Back", "click Menu SelectHotList");
        Assert.Equal(new[] { "Twinkle Twinkle" }, ShownTitles());
        // After a type is chosen, the song panel replaces the type panel.
        Assert.True(Play.Shown("Menu/SelectSong"));
        Assert.False(Play.Shown("Menu/SelectType"));
    }

    [Fact]
    public void Star_TogglesAndIsKeptForTheNextRun()
    {
        Menu();
        Play.Run("click Menu SelectAllSong", $"click {Songs}0/Star ToogleFavorit");
        Assert.Equal(Color.yellow, Play.Get<Image>(Songs + "0/Star").color);
        Assert.Equal(1, PlayerPrefs.GetInt("Fav_Ode to Joy"));
        Play.Run("click Menu Back", "click Menu SelectFavorit");
        Assert.Equal(new[] { "Ode to Joy" }, ShownTitles());

        // Each click flips the star between grey and yellow. The third click leaves it on, and a
        // restart without clearing prefs shows it yellow again.
        Play.Run($"click {Songs}0/Star ToogleFavorit");
        Assert.Equal(Color.grey, Play.Get<Image>(Songs + "0/Star").color);
        Play.Run($"click {Songs}0/Star ToogleFavorit");
        Player.Start("MainMenu");
        Assert.Equal(Color.yellow, Play.Get<Image>(Songs + "0/Star").color);
    }

    [Fact]
    public void SongThenMode_CountsAPlayHidesTheBannerAndLoadsTheGame()
    {
        Menu();
        Play.Run("click Menu SelectAllSong", $"click {Songs}2 LoadGameScene");
        Assert.True(Play.Shown("Menu/SelectMode"));
        Assert.False(Play.Shown("Menu/SelectSong"));

        // The 0.02 s wait lets GameScene load. currentSong holds the button index 2, and Fur
        // Elise's play count goes from 0 to 1.
        string output = Play.Run("click Menu/SelectMode ModeButtonPressed 2", "wait 0.02");
        Assert.Equal((2, 2, 1), (PlayerPrefs.GetInt("currentSong"), PlayerPrefs.GetInt("mode"), PlayerPrefs.GetInt("Num_Fur Elise")));
        Assert.Contains("AdMob: banner hidden", output);
        Assert.Equal("Fur Elise", Play.Text("UI/SongTitle"));
    }

    [Theory]
    [InlineData("click Menu Back")]
    [InlineData("key escape|wait 0.02")]
    public void Back_GoesFromModeToSongsToTypesThenQuits(string keys)
    {
        Menu();
        Play.Run("click Menu SelectAllSong", $"click {Songs}0 LoadGameScene");
        // The escape case becomes two commands, a key press and then a short wait.
        string[] back = keys.Split('|');

        Play.Run(back);
        Assert.True(Play.Shown("Menu/SelectSong"));
        Assert.False(Play.Shown("Menu/SelectMode"));
        Play.Run(back);
        Assert.True(Play.Shown("Menu/SelectType"));
        Assert.False(Engine.quit);
        // A third back from the type panel quits.
        Play.Run(back);
        Assert.True(Engine.quit);
    }

    [Fact]
    public void Ads_AdMobIsInitialisedAndTheBannerShownAtTheBottom()
    {
        string output = Menu();

        Assert.Contains("AdMob: initialised", output);
        Assert.Contains("AdMob: banner loaded and shown at the Bottom", output);
    }

    [Fact]
    public void Background_ShapesRotateFadeAndGrowThenTurnBack()
    {
        Menu();
        Transform shape = Player.Find("Background/Shape0").transform;
        Play.Run("wait 3");
        Assert.NotEqual(0, shape.eulerAngles.z);
        // After 3 s the shape has turned and partly faded.
        Assert.InRange(Play.Get<Image>("Background/Shape0").color.a, 0.5f, 0.99f);

        float largest = 1;
        bool turnedBack = false;
        // Scale is sampled every 0.5 s for 14 s, and the shape counts as turning back once it has
        // grown past 1.45 and then fallen below 1.1.
        for (int i = 0; i < 28; i++)
        {
            Play.Run("wait 0.5");
            largest = System.Math.Max(largest, shape.localScale.x);
            turnedBack |= largest > 1.45f && shape.localScale.x < 1.1f;
        }
        Assert.True(turnedBack);
    }
}
