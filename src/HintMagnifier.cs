/*
 * Shows a magnifier that fades in, circles on an ellipse each frame, and is destroyed either on
 * its own after a delay or when Hide is called. Zoom instantiates the prefab under a parent at an
 * anchored position; Start runs the fade; Update drives PlayAnim.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HintMagnifier : MonoBehaviour
{
    public static HintMagnifier Zoom(Transform parent,Vector2 position)
    {
        var prefab = Resources.Load<GameObject>("Prefabs/Hint/HintMagnifier");
        prefab = Instantiate(prefab,parent);
        var hintMagnifier = prefab.GetComponent<HintMagnifier>();
        hintMagnifier.GetComponent<RectTransform>().anchoredPosition = position;

        return hintMagnifier;
    }

    [SerializeField] private Image magnifier;
    [SerializeField] private float offsetX;
    
    private float timeCounter;
    
    private Vector2 position;
    
    [Header("Anim")]
    [SerializeField] private float speed = 2;
    [SerializeField] private float moveCircleWidth = 30;
    [SerializeField] private float moveCircleHeight = 20;
    [SerializeField] private float offsetY = -30;
    [SerializeField] private bool autoHide = true;

    private void Start()
    {
        var color = magnifier.color;
        color.a = 0;
        magnifier.color = color;
        // With autoHide: wait 1 s, fade in over 0.5 s, stay 6 s, fade out over 0.5 s, then
        // destroy, 8 s in all; without it the image fades in after 0.1 s and stays until Hide.
        var sequence = DOTween.Sequence().AppendInterval(autoHide?1f:0.1f)
            .Append(magnifier.DOFade(1, 0.5f));

        if (autoHide)
        {
            sequence.AppendInterval(6)
                .Append(magnifier.DOFade(0, 0.5f))
                .OnComplete(() => { Destroy(gameObject); });
        }


    }

    private void Update()
    {
        // timeCounter is an angle in radians; at speed 2 one lap takes π, about 3.14 s.
        timeCounter += speed * Time.deltaTime;
        PlayAnim(magnifier.GetComponent<RectTransform>(),timeCounter,moveCircleWidth,moveCircleHeight);
    }

    private void PlayAnim(RectTransform rect,float timeCounter,float circleWidth,float circleHeight)
    {
        var x = Mathf.Cos(timeCounter) * circleWidth;
        var y = Mathf.Sin(timeCounter) * circleHeight;
        
        rect.anchoredPosition = new Vector2(x+offsetX,y+offsetY);
    }

    public void Hide()
    {
        magnifier.DOFade(0, 0.3f)
            .OnComplete(() => { Destroy(gameObject); });
    }
}
