/*
 * Runs the game scene. It reads song, mode and background from PlayerPrefs (or uses a tagged Song
 * in test mode) and scrolls six TilesRow objects down every frame. The rows are held in a ring
 * buffer indexed by currentFirstRow, currentLastRow and currentTouchableRow, which all wrap at the
 * end. Completed rows call GetNext, which starts play on the first tap and moves touchability
 * onward. Rows that leave the bottom are destroyed and rebuilt above the top row from the song's
 * loop data. A missed row, the end of the trial time or the end of the song stops play and shows
 * game over after a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PianoTilesController : MonoBehaviour
{
    public bool testMode;

    [Header("Tile Prefabs")]
    public GameObject tile;
    public GameObject row;
    public GameObject startText;
    public GameObject multiTile;

    [Header("UI Variables")]
    public UIController uiController;
    public GameObject input;
    public UnityEngine.UI.Image imgBG;


    private Song song;
    /// <summary>
    /// Once recycling starts, slot order no longer matches screen order, so the bottom and top rows
    /// are found through currentFirstRow and currentLastRow.
    /// </summary>
    private TilesRow[] rows = new TilesRow[6];
    private int score;

    /// <summary>
    /// Each entry packs one row: the ones digit is the tile position and the tens digit is the
    /// length minus one, so 25 means position 5 with length 3.
    /// </summary>
    private int[] loop;
    private float[] speeds;
    /// <summary>
    /// Starts at -1 so that after the six initial rows it equals 5, and the first recycled row
    /// reads loop[6].
    /// </summary>
    private int posInLoop = -1;
    private float tileHeight = 150;
    private float invisiblePosition;
    private float losingPosition;
    private float currentSpeed;
    private int currentTouchableRow;
    private int currentFirstRow;
    private int currentLastRow;
    private bool running;
    private int currentSong;

    private bool bombMode;
    public bool addedBomb;
    private bool trialMode;
    private int mode;

    [Header("Ads")]
    public InterstitialAds interAds;

    private float timeTrial=30;

    private float songLength;

    void Start()
    {
        if (testMode)
        {
            song = GameObject.FindGameObjectWithTag("Song").GetComponent<Song>();
        }
        else
        {
            mode = PlayerPrefs.GetInt("mode", 0);

            // Mode 1 is the time trial and mode 2 is bomb mode; any other value plays normally.
            if (mode == 1)
            {
                trialMode = true;
            }

            if (mode == 2)
            {
                bombMode = true;
            }

            MusicList list = (MusicList)Resources.Load("ListOfMusic", typeof(MusicList));
            currentSong = PlayerPrefs.GetInt("currentSong", 0);
            song = Instantiate(Resources.Load("Songs/" + list.song[currentSong], typeof(Song)) as Song);
            uiController.SetSongTitle(list.songName[currentSong]);
            // The best-score key combines song index and mode; song 3 in mode 2 reads "song3m2".
            uiController.SetBestScore(PlayerPrefs.GetInt("song" + currentSong +"m" + mode,0));

            imgBG.sprite = list.background[currentSong];
        }

        songLength = song.GetClip().length;

        //We need loop to determine each line. 25 means pos 5 and a length of 3 tiles.
        loop = song.GetLoop();
        speeds = song.GetSpeeds();

        //Create rows
        for (int i = 0; i < rows.Length; i++)
        {
            GameObject go = Instantiate(row, this.transform);

            go.transform.name = "row" + i;

            // Row i sits at (2(i+1) - 3) * 75, so the first rows are placed at -75, 75, 225 and so
            // on, one tile height apart.
            go.GetComponent<RectTransform>().localPosition = CalculateRowPosition(i + 1);

            //The first is a special case
            if (i == 0)
            {
                // The six initial rows read loop[0] through loop[5] directly, so a song loop needs
                // at least six entries.
                go.GetComponent<TilesRow>().CreateFirstRow(this, loop[i] % 10, (loop[i] / 10) + 1);
            }
            else
            {
                go.GetComponent<TilesRow>().CreateRow(this, loop[i] % 10, (loop[i] / 10) + 1);
            }

            rows[i] = go.GetComponent<TilesRow>();

            posInLoop++;
        }

        //setting first touchable row  
        rows[currentTouchableRow].GetComponent<TilesRow>().SetTouchable(true);

        //How many points is it to make tile invisible
        invisiblePosition = -4 * (tileHeight / 2);
        //How many points before you lose
        losingPosition = -5 * (tileHeight / 2);

        //Set current lastRow
        currentLastRow = rows.Length - 1;

        // Everything stays frozen until the first tap; GetNext then sets timeScale to 1, plays the
        // song and sets running.
        Time.timeScale = 0;

        currentSpeed = speeds[0];

        if(trialMode)
        {

            // Trial mode skips the ramp and starts at the maximum speed.
            currentSpeed = speeds[2];
            uiController.EnableTimeBar();
        }

    }

    /// <summary>
    /// Adds addScore only when it is positive, then passes touchability to the next ring slot,
    /// wrapping from 5 back to 0. If that row's SetTouchable(true) returns true, it advances once
    /// more with no score.
    /// </summary>
    public void GetNext(int addScore)
    {
        if (!running)
        {
            song.PlaySong();
            Time.timeScale = 1;
            uiController.HideBottomPanel();
            running = true;
        }
        //We add score
        if (addScore > 0)
        {
            score += addScore;
            uiController.SetScore(score);
        }

        rows[currentTouchableRow].GetComponent<TilesRow>().SetTouchable(false);
        currentTouchableRow++;

        //We reset it
        if (currentTouchableRow > rows.Length - 1)
        {
            currentTouchableRow = 0;
        }

        if (rows[currentTouchableRow].GetComponent<TilesRow>().SetTouchable(true))
        {
            GetNext(0);
        }
    }

    void Update()
    {
        if (running)
        {
            // songLength counts down in every mode but is only checked outside trial mode; trial
            // mode ends when the 30-second timeTrial runs out.
            songLength -= Time.deltaTime;
            
            if(trialMode)
            {
                timeTrial-=Time.deltaTime;
                uiController.UpdateTimeBar(timeTrial);
                
                if(timeTrial<=0)
                {
                    Failed();
                }
            }
            else
            {
                if(songLength<=0)
                {
                    Failed();
                }
            }
            //We would move the rows down
            for (int i = 0; i < rows.Length; i++)
            {
                // Movement is scaled by deltaTime, so currentSpeed is in units per second whatever
                // the frame rate.
                rows[i].gameObject.transform.Translate(0, -currentSpeed * Time.deltaTime, 0);
            }
        }

        //if you are losing
        if (rows[currentFirstRow].GetComponent<RectTransform>().localPosition.y <= losingPosition + (rows[currentFirstRow].GetLength() * (tileHeight / 2)))
        {
            // With L = GetLength() of the bottom row, the line is reached at y <= -375 + 75L (-300
            // for L = 1). An uncompleted row stops play, and MoveUp scrolls the rows back to show
            // it.
            if (running && !rows[currentFirstRow].IsCompleted())
            {
                running = false;
                song.StopSong();

                StartCoroutine(MoveUp());
            }
        }

        // The recycle line is -300 - 75L (-375 for L = 1), which for any L of at least 1 lies
        // below the losing line, so a row is checked for a miss before it is destroyed.
        if (rows[currentFirstRow].GetComponent<RectTransform>().localPosition.y <= invisiblePosition - (rows[currentFirstRow].GetLength() * (tileHeight / 2)))
        {
            //First we destroy
            Destroy(rows[currentFirstRow].gameObject);

            //Calculate what should come next then create it
            posInLoop++;

            if (posInLoop > loop.Length - 1)
            {
                posInLoop = 0;
                // Each full pass through the loop adds speeds[1], capped at speeds[2]. For
                // example, 300 + 50 with a cap of 320 gives 320.
                currentSpeed = Mathf.Min(currentSpeed + speeds[1], speeds[2]);
            }

            // 11 means pos 1 and a length of 2, 24 means pos 4 and a length of 3
            int amount = (loop[posInLoop] / 10) + 1;

            GameObject go = Instantiate(row, this.transform);

            go.transform.name = "row" + posInLoop;

            // The height is amount tiles of 150. The y placed next is the top row's y plus (amount
            // + top length) * 75, which is 150 higher for two one-tile rows.
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(0, tileHeight * amount);

            //Calculate where it should be.
            go.GetComponent<RectTransform>().localPosition = new Vector3(0, rows[currentLastRow].transform.localPosition.y + (amount + rows[currentLastRow].GetLength()) * (tileHeight / 2), 0);

            //Check for bombMode
            if (bombMode && amount == 1)
            {
                // Only single-tile rows become bomb rows, and they receive the whole loop value
                // rather than its ones digit.
                go.GetComponent<TilesRow>().CreateBombRow(this, loop[posInLoop]);
            }
            else
            {
                //Finally create it
                go.GetComponent<TilesRow>().CreateRow(this, loop[posInLoop] % 10, amount);
            }

            // The destroyed bottom row's slot becomes the new top row, and the bottom index
            // advances with wraparound.
            currentLastRow = currentFirstRow;
            rows[currentLastRow] = go.GetComponent<TilesRow>();

            currentFirstRow++;

            if (currentFirstRow > rows.Length - 1)
            {
                currentFirstRow = 0;
            }
        }
    }

    public void Failed()
    {
        input.SetActive(false);
        running = false;
        song.StopSong();

        StartCoroutine(ShowGameOver());
    }

    IEnumerator MoveUp()
    {
        input.SetActive(false);
        // Target is CalculateRowPosition(0), which is -225, plus (L - 1) * 75 for the missed row's
        // length L.
        float positionY = CalculateRowPosition(0).y + ((rows[currentFirstRow].GetLength() - 1) * (tileHeight / 2));

        while (rows[currentFirstRow].GetComponent<RectTransform>().localPosition.y < positionY)
        {
            for (int i = 0; i < rows.Length; i++)
            {
                // Rows crawl up at 6 units per second until the missed row passes the target.
                rows[i].gameObject.transform.Translate(0, 6 * Time.deltaTime, 0);
            }

            yield return null;
        }

        rows[currentFirstRow].PlayFailedAnimation();

        // The loop stops past the target, so every row is shifted back by the overshoot to land
        // exactly on it.
        float difference = rows[currentFirstRow].GetComponent<RectTransform>().localPosition.y - positionY;

        for (int i = 0; i < rows.Length; i++)
        {
                rows[i].gameObject.GetComponent<RectTransform>().localPosition =  rows[i].gameObject.GetComponent<RectTransform>().localPosition - new Vector3(0, difference, 0);
        }

        StartCoroutine(ShowGameOver());
    }

    public Vector2 CalculateRowPosition(int posY)
    {
        // posY counts tile slots from the bottom: y = (2 * posY - 3) * 75, so 0 gives -225, 1
        // gives -75 and 2 gives 75.
        return new Vector2(0, (-3 + (posY * 2)) * (tileHeight / 2));
    }

    IEnumerator ShowGameOver()
    {
        // WaitForSeconds uses scaled time. ShowInter applies its own every-few-games counter
        // before the game-over UI appears.
        yield return new WaitForSeconds(1);

        interAds.ShowInter();
        uiController.ShowGameOver(score, currentSong, mode);
    }
}
