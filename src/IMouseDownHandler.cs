/// <summary>
/// Contract for objects that respond to a mouse press through one parameterless method.
/// </summary>
public interface IMouseDownHandler
{
	void OnMouseDownHandler();
}
