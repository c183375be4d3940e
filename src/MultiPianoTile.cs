/*
 * Handles a hold tile. A press while its TilesRow is touchable records the row's local position,
 * calls row.Completed() and starts the DOTween animation. While the tile is held, Update stretches
 * the effect rect by how far the row has scrolled down since the press. Release turns that height
 * into a count passed to row.Completed(int), hides the ring, plays the completion animation and
 * spawns a sparkle near the point reached.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MultiPianoTile : MonoBehaviour , IPointerDownHandler, IPointerUpHandler {

    private const float TILE_HEIGHT = 250;

    private bool emptyTile;
    private TilesRow row;
    private Animation anim;
    private Animation anim2;
    public RectTransform effectParent;
    public RectTransform effect;
    public GameObject sparkle;
    public bool touched;

    private Vector2 startPos;

    public Image ring;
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
            this.GetComponent<Image>().color = new Color(0,0,0,0);
        }
    }

    void Update()
    {
           if(touched)
            {
                // Rows scroll down, so startPos.y minus the current y is the distance travelled.
                // For example, a start of 300 and a current y of 50 give a 250-high effect, capped
                // at the effect parent's height.
                effect.sizeDelta = new Vector2(effect.rect.width, Mathf.Min(effectParent.rect.height,startPos.y - row.GetComponent<RectTransform>().localPosition.y));
            }
    }

    public void PlayFailedAnimation()
    {
        anim.Play("Fail");
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (row.IsTouchable())
        {
            touched = true;
            startPos = row.GetComponent<RectTransform>().localPosition;
            row.Completed();
            dotAnim.DOPlay();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (touched)
        {
            touched = false;
            Debug.Log("Pressed Multi:" + transform.name);
            // The count is floor(height / 250) minus 1. For example, a 600-high effect gives
            // floor(2.4) - 1 = 1.
            row.Completed(Mathf.FloorToInt(effect.rect.height / TILE_HEIGHT)-1);
            ring.enabled=false;
            anim.Play("Complete");
            GameObject spark = GameObject.Instantiate(sparkle, transform);
            spark.transform.localPosition += new Vector3(0,(startPos.y - row.GetComponent<RectTransform>().localPosition.y)- 75, 0);
        }
    }
}
