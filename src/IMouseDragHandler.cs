/// <summary>
/// Contract for objects that respond to a mouse drag through one parameterless method.
/// </summary>
public interface IMouseDragHandler
{
	void OnMouseDragHandler();
}
