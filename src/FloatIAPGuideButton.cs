/*
 * Floating button that is active only while the purchase-guide window is open, shows the remaining
 * time each physics step and opens the guide dialog with its discounted unit when clicked. When
 * the window ends it dispatches "hide_float_iap_guide", which HideFloatIAPGuide handles by
 * deactivating the button; Start adds the click and event listeners and OnDestroy removes them.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FloatIAPGuideButton : MonoBehaviour
{
    [SerializeField]
    private Button btn;
    [SerializeField]
    private Text timeText;
    [SerializeField]
    private Text offText;

    private bool isShowFloatGuide = false;
    private Sequence showFinishGuideSeq;
    private PayableUnit payableUnit; 

    void Start()
    {
        btn.onClick.AddListener(OnButtonClicked);

        isShowFloatGuide = IapStrategy.IsInIAPGuideShowTime();

        payableUnit = TestHelper.GetIAPGuidePayableUnit();
        offText.text = string.Format("{0}%", payableUnit.Off);

        // Deactivating the object outside the window also stops FixedUpdate from running for it.
        gameObject.SetActive(isShowFloatGuide);

        Reg.EventDispatcher.AddEventListener<AppEvent>("hide_float_iap_guide", HideFloatIAPGuide);
    }

    void OnDestroy()
    {
        btn.onClick.RemoveListener(OnButtonClicked);

        Reg.EventDispatcher.RemoveEventListener<AppEvent>("hide_float_iap_guide", HideFloatIAPGuide);
    }

    void FixedUpdate()
    {
        if (!isShowFloatGuide)
        {
            return;
        }
        
        if (IapStrategy.IsInIAPGuideShowTime())
        {
            timeText.text = IapStrategy.GetIAPGuideTimeLeft();
        }
        else 
        {
            // The flag is cleared before dispatching so the event is sent once.
            isShowFloatGuide = false;
            Reg.EventDispatcher.DispatchEvent("hide_float_iap_guide");
        }
    }

    private void OnButtonClicked()
    {
        FirebaseAnalyticsUtil.recordUserBehavior("iap_float_btn_clk");
        IapGuideDialogContext context = new IapGuideDialogContext("game", payableUnit, null);
        DialogUtil.ShowDialogWithContext("IAPGuideDialog", context);
        IapEvent.LogFloatClick();
    }

    private void HideFloatIAPGuide(AppEvent evt)
    {
        gameObject.SetActive(false);
        isShowFloatGuide = false;
    }
}
