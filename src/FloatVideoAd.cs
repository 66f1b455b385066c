using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Floating button that offers the Double rewarded video. Made hidden under its owner while a
/// video is loaded, then moved onto the win dialog; tapping it shows the video, whose reward the
/// win dialog hands out.
/// </summary>
public class FloatVideoAd : MonoBehaviour
{
	public static GameObject createObject(GameObject owner)
	{
		if (!AppRewardAd.Double.IsLoaded())
		{
			return null;
		}

		GameObject floatVideoAd = Instantiate(Resources.Load<GameObject>("Prefabs/FloatVideoAd"), owner.transform);
		floatVideoAd.SetActive(false);
		return floatVideoAd;
	}

	void Awake()
	{
		GetComponent<Button>().onClick.AddListener(OnClick);
	}

	public void ShowAtRandomPosition(GameObject[] positions)
	{
		GameObject position = positions[Random.Range(0, positions.Length)];
		transform.SetParent(position.transform, false);
		transform.localPosition = Vector3.zero;
		gameObject.SetActive(true);
	}

	private void OnClick()
	{
		if (AppRewardAd.Double.IsLoadedWhenShow())
		{
			AppRewardAd.Double.ShowAd();
			Destroy(gameObject);
		}
	}
}
