/*
 * Plays GameScene through typed tap, down, up and wait commands and checks its scoring, scroll
 * speed, hold fill, failing, stored results and the timed and bomb modes. Game stores the song and
 * mode prefs before the scene starts, and KeepPlaying stands in for a player by tapping every tile
 * that should be tapped. Rows, Score and GameOver are read afresh on each use, so they always show
 * the live scene. Player.Start without Play.Start keeps the stored prefs, which lets one test play
 * several games in a row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    /// <summary>
    /// currentSong and mode are appended after the caller's prefs and stored in order, so they
    /// overwrite any same-named pref passed in.
    /// </summary>
    static void Game(int song, int mode, params (string key, int value)[] prefs) =>
        Play.Start("GameScene", prefs.Append(("currentSong", song)).Append(("mode", mode)).ToArray());

    /// <summary>
    /// Row children are addressed by index here, and as Game/rowN by name in the tests.
    /// </summary>
    static Transform Rows => Player.Find("Game").transform;

    /// <summary>
    /// int.Parse throws while the score text is still null, which it is before the first tap, so
    /// read Score only once a game has started.
    /// </summary>
    static int Score => int.Parse(Play.Text("UI/Score"));

    static bool GameOver => Play.Shown("UI/GameOver");

    // Every 0.1 s taps the tile of the touchable row once it is in the lower half, as a player keeps the game
    // going, until done or the game is over. Returns the scroll speed seen at each step.
    static List<int> KeepPlaying(Func<bool> done)
    {
        var speeds = new List<int>();
        while (!done() && !GameOver)
        {
            // Only a touchable row whose local y has fallen below 150 is tapped; each of its four
            // columns is checked.
            for (int row = 0; row < Rows.childCount; row++)
                if (Rows.GetChild(row).GetComponent<TilesRow>().IsTouchable() && Rows.GetChild(row).localPosition.y < 150)
                    for (int column = 0; column < 4; column++)
                    {
                        GameObject tile = Rows.GetChild(row).GetChild(column).gameObject;
                        // A column is tapped only if it holds a multi tile or its inner image is
                        // shown, because tapping any other column counts as a wrong tap and ends
                        // the game.
                        if (tile.GetComponent<MultiPianoTile>() != null || tile.GetComponent<PianoTile>().imgInsideTile.enabled)
                            Play.Run($"tap Game/{row}/{column}");
                    }
            // Speed is the last row's drop over 0.02 s, divided by 0.02; for example, a fall of 6
            // units gives 300. If the last child changes during the wait, 0 is recorded, and the
            // tests drop those samples with s > 0.
            Transform last = Rows.GetChild(Rows.childCount - 1);
            float y = last.localPosition.y;
            Play.Run("wait 0.02");
            speeds.Add(last == Rows.GetChild(Rows.childCount - 1) ? (int)Math.Round((y - last.localPosition.y) / 0.02f) : 0);
            // With this wait each step takes 0.1 s, so speeds.Count * 0.1 is roughly the length of
            // the game in seconds.
            Play.Run("wait 0.08");
        }
        return speeds;
    }

    [Fact]
    public void Classic_FirstTapStartsTouchableRowsScoreAndRestsArePassedOver()
    {
        Game(0, 0);
        Assert.Equal("START", Play.Text("Game/row0/1/StartText(Clone)"));
        Play.Run("tap Game/row1/2", "wait 0.1");
        // The wrong first tap neither starts the game nor sets a score.
        Assert.Null(Play.Text("UI/Score"));

        Play.Run("tap Game/row0/1", "tap Game/row1/2", "wait 0.1");
        Assert.Equal(2, Score);
        Assert.True(Play.Get<AudioSource>("OdeToJoy(Clone)").isPlaying);
        Assert.False(Play.Shown("UI/BottomPanel"));
        // At the start speed of 300, row1 falls 30 units in 0.1 s, from 75 to 45, checked to two
        // decimal places.
        Assert.Equal(75 - 300 * 0.1f, Player.Find("Game/row1").transform.localPosition.y, 2);

        KeepPlaying(() => Player.Find("Game/row10") != null && Play.Get<TilesRow>("Game/row10").IsCompleted());
        Assert.True(Play.Get<TilesRow>("Game/row9").IsCompleted());
        // Rows 0 to 10 less the rest; the hold tile of row 6, tapped and not held, scores nothing.
        Assert.Equal(9, Score);
    }

    [Fact]
    public void Classic_SpeedRisesAfterEachLoopUpToTheMaximumAndTheGameEndsWithTheSong()
    {
        Game(0, 0);
        Play.Run("tap Game/row0/1");

        List<int> speeds = KeepPlaying(() => false);
        // Each loop of the song adds 50 to the speed, going from 300 up to 450, where it stays.
        Assert.Equal(new[] { 300, 350, 400, 450 }, speeds.Where(s => s > 0).Distinct());
        // The song plays for about 60 s, and the game ends with it.
        Assert.InRange(speeds.Count * 0.1f, 59, 61.5f);
        Assert.False(Play.Get<AudioSource>("OdeToJoy(Clone)").isPlaying);
    }

    [Theory]
    [InlineData(2.0, 2)]
    [InlineData(0.2, 0)]
    public void HoldTile_ScoresOnePlusTheBonusForTheFillOnRelease(float seconds, int points)
    {
        Game(1, 0);
        Play.Run("tap Game/row0/0");
        // Plays on until row12 is touchable, then presses its column 1 by hand.
        KeepPlaying(() => Player.Find("Game/row12") != null && Play.Get<TilesRow>("Game/row12").IsTouchable());
        int score = Score;
        Transform row = Player.Find("Game/row12").transform;
        float start = row.localPosition.y;

        Play.Run("down Game/row12/1", $"wait {seconds}", "up Game/row12/1");
        float scrolled = start - row.localPosition.y;
        // The fill height follows how far the row scrolled while held, capped at 600; a scroll of
        // 450 gives 450, and a scroll of 700 gives 600.
        Assert.Equal(Math.Min(600, scrolled), Play.Get<RectTransform>("Game/row12/1/EffectParent/Effect").sizeDelta.y, 2);
        Assert.Equal(score + points, Score);
        // The sparkle sits 75 below the scrolled distance; a scroll of 300 puts it at 225.
        Assert.Equal(scrolled - 75, Player.Find("Game/row12/1/Sparkle(Clone)").transform.localPosition.y, 2);
    }

    [Fact]
    public void WrongTap_IsIgnoredBeforeTheStartAndAfterItEndsTheGame()
    {
        Game(0, 0);
        Play.Run("tap Game/row0/0");
        // Before the start, a wrong tap plays no animation.
        Assert.Null(Play.Get<Animation>("Game/row0/0").lastPlayed);

        // After the start, a wrong tap plays Fail, keeps the tile opaque, turns off the
        // EventSystem so input stops, and stops the music. The game-over panel then shows the
        // score of 1 from the start tap.
        Play.Run("tap Game/row0/1", "wait 0.1", "tap Game/row1/0");
        Assert.Equal("Fail", Play.Get<Animation>("Game/row1/0").lastPlayed);
        Assert.Equal(1, Play.Get<CanvasGroup>("Game/row1/0").alpha);
        Assert.False(Play.Shown("EventSystem"));
        Assert.False(Play.Get<AudioSource>("OdeToJoy(Clone)").isPlaying);
        Play.Run("wait 1.1");
        Assert.Equal("1", Play.Text("UI/GameOver/Score"));
    }

    [Fact]
    public void MissedRow_MovesBackToTheBottomSlotFailsAndEndsTheGameOnce()
    {
        Game(0, 0);
        // Nothing is tapped after row0, so row1 is missed.
        Play.Run("tap Game/row0/1", "wait 16");

        Assert.Equal(-225, Player.Find("Game/row1").transform.localPosition.y, 2);
        Assert.Equal("Fail", Play.Get<Animation>("Game/row1/2").lastPlayed);
        Assert.True(GameOver);
        // Both counters start from cleared prefs, so a value of 1 shows that the game-over
        // bookkeeping ran once.
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("AdsShowed"), PlayerPrefs.GetInt("totalScore")));
    }

    [Fact]
    public void TestMode_PlaysTheSongTaggedInTheSceneWithoutFailingAtOnce()
    {
        // Builds a custom scene: GameScene first, so that Game exists before testMode is set, then
        // a song instance tagged "Song" in place of the currentSong pref.
        PlayerPrefs.DeleteAll();
        Engine.Reset();
        Engine.scenes["Test"] = () =>
        {
            Scenes.GameScene();
            Play.Get<PianoTilesController>("Game").testMode = true;
            UnityEngine.Object.Instantiate(Resources.Load("Songs/OdeToJoy", typeof(Song)) as Song).gameObject.tag = "Song";
        };
        Engine.LoadScene("Test");
        Play.Run("tap Game/row0/1", "wait 1");
        Assert.True(Play.Shown("EventSystem"));
        Assert.True(Play.Get<AudioSource>("OdeToJoy(Clone)").isPlaying);
    }

    [Fact]
    public void GameOver_KeepsTheBestWhenBeatenAddsToTheTotalAndShowsEveryFourthInterstitial()
    {
        // Seeds a best of 3 under song0m0 (song 0, mode 0), a total of 10 and an ad count of 2.
        Game(0, 0, ("song0m0", 3), ("totalScore", 10), ("AdsShowed", 2));
        string output = Play.Run("tap Game/row0/1", "wait 0.1", "tap Game/row1/0", "wait 1.1");
        Assert.Equal("3", Play.Text("UI/BestScore"));
        // A score of 1 leaves the best at 3, brings the total to 11 and the ad count to 3, and no
        // interstitial is shown.
        Assert.Equal((3, 11, 3), (PlayerPrefs.GetInt("song0m0"), PlayerPrefs.GetInt("totalScore"), PlayerPrefs.GetInt("AdsShowed")));
        Assert.DoesNotContain("interstitial", output);

        Player.Start("GameScene");
        Play.Run("tap Game/row0/1");
        // The second game runs to a score of 5 before a tap in column 0 of row5 ends it.
        KeepPlaying(() => Score == 5);
        output = Play.Run("tap Game/row5/0", "wait 1.1");
        // A best of 5, a total of 16 (11 + 5), and the ad count, already at 3, goes back to 0 as
        // the interstitial is shown.
        Assert.Equal((5, 16, 0), (PlayerPrefs.GetInt("song0m0"), PlayerPrefs.GetInt("totalScore"), PlayerPrefs.GetInt("AdsShowed")));
        Assert.Contains("AdMob: interstitial shown", output);

        Player.Start("GameScene");
        Assert.Equal("5", Play.Text("UI/BestScore"));
    }

    [Fact]
    public void Timed_StartsAtTheMaximumSpeedAndEndsWhenTheBarHasEmptiedIn30Seconds()
    {
        // Mode 1 is the timed mode, which shows a time bar.
        Game(0, 1);
        Assert.True(Play.Shown("UI/TimeBar"));
        Play.Run("tap Game/row0/1");

        List<int> speeds = KeepPlaying(() => false);
        // The first speed sample is already 450, the maximum.
        Assert.Equal(450, speeds[0]);
        Assert.InRange(speeds.Count * 0.1f, 29.9f, 31.5f);
        Assert.True(Play.Get<Image>("UI/TimeBar").fillAmount <= 0);
    }

    [Fact]
    public void Bomb_EachNewSingleRowHasOneBombBesideItsTileAndTappingItEndsTheGame()
    {
        // Mode 2 is the bomb mode.
        Game(0, 2);
        Play.Run("tap Game/row0/1");
        KeepPlaying(() => Player.Find("Game/row8") != null);

        // Of rows 6 to 8, only those that exist are checked: row6 must have no bomb, and each of
        // the others exactly one.
        foreach (string row in new[] { "row6", "row7", "row8" }.Where(name => Player.Find("Game/" + name) != null))
        {
            // The Get result is null for a child without a PianoTile, and such entries are not
            // counted.
            var tiles = Enumerable.Range(0, 4).Select(i => Play.Get<PianoTile>($"Game/{row}/{i}")).ToList();
            Assert.Equal(row == "row6" ? 0 : 1, tiles.Count(tile => tile != null && tile.bombImg.enabled));
        }
        int bomb = Enumerable.Range(0, 4).First(i => Play.Get<PianoTile>($"Game/row8/{i}").bombImg.enabled);
        // A 0.02 s wait first, then the bomb column of row8 is tapped.
        Play.Run("wait 0.02", $"tap Game/row8/{bomb}", "wait 1.1");
        Assert.True(GameOver);
    }
}
