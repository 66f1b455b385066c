/*
 * Captures a square region of the screen around a given offset and saves it as a PNG named from
 * the current level id and an index. The coroutine waits for the end of the frame so the rendered
 * image can be read. It clears a reused texture to transparent white and clips the capture
 * rectangle to the screen's side edges and to a 720-pixel band above the middle. It then reads the
 * pixels into the texture, shifted by the clipped amount.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class PrintScreen : MonoBehaviour
{
	private Texture2D screenShot;
	private bool shoot;

	private PictureArea pic;
	
	LevelInfo levelInfo
	{ get; set; }

	private int width = 135;
	void Start()
	{
		pic = FindObjectOfType< PictureArea >();
		levelInfo = LevelManager.Instance.GetCurrentLevelInfo();
		screenShot = new Texture2D(width, width, TextureFormat.RGBA32, false);
	}

	public void StartPrintScreen(GameObject rect, Vector2 pos, int index)
	{
		StartCoroutine(CaptureScreenshot(rect, pos, index));
	}
	
		
	private IEnumerator CaptureScreenshot (GameObject rect, Vector2 pos, int index)
	{
		yield return new WaitForEndOfFrame ();

		Color32 resetColor = new Color32(255, 255, 255, 0);
		var resetColorArray = screenShot.GetPixels32();
		for(int a = 0; a < resetColorArray.Length; ++a)
		{
			resetColorArray[a] = resetColor;
		}
		screenShot.SetPixels32(resetColorArray);

		// Centres a square of side width on pos, measured from the screen middle raised by 360+6;
		// width / 2 is integer division, so 67.
		Rect captureRect = new Rect((Screen.width * 0.5f) + pos.x - (width / 2), (Screen.height * 0.5f) + 360+6 + pos.y - (width / 2), width, width);

		
		var bottomBoundary = Screen.height * 0.5f + 6;
		var topBoundary = Screen.height * 0.5f + 6 + 720;
		
		float left = 0;
		// With a screen width of 1080 and pos.x of -500, x is 540 - 500 - 67 = -27, so left
		// becomes 27 and the width shrinks to 108.
		if (captureRect.x < 0)
		{
			left = -captureRect.x;
			captureRect.x += left;
			captureRect.width -= left;
		}
		
		if (captureRect.x + captureRect.width > Screen.width)
		{
			float outOfBoundary = (captureRect.x + captureRect.width) - Screen.width;
			captureRect.width -= outOfBoundary;
		}
		float bottom = 0;
		if (captureRect.y  < bottomBoundary)
		{
			bottom =  (bottomBoundary - captureRect.y) ;
			captureRect.y += bottom;
			captureRect.height -= bottom;
		}
		
		if (captureRect.y + captureRect.height > topBoundary)
		{
			var outOfBoundary = (captureRect.y + captureRect.height) - topBoundary;
			captureRect.height -= outOfBoundary;
		}

		// The left and bottom offsets put the pixels where they would sit in the unclipped square,
		// and the clipped-off part stays transparent.
		screenShot.ReadPixels(captureRect, (int)left, (int)bottom);
		screenShot.Apply();

		byte [] bytes = screenShot.EncodeToPNG();
		Destroy (screenShot);
		// A new texture of the same size replaces the destroyed one, so the next capture has one
		// to write into.
		screenShot = new Texture2D(width, width, TextureFormat.RGBA32, false);
		System.IO.File.WriteAllBytes("Assets/Resources/Diffs/" + string.Format("{0:000}_{1:000}.png", levelInfo.Id, index), bytes);
		shoot = true;
		index++;
	}
}
