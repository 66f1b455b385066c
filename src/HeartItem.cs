/*
 * Shakes a heart image sideways in rounds that get wider, then replaces it with two broken halves.
 * Wrong starts BrokenAnim with offset 0; each finished round calls BrokenAnim again until
 * shakeCount reaches the limit, then the callback shows the halves.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HeartItem : MonoBehaviour
{
    [SerializeField]
    public Image defaultImg;
    [SerializeField]
    public Image heartImg;
    [SerializeField]
    public Image heartBrokenImgLeft;
    [SerializeField]
    public Image heartBrokenImgRight;

    /// <summary>
    /// shakeCount only grows, so once it reaches this value a later Wrong call goes straight to the
    /// broken halves.
    /// </summary>
    private const int SHAKE_COUNT_MAX = 5;
    private const float SHAKE_DURATION = 0.03f;

    private Vector2 originPosition;
    private int shakeCount = 0;

    void Start()
    {
        originPosition = heartImg.rectTransform.localPosition;
    }

    public void Wrong()
    {
        BrokenAnim(()=> {
            HeartBrokenAnim();
        }, 0);
    }

    private void BrokenAnim(System.Action onComplete,float shakeX)
    {
        if (shakeCount >= SHAKE_COUNT_MAX)
        {
            onComplete?.Invoke();
            return;
        }

        shakeCount++;
        // Offsets run 2, 4, 6, 8, 10 over the five rounds; each round is four 0.03 s moves, 0.12
        // s.
        shakeX += 2;

        Sequence animSq = DOTween.Sequence();

        //Set
        animSq.Append(heartImg.rectTransform.DOLocalMove(new Vector2(shakeX, 0), SHAKE_DURATION).SetEase(Ease.Flash));
        //Reset
        animSq.Append(heartImg.rectTransform.DOLocalMove(new Vector2(0, 0) , SHAKE_DURATION).SetEase(Ease.Linear));
        //Set
        animSq.Append(heartImg.rectTransform.DOLocalMove(new Vector2(-shakeX, 0), SHAKE_DURATION).SetEase(Ease.Flash));
        //Reset
        animSq.Append(heartImg.rectTransform.DOLocalMove(new Vector2(0, 0) , SHAKE_DURATION).SetEase(Ease.Linear));
    
        animSq.OnComplete(()=> {
            BrokenAnim(onComplete, shakeX);
        });
    }

    void HeartBrokenAnim()
    {
        heartImg.gameObject.SetActive(false);
        heartBrokenImgLeft.gameObject.SetActive(true);
        heartBrokenImgRight.gameObject.SetActive(true);
    }
}
