/*
 * Toggles between the loading image and the video image, so exactly one shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardedAdButton : MonoBehaviour
{
    public Image loading;
    public Image videoImage;

    public void ShowLoading(bool isLoading)
    {
        loading.gameObject.SetActive(isLoading);
        videoImage.gameObject.SetActive(!isLoading);
    }
}
