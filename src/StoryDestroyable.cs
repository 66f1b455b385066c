/*
 * Inside a NewModePictureArea, destruction switches that area to its question instead.
 */
using UnityEngine;

public class StoryDestroyable : Destroyable
{
	protected override void Destroy()
	{
		var parent = GetComponentInParent<NewModePictureArea>();
		if (parent)
		{
			parent.SwitchToQuestion();
		}
		else
		{
			base.Destroy();
		}
	}
}
