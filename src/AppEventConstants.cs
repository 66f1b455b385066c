/// <summary>
/// Holds the event name strings logged at game milestones: reward videos, hints, levels 10, 25, 35
/// and 70 completed, and home start. Each reuses a predefined standard event name whose wording
/// does not match the milestone it marks.
/// </summary>
public class AppEventConstants {
	public const string EVENT_NAME_REWARD_VIDEO = "fb_mobile_add_to_wishlist";
	public const string EVENT_NAME_HINT = "fb_mobile_achievement_unlocked";
	public const string EVENT_NAME_LEVEL10_DONE = "fb_mobile_add_payment_info";
	public const string EVENT_NAME_LEVEL25_DONE = "fb_mobile_rate";
	public const string EVENT_NAME_LEVEL35_DONE = "fb_mobile_level_achieved";
	public const string EVENT_NAME_LEVEL70_DONE = "fb_mobile_spent_credits";
	public const string EVENT_NAME_HOME_START = "fb_mobile_complete_registration";
}
