/*
 * Star-rating prompt. Each of five star buttons sets number and runs PlayedAnim. That shows one of
 * two panels, expands the layout on the first click, updates star sprites and pulses the selected
 * stars. Submit logs and calls PlatformUtils.ContactUs; RateUsFiveStar calls PlatformUtils.RateUs.
 * Listeners are added in Show and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class RateUsDialog : Dialog
{
    public RectTransform rectBottom;
    public RectTransform rectTop;
    public GameObject fivePanel;
    public GameObject fourPanel;
    public Button submit;
    public Button back;
    public Button close;
    public Text rateText;
    /// <summary>
    /// Show indexes stars 0 to 4, so at least five are needed; sprites[0] is applied to stars above
    /// a shrinking selection and sprites[1] to selected stars.
    /// </summary>
    public Button[] stars;
    public Sprite[] sprites;

    private int number; //被选中星星个数
    /// <summary>
    /// Previous selection; each star handler updates it only after PlayedAnim, so PlayedAnim
    /// compares the new number against the old.
    /// </summary>
    private int lastNumber;
    /// <summary>
    /// Makes the layout expansion run only on the first star click.
    /// </summary>
    private bool hasExpanded;

    public override void Show()
    {
        base.Show();
        stars[0].onClick.AddListener(OnStarClick1);
        stars[1].onClick.AddListener(OnStarClick2);
        stars[2].onClick.AddListener(OnStarClick3);
        stars[3].onClick.AddListener(OnStarClick4);
        stars[4].onClick.AddListener(OnStarClick5);
        close.onClick.AddListener(OnCloseClick);
        submit.onClick.AddListener(OnSubmitClick);
        back.onClick.AddListener(OnBackClick);
        rateText.text = "Rate 5 Stars in Google Play?";
    }
    void OnDestroy()
    {
        stars[0].onClick.RemoveListener(OnStarClick1);
        stars[1].onClick.RemoveListener(OnStarClick2);
        stars[2].onClick.RemoveListener(OnStarClick3);
        stars[3].onClick.RemoveListener(OnStarClick4);
        stars[4].onClick.RemoveListener(OnStarClick5);
        close.onClick.RemoveListener(OnCloseClick);
        submit.onClick.RemoveListener(OnSubmitClick);
        back.onClick.RemoveListener(OnBackClick);
    }
    void OnStarClick1()
    {
        number = 1;
        PlayedAnim();
        lastNumber = 1;
    }
    void OnStarClick2()
    {
        number = 2;
        PlayedAnim();
        lastNumber = 2;
    }
    void OnStarClick3()
    {
        number = 3;
        PlayedAnim();
        lastNumber = 3;
    }
    void OnStarClick4()
    {
        number = 4;
        PlayedAnim();
        lastNumber = 4;
    }
    void OnStarClick5()
    {
        number = 5;
        PlayedAnim();
        lastNumber = 5;
    }

    void PlayedAnim()
    {
        // Five stars show fivePanel; one to four show fourPanel.
        fivePanel.SetActive(number == 5);
        fourPanel.SetActive(number < 5);
        if (!hasExpanded)
        {
            Sequence mySequence = DOTween.Sequence();
            // Doubles rectBottom's height, for example 300 to 600, while rectTop moves to y 360;
            // Join makes both 0.2 second tweens run together.
            mySequence.Append(rectBottom.DOSizeDelta(new Vector2(rectBottom.sizeDelta.x, 2f * rectBottom.sizeDelta.y), 0.2f, false));
            mySequence.Join(rectTop.DOAnchorPosY(360, 0.2f, false));
            hasExpanded = true;
        }
        for (int i = 0; i < number; i++)
        {
            Image image = stars[i].GetComponent<Image>();
            // Shrinking from 4 to 2 resets stars 2 to 4 to sprites[0] on each pass and leaves
            // stars 0 and 1 as they were; growing or equal sets stars 0 to number-1 to sprites[1].
            if (number < lastNumber)
            {
                for (int j = number; j < 5; j++)
                {
                    stars[j].GetComponent<Image>().sprite = sprites[0];
                }
            }
            else
            {
                image.sprite = sprites[1];
            }


            RectTransform rect = image.GetComponent<RectTransform>();
            // Scale is reset to 1 so repeated clicks pulse from normal size: up to 1.5 and back
            // over 0.6 seconds.
            rect.localScale = new Vector3(1f, 1f, 1f);
            Sequence pulse = DOTween.Sequence();
            pulse.Append(rect.DOScale(1.5f, 0.3f));
            pulse.Append(rect.DOScale(1f, 0.3f));
        }
        Debug.Log(number + "   "+ lastNumber);
    }

    void OnSubmitClick()
    {
        FirebaseAnalyticsUtil.recordUserBehavior("Rate_us_submit");
        // Submit calls ContactUs whatever number is selected.
        RateUsUnderFourStar();
        Close();
    }
    public void RateUsUnderFourStar()
    {
        PlatformUtils.ContactUs();
    }

    public void RateUsFiveStar()
    {
        PlatformUtils.RateUs();
        Close();
        FirebaseAnalyticsUtil.recordUserBehavior("Rate_us_submit");
    }

    public void OnBackClick()
    {
        FirebaseAnalyticsUtil.recordUserBehavior("Rate_us_no_thxs");
        Close();
    }

    public void OnCloseClick()
    {
        FirebaseAnalyticsUtil.recordUserBehavior("Rate_us_close");
        Close();
    }


}
