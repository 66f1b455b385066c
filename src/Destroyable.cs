using UnityEngine;

/// <summary>
/// A story piece that ends: by itself after lifetime seconds of game time when the view sets one
/// (an ending's length), else when its owner calls End. Subclasses decide what ending means.
/// </summary>
public class Destroyable : MonoBehaviour
{
	[SerializeField]
	private float lifetime;

	protected void Update()
	{
		if (lifetime > 0)
		{
			// Scaled time, so a pause holds the piece on screen.
			lifetime -= Time.deltaTime;
			if (lifetime <= 0)
			{
				End();
			}
		}
	}

	public void End()
	{
		Destroy();
	}

	// Hides UnityEngine.Object.Destroy by name, so the engine call is spelled out.
	protected virtual void Destroy()
	{
		UnityEngine.Object.Destroy(gameObject);
	}
}
