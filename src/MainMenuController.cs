/*
 * Drives the main menu. On Start it loads the MusicList prefab from Resources and creates one
 * SongButton per song name, passing each button its title, index, background and this controller.
 * Three panels (selectSong, selectMode, selectType) are switched by activation. The filter methods
 * show or hide buttons and then open the song panel; a button calls SelectMode, and
 * ModeButtonPressed stores the mode and loads the game scene. modeSelectionOn records that the
 * mode panel is open, so Back and Escape can step from mode to songs, from songs to selectType,
 * and from there quit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenuController : MonoBehaviour
{
    public GameObject button;
    public GameObject scrollView;
    public Text totalScoreText;

    private MusicList listOfMusic;
    private BannerAds ads;
    public GameObject selectSong;
    public GameObject selectMode;
    public GameObject selectType;

    private bool modeSelectionOn;

    List<SongButton> listSongBtn = new List<SongButton>();

    // Start is called before the first frame update
    void Start()
    {
        listSongBtn = new List<SongButton>();

        ads = GetComponent<BannerAds>();

        // The loop runs over songName.Length and indexes background with the same i, so background
        // must be at least as long as songName.
        listOfMusic = (MusicList)Resources.Load("ListOfMusic", typeof(MusicList));
        //Create button for each song, with add a title to every button
        for(int i = 0; i<listOfMusic.songName.Length;i++)
        {
            GameObject go = Instantiate(button,scrollView.transform);
            SongButton btn = go.GetComponent<SongButton>();
            btn.SetTitle(listOfMusic.songName[i]);
            btn.SetSong(i);
            
            btn.SetBG(listOfMusic.background[i]);
            btn.SetController(this);
            listSongBtn.Add(btn);
        }

        // Shows 0 when no total score has ever been saved.
        totalScoreText.text = PlayerPrefs.GetInt("totalScore",0).ToString();
    }

    public void SelectMode()
    {
        modeSelectionOn = true;
        selectSong.SetActive(false);
        selectMode.SetActive(true);
        selectType.SetActive(false);
    }

    void OpenSong()
    {
        modeSelectionOn = false;
        selectSong.SetActive(true);
        selectMode.SetActive(false);
        selectType.SetActive(false);
    }

    public void SelectAllSong()
    {
        for(int i=0; i < listSongBtn.Count;i++)
        {
            listSongBtn[i].gameObject.SetActive(true);
        }

        OpenSong();
    }

    /// <summary>
    /// Filters only toggle the buttons built in Start rather than rebuilding them, so every
    /// button's active state must be set on each call.
    /// </summary>
    public void SelectFavorit()
    {
        for(int i=0; i < listSongBtn.Count;i++)
        {
            if(listSongBtn[i].FAVORIT)
            {
                listSongBtn[i].gameObject.SetActive(true);
            }
            else
            {
                listSongBtn[i].gameObject.SetActive(false);
            }
        }

        OpenSong();
    }

    public void SelectHotList()
    {
        for(int i=0; i < listSongBtn.Count;i++)
        {
            if(listSongBtn[i].HOT_LIST)
            {
                listSongBtn[i].gameObject.SetActive(true);
            }
            else
            {
                listSongBtn[i].gameObject.SetActive(false);
            }
        }

        OpenSong();
    }

    public void Back()
    {
        // Escape in Update repeats these same three branches, so a change to the navigation order
        // has to be made in both places.
        if(modeSelectionOn)
        {
            modeSelectionOn = false;
            selectSong.SetActive(true);
            selectMode.SetActive(false);
            selectType.SetActive(false);
        }
        else if(selectSong.activeInHierarchy)
        {

            selectSong.SetActive(false);
            selectMode.SetActive(false);
            selectType.SetActive(true);
        }
        else
        {
            // Reached when the mode panel is not flagged open and the song panel is inactive, such
            // as from the selectType panel.
            Application.Quit();
        }
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(modeSelectionOn)
        {
            modeSelectionOn = false;
            selectSong.SetActive(true);
            selectMode.SetActive(false);
            selectType.SetActive(false);
        }
        else if(selectSong.activeInHierarchy)
        {

            selectSong.SetActive(false);
            selectMode.SetActive(false);
            selectType.SetActive(true);
        }
        else
        {
            Application.Quit();
        }
        }
    }

    void OnDestroy() {
        // Hides the banner from the BannerAds on this GameObject when the menu is destroyed, for
        // example when LoadScene replaces it.
        ads.Hide();
    }

    public void ModeButtonPressed(int i)
    {
        // The play-count key is "Num_" plus the display name, the same key SongButton reads for
        // the hot list; currentSong is the index SongButton stored. After the eleventh start the
        // count is 11, which passes the hot-list threshold of 10.
        int numPlay = PlayerPrefs.GetInt("Num_"+listOfMusic.songName[PlayerPrefs.GetInt("currentSong")]) + 1;
        PlayerPrefs.SetInt("Num_"+listOfMusic.songName[PlayerPrefs.GetInt("currentSong")],numPlay);
        PlayerPrefs.SetInt("mode",i);
        SceneManager.LoadScene("GameScene");
    }
}
