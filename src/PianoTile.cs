/*
 * A single tap tile inside a TilesRow. Tapping a normal tile while the row is touchable calls
 * row.Completed(0), plays the completion animation, spawns a sparkle and starts its DOTween
 * animation. Tapping an empty tile or a bomb plays the fail animation, calls row.Failed() and
 * makes the tile visible.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PianoTile : MonoBehaviour, IPointerDownHandler{

    private bool emptyTile;
    private TilesRow row;
    private Animation anim;
    public GameObject sparkle;

    private bool isBomb;
    public Image imgInsideTile;
    public Image bombImg;
    public DOTweenAnimation dotAnim;

    void Start()
    {
        row = transform.parent.GetComponent<TilesRow>();
        anim = GetComponent<Animation>();
    }

    public void SetEmpty(bool empty)
    {
        emptyTile = empty;

        if(empty)
        {
            // Empty tiles are hidden through CanvasGroup alpha instead of being deactivated, so
            // they still receive taps and can cause a failure.
            GetComponent<CanvasGroup>().alpha=0;
            imgInsideTile.enabled = false;
        }
    }

    public void SetBomb()
    {
        isBomb=true;
        imgInsideTile.enabled=false;
        bombImg.enabled=true;
    }

    public void PlayFailedAnimation()
    {
        anim.Play("Fail");
        GetComponent<CanvasGroup>().alpha=1;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if(!emptyTile && !isBomb)
        {
            if (row.IsTouchable())
            {
                row.Completed(0);
                anim.Play("Complete");
                GameObject.Instantiate(sparkle, transform);
                dotAnim.DOPlay();
            }
        }
        else
        {
            // Time.deltaTime is 0 while timeScale is 0, which the controller sets until the first
            // tap, so wrong taps before play starts are ignored.
            if(Time.deltaTime==0)
            {

            }
            else
            {
                anim.Play("Fail");
                row.Failed();
                GetComponent<CanvasGroup>().alpha=1;
            }
        }
    }
}
