/*
 * Same loading toggle as RewardedAdButton, plus a Button property that calls GetComponent on each
 * access; ReliveTimerDialog uses both.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardedVideoButton: MonoBehaviour
{
    [SerializeField]
    public Image loading;
    [SerializeField]
    public Image videoImg;

    public Button Button
    {
        get
        {
            return GetComponent<Button>();
        }
    }

    public void ShowLoading(bool isLoading)
    {
        loading.gameObject.SetActive(isLoading);
        videoImg.gameObject.SetActive(!isLoading);
    }
}
