using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    public Text songTitleText;
    public Text scoreText;
    public Text bestScoreText;
    public GameObject bottomPanel;
    public GameObject gameOverPanel;
    public Text gameOverScoreText;
    public Image timeBar;

    /// <summary>
    /// Seconds that timed mode allows, as in PianoTilesController.
    /// </summary>
    private const float TIME_TRIAL = 30;

    public void SetSongTitle(string title)
    {
        songTitleText.text = title;
    }

    public void SetScore(int score)
    {
        scoreText.text = score.ToString();
    }

    public void SetBestScore(int best)
    {
        bestScoreText.text = best.ToString();
    }

    public void HideBottomPanel()
    {
        bottomPanel.SetActive(false);
    }

    public void EnableTimeBar()
    {
        timeBar.gameObject.SetActive(true);
    }

    public void UpdateTimeBar(float secondsLeft)
    {
        timeBar.fillAmount = secondsLeft / TIME_TRIAL;
    }

    /// <summary>
    /// The best score is kept per song and mode, as song3m2 for song 3 in bomb mode. Every score adds to the total
    /// that the menu shows.
    /// </summary>
    public void ShowGameOver(int score, int song, int mode)
    {
        gameOverPanel.SetActive(true);
        gameOverScoreText.text = score.ToString();

        string key = "song" + song + "m" + mode;
        if (score > PlayerPrefs.GetInt(key, 0))
        {
            PlayerPrefs.SetInt(key, score);
        }
        SetBestScore(PlayerPrefs.GetInt(key, 0));

        PlayerPrefs.SetInt("totalScore", PlayerPrefs.GetInt("totalScore", 0) + score);
    }
}
