/*
 * Marks one list entry as found: after a delay it swaps the background to its second sprite, shows
 * the star image with a chosen sprite, bounces it in and adds a particle effect. Bingo picks the
 * sprite, delay and target scale, then ShowImageDelay, ShowImage, PlayAnim and AddEffects run in
 * that order.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DifferencesListItem : MonoBehaviour
{
    [SerializeField]
    private Image bgImg;
    [SerializeField]
    private Image starImg;
    [SerializeField]
    private Sprite[] bgSprites;
    [SerializeField]
    private Sprite starSprites;

    private float imgTargetScale = 1;

    void Start()
    {
        bgImg.sprite = bgSprites[0];
        starImg.gameObject.SetActive(false);
        starImg.SetNativeSize();
    }

    /// <summary>
    /// With no clue sprite the star sprite appears at scale 0.62 after 1.35 s; with one, the clue
    /// appears at scale 0.25 after 3.55 s. PlayAnim reads imgTargetScale only when the timer fires.
    /// </summary>
    public void Bingo(Sprite clueSprite)
    {
        imgTargetScale = 0.62f;
        if (clueSprite == null)
        {
            ShowImageDelay(starSprites, 1.35f);
            return;
        }
        imgTargetScale = 0.25f;
        ShowImageDelay(clueSprite, 3.55f);
    }

    private void ShowImageDelay(Sprite clueSprite, float delay)
    {
        Timer.Schedule(delay, ()=> {
            bgImg.sprite = bgSprites[1];
            starImg.gameObject.SetActive(true);
            ShowImage(clueSprite);
        }, this);
    }

    private void ShowImage(Sprite sprite)
    {
        starImg.sprite = sprite;
        starImg.SetNativeSize();
        PlayAnim();
    }

    private void PlayAnim()
    {
        starImg.transform.localScale = Vector2.zero;
        var color = starImg.color;
        color.a = 0;
        starImg.color = color;

        Sequence animSq = DOTween.Sequence();
        animSq.Append(starImg.transform.DOScale(imgTargetScale, 0.5f).SetEase(Ease.OutBounce));
        animSq.Join(starImg.DOFade(1, 0.5f).SetEase(Ease.OutBounce));

        AddEffects();
    }

    private void AddEffects()
    {
        GameObject prefab = Resources.Load<GameObject>("Prefabs/CorrectParticle");
        prefab = GameObject.Instantiate(prefab, transform);
        // Halve the particle's prefab scale so it fits this item.
        prefab.transform.localScale = prefab.transform.localScale / 2;
    }
}
