/*
 * Plays a correct-answer effect on Start: it resets the circle fill, plays the right sound, and
 * fades the light in over 1s, holds 0.5s, then fades it out over 0.1s.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class NewModeCorrectAnim : MonoBehaviour {

    public Image circleImg;

    bool isStart;
    float timeCounter = 0;
    public float speed = 1;
    public Image light;

    void Start()
    {
        Play();
        SoundManager.RightSound();
        Sequence sequence = DOTween.Sequence();
        sequence.Append(light.DOFade(1f, 1f)).AppendInterval(0.5f).Append(light.DOFade(0f, 0.1f));
    }

    void Update()
    {
        // timeCounter advances every frame, even while the fill is not running.
        timeCounter += Time.deltaTime * speed;

        if (isStart)
        {
            circleImg.fillAmount += Mathf.Sin(timeCounter);
            // Filling stops once fillAmount reaches 1.
            if (circleImg.fillAmount >= 1)
            {
                isStart = false;
            }
        }
    }

    public void Play()
    {
        circleImg.fillAmount = 0;
        isStart = true;
    }

    public void Stop()
    {
        circleImg.fillAmount = 1;
        isStart = false;
    }
}
