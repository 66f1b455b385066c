/*
 * Cycles a guide-hand image through its sprites, one frame per animInterval seconds, looping back
 * to the first; Hide destroys the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GuideHand : MonoBehaviour
{
    [SerializeField]
    public Sprite[] handsSprites;

    [SerializeField]
    public float animInterval = 0.6f;

    private Image image;
    private float time = 0;
    private int spriteIndex = 0;

    void Start()
    {
        image = GetComponent<Image>();
        // handsSprites needs at least one sprite, or indexing throws.
        image.sprite = handsSprites[spriteIndex];
    }

    void Update()
    {
        time += Time.deltaTime;
        if (time >= animInterval)
        {
            // Resetting to 0 drops the overshoot of the last frame, so frames run slightly longer
            // than animInterval.
            time = 0;
            spriteIndex++;
            if (spriteIndex >= handsSprites.Length)
            {
                spriteIndex = 0;
            }

            image.sprite = handsSprites[spriteIndex];
        }
    }

    public void Hide()
    {
        Destroy(gameObject);
    }
}
