// Stand-in for Unity's engine (UnityEngine.UI): UI components hold their values; nothing is drawn.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public abstract class Graphic : Behaviour
	{
		public Color color = Color.white;

		public RectTransform rectTransform => (RectTransform)transform;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;

		public void SetNativeSize()
		{
			if (sprite != null)
			{
				rectTransform.sizeDelta = sprite.rect.size;
			}
		}
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
	}

	public class InputField : Selectable
	{
		public string text = "";
	}

	public class ScrollRect : Behaviour
	{
		public bool horizontal = true;
	}

	public abstract class LayoutGroup : Behaviour
	{
		public TextAnchor childAlignment;
	}

	public class GridLayoutGroup : LayoutGroup
	{
		public Vector2 cellSize = new Vector2(100, 100);
	}

	public class HorizontalLayoutGroup : LayoutGroup
	{
	}

	public class CanvasScaler : Behaviour
	{
		public Vector2 referenceResolution = new Vector2(1080, 1920);
	}
}
