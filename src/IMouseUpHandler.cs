/// <summary>
/// Contract for objects that respond to a mouse release through one parameterless method.
/// </summary>
public interface IMouseUpHandler
{
	void OnMouseUpHandler();
}
