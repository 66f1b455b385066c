/*
 * Plays the win panel's figures. Each image starts on a random frame of 0 or 1, then every 0.1s
 * steps through frames 0, 1, 2 and back to 0, so mansSprite needs at least three sprites. The
 * controller tweens proivt.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WinAnimPanel : MonoBehaviour
{

    public RectTransform proivt;
    float timer = 0;
    public Sprite[] mansSprite;
    public Image[] mans;

    int[] frameIndices;

    void Start()
    {
        frameIndices = new int[mans.Length];
        for (int i = 0; i < mans.Length; i++)
        {
            // Random.Range with ints excludes the upper bound, giving 0 or 1.
            frameIndices[i] = Random.Range(0, 2);
            mans[i].sprite = mansSprite[frameIndices[i]];
        }
    }

    void Update()
    {
        timer += Time.deltaTime;

        if (timer >= 0.1f)
        {
            for (int i = 0; i < mans.Length; i++)
            {
                if (frameIndices[i] == 2)
                {
                    frameIndices[i] = 0;
                }
                else
                {
                    frameIndices[i]++;
                }
                mans[i].sprite = mansSprite[frameIndices[i]];
            }

            // The timer resets to 0 rather than subtracting 0.1, so leftover time is dropped.
            timer = 0;
        }
    }
}
