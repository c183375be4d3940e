/*
 * Gives each RectTransform in horizontal an endless, randomised background motion with DOTween.
 * Each one gets three tweens that repeat forever in yoyo mode, each with its own random duration:
 * a z-rotation sequence out to ±90 degrees and across to the opposite side, an Image fade toward
 * half alpha, and a scale toward 1.5.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BackgroundAnimations : MonoBehaviour
{
    public RectTransform[] horizontal;
    public RectTransform[] vertical;
    // Start is called before the first frame update
    void Start()
    {
        DOTween.Init();

        Debug.Log("How many:" +horizontal.Length);
        for(int i =0; i< horizontal.Length;i++)
        {
            int leftUp = -1;
            // Integer Random.Range(0,2) returns 0 or 1, so each element independently starts by
            // swinging to +90 or to -90.
            if(Random.Range(0,2)>0)
            {
                leftUp = 1;
            }
            var t = horizontal[i];
            Sequence s = DOTween.Sequence();
            // Integer Random.Range(5,8) gives 5, 6 or 7 seconds per tween.
            s.Append(t.DORotate(new Vector3(0, 0, leftUp*90), Random.Range(5,8),RotateMode.Fast))
            .Append(t.DORotate(new Vector3(0, 0, -1*leftUp*90), Random.Range(5,8),RotateMode.Fast))
            .SetLoops(-1, LoopType.Yoyo);

            t.GetComponent<Image>().DOFade(0.5f,Random.Range(5,8)).SetLoops(-1, LoopType.Yoyo);

            t.DOScale(1.5f,Random.Range(5,8)).SetLoops(-1, LoopType.Yoyo);
        }

    }

    void ResetTween(int i )
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
