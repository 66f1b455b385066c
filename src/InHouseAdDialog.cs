using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the in-house large-image ad; closed by its close button or back.
/// </summary>
public class InHouseAdDialog : Dialog
{
	public RawImage image;
	public Button closeButton;

	public static void ShowAd(InHouseAdLargeImg img)
	{
		InHouseAdDialog dialog = (InHouseAdDialog)DialogUtil.ShowDialog("InHouseAdDialog");
		dialog.image.texture = img.Image;
	}

	void Start()
	{
		closeButton.onClick.AddListener(Close);
	}
}
