using UnityEngine;

/// <summary>
/// Base of the components that exist once for the whole app. Instance is the live one, or null
/// when none has awoken yet; it is never created on demand. The first one is kept across scene
/// loads, and a later duplicate (the same object placed in another scene) destroys itself.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
	private static T instance;

	public static T Instance
	{
		get
		{
			return instance;
		}
	}

	protected virtual void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = (T)this;
		DontDestroyOnLoad(gameObject);
	}
}
