/*
 * Spawns a hint icon on the canvas at a start point and flies it along a curved path to the hint
 * magnifier, shrinking it and then fading it, before destroying it and calling back. Show loads
 * the prefab from Resources on each call, and PlayAnim builds and runs the DOTween sequence.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FloatHint : MonoBehaviour
{
    public static void Show(Canvas canvas, Vector2 from, AnswerPosition answerPosition, System.Action onComplete)
    {
        GameObject hintObj = Resources.Load<GameObject>("Prefabs/Hint/FloatHint");
        hintObj = Instantiate<GameObject>(hintObj, canvas.transform);
        hintObj.transform.position = from;

        FloatHint hint = hintObj.GetComponent<FloatHint>();
        // If the prefab has no FloatHint, the instance stays on screen and onComplete never runs.
        if (hint)
        {
            hint.PlayAnim(answerPosition.AnswerTransform.position, onComplete);
        }
    }

    public void PlayAnim(Vector2 to, System.Action onComplete)
    {
        var path = GetMovePath.GetDiamondMovePath(transform.position, (Vector3)to, ParticleMoveType.LeftUpSmall).ToArray();
        var img = GetComponent<Image>();

        Sequence sequence = DOTween.Sequence();
        sequence.Append(transform.DOPath(
            path,
            1.5f,
            PathType.Linear,
            PathMode.Full3D,
            10
        ).SetEase(Ease.OutCubic)
        );

        sequence.Join(transform.DOScale(0.8f, 1.5f).SetEase(Ease.OutCubic));
        // Timeline: 1.5 s of movement with scaling at the same time, a 0.15 s pause, then a 0.35 s
        // fade, for 2.0 s in total.
        sequence.AppendInterval(0.15f);

        sequence.Append(img.DOFade(0f, 0.35f));

        sequence.OnComplete(() =>
        {
            // The object is destroyed before the callback, so onComplete must not rely on the
            // icon.
            Destroy(gameObject);

            if (onComplete != null)
            {
                onComplete();
            }
        });
    }
}
