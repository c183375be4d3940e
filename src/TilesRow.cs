using UnityEngine;

/// <summary>
/// A row of four columns. The tile to tap sits in column pos; a pos past 3 makes a rest row with nothing to tap.
/// </summary>
public class TilesRow : MonoBehaviour
{
    private PianoTilesController controller;
    private GameObject tileToTap;
    private int length;
    private bool touchable;
    private bool completed;

    public void CreateRow(PianoTilesController controller, int pos, int length)
    {
        CreateTiles(controller, pos, length, -1);
    }

    public void CreateFirstRow(PianoTilesController controller, int pos, int length)
    {
        CreateRow(controller, pos, length);
        Instantiate(controller.startText, tileToTap.transform);
    }

    /// <summary>
    /// A one-tile row where one of the other columns, at random, holds a bomb.
    /// </summary>
    public void CreateBombRow(PianoTilesController controller, int pos)
    {
        int bomb = Random.Range(0, pos > 3 ? 4 : 3);
        if (bomb >= pos)
        {
            bomb++;
        }
        CreateTiles(controller, pos, 1, bomb);
    }

    private void CreateTiles(PianoTilesController controller, int pos, int length, int bomb)
    {
        this.controller = controller;
        this.length = length;

        for (int i = 0; i < 4; i++)
        {
            // A row of more than one tile is held: its tile is a hold tile as high as the row.
            GameObject go = Instantiate(i == pos && length > 1 ? controller.multiTile : controller.tile, transform);
            go.transform.localPosition = new Vector3((i - 1.5f) * go.GetComponent<RectTransform>().rect.width, 0, 0);

            if (i == pos)
            {
                tileToTap = go;
            }
            else if (i == bomb)
            {
                go.GetComponent<PianoTile>().SetBomb();
            }
            else
            {
                go.GetComponent<PianoTile>().SetEmpty(true);
            }
        }
    }

    /// <summary>
    /// Returns true when the row is made touchable but has nothing to tap. It then counts as completed.
    /// </summary>
    public bool SetTouchable(bool touchable)
    {
        this.touchable = touchable;

        if (touchable && tileToTap == null)
        {
            completed = true;
            return true;
        }
        return false;
    }

    public bool IsTouchable()
    {
        return touchable;
    }

    public bool IsCompleted()
    {
        return completed;
    }

    public int GetLength()
    {
        return length;
    }

    /// <summary>
    /// A hold tile is pressed: the row no longer loses the game, but the controller waits for the release.
    /// </summary>
    public void Completed()
    {
        completed = true;
    }

    /// <summary>
    /// The controller moves on with one point plus the bonus. A bonus of -1 scores nothing.
    /// </summary>
    public void Completed(int bonus)
    {
        completed = true;
        controller.GetNext(1 + bonus);
    }

    public void Failed()
    {
        controller.Failed();
    }

    public void PlayFailedAnimation()
    {
        if (tileToTap.GetComponent<PianoTile>() != null)
        {
            tileToTap.GetComponent<PianoTile>().PlayFailedAnimation();
        }
        else
        {
            tileToTap.GetComponent<MultiPianoTile>().PlayFailedAnimation();
        }
    }
}
