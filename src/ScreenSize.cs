using UnityEngine;
using UnityEngine.UI;

public class ScreenSize {
	// gets the screen height in canvas units, scaled by the reference width
	public static float GetHeight(CanvasScaler canvasScaler) {
		float referenceWidth = canvasScaler.referenceResolution.x;
		float referenceHeight = canvasScaler.referenceResolution.y;

		// how many time is the width of the canvas
		float wScale = Screen.width/referenceWidth; 
		
		// Dividing by the width ratio keeps the width fixed and gives the height in canvas units:
		// 1920 over 1.5 gives 1280.
		return Screen.height/wScale; 
	}
}
