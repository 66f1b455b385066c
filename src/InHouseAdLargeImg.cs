using UnityEngine;

/// <summary>
/// The game's own large-image ad, loaded ahead so the win dialog can show it at once.
/// </summary>
public class InHouseAdLargeImg
{
	public Texture2D Image { get; private set; }

	public void preload()
	{
		Image = Resources.Load<Texture2D>("InHouseAd/large");
	}

	public bool IsLoaded()
	{
		return Image != null;
	}
}
