/// <summary>
/// A plain holder of one settable integer, Order.
/// </summary>
public class NewModeAnswerPosition
{
	public int Order { get; set; }
}
