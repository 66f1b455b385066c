/// <summary>
/// Sends the player's opinion of a level to analytics: a written feedback or a like/dislike.
/// </summary>
public static class FeedbackUtils
{
	public static void Feedback(string levelId, string name, string text)
	{
		PlatformUtils.ReportEvent("feedback", levelId, name + ": " + text);
	}

	public static void Like(string levelId)
	{
		PlatformUtils.ReportEvent("prefer", "like", levelId);
	}

	public static void Dislike(string levelId)
	{
		PlatformUtils.ReportEvent("prefer", "dislike", levelId);
	}
}
