/*
 * Shows the splash logo. It initialises the StartApp SDK and DOTween, fades the logo in and back
 * out over two seconds each way, and after waitTime seconds loads the MainMenu scene and shows the
 * StartApp splash.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using StartApp;

public class SplashScreen : MonoBehaviour
{
    public Image logo;
    public float waitTime=2f;
    // Start is called before the first frame update
    void Start()
    {
        StartAppWrapper.init();
        DOTween.Init();
        // The logo starts fully transparent so the fade-in begins from nothing.
        logo.color = new Color(1,1,1,0);
        StartCoroutine(MoveToMainMenu(waitTime));

        logo.DOFade(1,2).SetLoops(2, LoopType.Yoyo);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator MoveToMainMenu(float time)
    {
        yield return new WaitForSeconds(time);
        SceneManager.LoadScene("MainMenu");
        StartAppWrapper.showSplash();
    }
}
