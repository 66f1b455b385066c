/*
 * Keeps a static running flag on a component, plus a plain record of chapter, index and level
 * numbers.
 */
using UnityEngine;


public class CaptureScreenshot : MonoBehaviour
{
	public static bool isRunning = false;
}

class CaptureScreenshotInfo
{
	public int chapter;
	public int index;
	public int level;

	public CaptureScreenshotInfo(int chapter, int index, int level)
	{
		this.chapter = chapter;
		this.index = index;
		this.level = level;
	}
}
