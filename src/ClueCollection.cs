/*
 * Shows a collected clue sprite as a popup that grows and fades in, holds, then shrinks, fades out
 * and destroys itself. Collect instantiates the prefab under a parent and calls ShowClue, which
 * sets the sprite before PlayAnim runs; PlayAnim schedules HideAnim two seconds later, and
 * HideAnim's completion destroys the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ClueCollection : MonoBehaviour
{
    [SerializeField] private Image background;
    [SerializeField] private Image clueImage;
    [SerializeField] private Text title;

    private float animDuration = 0.4f;

    /// <summary>
    /// Loads the prefab from Resources and spawns it under the parent; each call creates a new
    /// instance, which destroys itself once hidden.
    /// </summary>
    public static void Collect(Transform parent, Sprite clueSprite)
    {
        GameObject prefab = Resources.Load<GameObject>("Prefabs/ClueCollection");
        prefab = GameObject.Instantiate(prefab, parent);
        prefab.GetComponent<ClueCollection>().ShowClue(clueSprite);
    }

    private void Start()
    {
    }
    
    /// <summary>
    /// SetNativeSize sizes the image to the sprite's pixels first, so a tween target of 1 means the
    /// sprite's natural size.
    /// </summary>
    public void ShowClue(Sprite clueSprite)
    {
        clueImage.sprite = clueSprite;
        clueImage.SetNativeSize();
        PlayAnim();
    }
    
    private void PlayAnim()
    {
        // Start small and fully transparent so the tweens grow each element to scale 1 and alpha
        // 1.
        background.transform.localScale = Vector2.one / 4;
        clueImage.transform.localScale = Vector2.one / 5;
        title.transform.localScale = Vector2.one / 5;
        
        UnityUtil.SetAlpha(background, 0);
        UnityUtil.SetAlpha(clueImage, 0);
        UnityUtil.SetAlpha(title, 0);

        Sequence animSq = DOTween.Sequence();
        animSq.Append(clueImage.transform.DOScale(1, animDuration).SetEase(Ease.OutFlash))
            .Join(clueImage.DOFade(1, animDuration).SetEase(Ease.OutFlash))
            .Join(background.transform.DOScale(1, animDuration))
            .Join(background.DOFade(1, animDuration))
            .Join(title.transform.DOScale(1, animDuration).SetEase(Ease.OutBack))
            .Join(title.DOFade(1, animDuration).SetEase(Ease.OutBack))            
            ; 
        
        // The two seconds count from the start of the 0.4 s show, so the popup stays fully visible
        // for about 1.6 s.
        Timer.Schedule(2, ()=> 
        {
            HideAnim();
        }, this);
    }

    void HideAnim()
    {
        Sequence animSq = DOTween.Sequence();
        // The background starts shrinking 0.2 s after the title and clue, so the sequence ends at
        // 0.6 s.
        animSq.Append(title.transform.DOScale(0, animDuration).SetEase(Ease.InBack)).Join(title.DOFade(0, animDuration).SetEase(Ease.InBack))
            .Join(clueImage.transform.DOScale(0, animDuration).SetEase(Ease.InBack))
            .Join(clueImage.DOFade(0, animDuration).SetEase(Ease.InBack))
            .Insert(0.2f, background.transform.DOScale(0, animDuration))
            .Insert(0.2f, background.DOFade(0, animDuration))
            .OnComplete(() => Destroy(gameObject));
    }
}
