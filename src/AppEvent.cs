/// <summary>
/// What an AppEventDispatcher listener receives for an event without data.
/// </summary>
public class AppEvent
{
}

/// <summary>
/// What an AppEventDispatcher listener receives for an event sent with data.
/// </summary>
public class AppEvent<T> : AppEvent
{
	public T data;

	public AppEvent(T data)
	{
		this.data = data;
	}
}
