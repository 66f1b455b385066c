/*
 * Runs the base destroy logic, then calls the completion callback if one is set.
 */
using System;

public class StoryEnding : Destroyable
{
	public Action Completion { get; set; }
	protected override void Destroy()
	{
		base.Destroy();
		if (Completion != null)
			Completion();
	}
}
