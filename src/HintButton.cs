/*
 * Shows the hint button's state and animates it with DOTween. Each frame it shows either a
 * free-hint badge with the count or an ad icon. PlayAnim starts a looping glow-then-wiggle
 * sequence, and StopAnim kills it. A non-null seq marks the loop as running.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HintButton : MonoBehaviour {
    [SerializeField] private Image hintImage;
    [SerializeField] private Image light;
    [SerializeField] private Image ad;
    [SerializeField] private Image freeHint;
    [SerializeField] private Text freeHintText;

    private Sequence seq;
    
    private void Start() {
        light.gameObject.SetActive(false);
    }

    private void Update() {
        // This is polled every frame, so the badge follows count changes; zero or negative counts
        // show the ad icon.
        int freeHintCount = UserStrategy.GetFreeHint();

        if (freeHintCount > 0) {
            ad.gameObject.SetActive(false);
            freeHint.gameObject.SetActive(true);
            freeHintText.text = freeHintCount.ToString();
        }
        else {
            ad.gameObject.SetActive(true);
            freeHint.gameObject.SetActive(false);
        }
    }

    public void PlayAnim() {
        // Without this guard, a repeat call would start a second, overlapping loop.
        if (seq != null) return;

        var glowSequence = DOTween.Sequence();
        light.gameObject.SetActive(true);
        light.SetAlpha(0);
        glowSequence.Append(light.DOFade(0.2f, 0.6f));
        glowSequence.AppendInterval(0.1f);
        glowSequence.Append(light.DOFade(1.5f, 0.85f));
        glowSequence.AppendInterval(0.1f);
        glowSequence.Append(light.DOFade(0.2f, 0.6f));
        glowSequence.AppendInterval(0.1f);
        glowSequence.Append(light.DOFade(1.5f, 0.85f));
        glowSequence.AppendInterval(0.1f);
        glowSequence.Append(light.DOFade(0.2f, 0.6f));

        var wiggleSequence = DOTween.Sequence();
        // The angles shrink from 30 to -24, 18, -12 and then 0, at 0.1 s each, so the icon shakes
        // and ends upright.
        wiggleSequence.Append(hintImage.transform.DOLocalRotate(new Vector3(0, 0, 30), 0.1f));
        wiggleSequence.Append(hintImage.transform.DOLocalRotate(new Vector3(0, 0, -24), 0.1f));
        wiggleSequence.Append(hintImage.transform.DOLocalRotate(new Vector3(0, 0, 18), 0.1f));
        wiggleSequence.Append(hintImage.transform.DOLocalRotate(new Vector3(0, 0, -12), 0.1f));
        wiggleSequence.Append(hintImage.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.1f));

        seq = DOTween.Sequence();
        seq.Append(glowSequence);
        seq.AppendInterval(0.5f);
        seq.Append(wiggleSequence);
        seq.AppendInterval(1f);
        // -1 loops forever; true runs the sequence on unscaled time, so it keeps playing while
        // Time.timeScale is 0.
        seq.SetLoops(-1).SetUpdate(true);
    }

    public void StopAnim() {
        if (seq != null) {
            seq.Kill();
            light.gameObject.SetActive(false);
            // Clearing seq lets PlayAnim start again.
            seq = null;
        }
    }
}
