/*
 * One entry in the menu's song list. SetTitle shows the name and loads the favourite flag and play
 * count stored under "Fav_" and "Num_" plus that title. FAVORIT and HOT_LIST expose these to
 * MainMenuController's filters. Pressing the button stores its index as currentSong and asks the
 * controller to open mode selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SongButton : MonoBehaviour
{
    int songNumber;
    public Text titleText;
    public Image imgBG;
    public Image imgStar;

    private MainMenuController controller;

    int favorit;
    int numPlay;

    public bool FAVORIT{
        get{
            return (favorit==1);
        }
    }

    public bool HOT_LIST{
        get{
            // Hot means more than 10 recorded plays.
            return (numPlay>10);
        }
    }

    public void SetTitle(string title)
    {
        titleText.text = title;
        favorit = PlayerPrefs.GetInt("Fav_"+title);
        numPlay = PlayerPrefs.GetInt("Num_"+title);

        if(favorit==1)
        {
            imgStar.color = Color.yellow;
        }
        else
        {
            imgStar.color = Color.grey;
        }
    }

    public void SetController(MainMenuController controller)
    {
        this.controller = controller;
    }

    public void SetSong(int song)
    {
        songNumber = song;
    }

    public void SetBG(Sprite bg)
    {
        imgBG.sprite = bg;
    }

    public void ToogleFavorit()
    {
        // Any stored value other than 0 toggles to 0, and the new value is saved under the title
        // currently shown in the button's text.
        if(favorit == 0)
        {
            favorit=1;
        }
        else
        {
            favorit=0;
        }

        PlayerPrefs.SetInt("Fav_" + titleText.text, favorit);

        if(favorit==1)
        {
            imgStar.color = Color.yellow;
        }
        else
        {
            imgStar.color = Color.grey;
        }
    }

    public void LoadGameScene()
    {
        PlayerPrefs.SetInt("currentSong",songNumber);
        controller.SelectMode();
    }
}
