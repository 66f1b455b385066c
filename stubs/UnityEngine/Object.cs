// Stand-in for Unity's engine (UnityEngine): the object model. Objects, components, transforms and
// their lifecycle; nothing is drawn. A destroyed Object compares equal to null, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized]
		internal bool destroyed;
		[NonSerialized]
		private string objectName;

		public virtual string name
		{
			get => objectName;
			set => objectName = value;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed;
			bool bNull = b is null || b.destroyed;
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

		public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();

		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null);

		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent);

		public static void Destroy(Object obj) => EngineLoop.Destroy(obj, false);

		public static void DestroyImmediate(Object obj) => EngineLoop.Destroy(obj, true);

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
			{
				// Marks the root even when given a child object, while Unity honours only root
				// GameObjects and warns for the rest.
				go.transform.Root.gameObject.keptOnLoad = true;
			}
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in EngineLoop.LiveObjects(true))
			{
				foreach (Component c in go.components)
				{
					if (c is T t)
					{
						return t;
					}
				}
			}
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized]
		internal readonly List<Component> components = new List<Component>();
		[NonSerialized]
		internal bool activeSelf = true;
		[NonSerialized]
		internal bool isAsset;
		[NonSerialized]
		internal bool keptOnLoad;
		[NonSerialized]
		internal readonly RectTransform rectTransform;

		public GameObject(string name) : this(name, false)
		{
			EngineLoop.roots.Add(this);
		}

		internal GameObject(string name, bool isAsset)
		{
			this.name = name;
			this.isAsset = isAsset;
			rectTransform = new RectTransform();
			rectTransform.Attach(this);
		}

		public GameObject gameObject => this;

		public Transform transform => rectTransform;

		internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		internal bool IsLive => !isAsset && !destroyed;

		public void SetActive(bool value)
		{
			if (activeSelf == value)
			{
				return;
			}
			activeSelf = value;
			if (value && IsLive && activeInHierarchy)
			{
				EngineLoop.AwakeTree(this);
			}
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		internal Component AddComponent(Type type)
		{
			var component = (Component)Activator.CreateInstance(type, true);
			component.Attach(this);
			if (IsLive && activeInHierarchy && component is MonoBehaviour behaviour)
			{
				EngineLoop.CallAwake(behaviour);
			}
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var result = new List<T>();
			Collect(this, includeInactive, result);
			return result.ToArray();
		}

		private static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
		{
			if (!includeInactive && !go.activeSelf)
			{
				return;
			}
			result.AddRange(go.components.OfType<T>());
			foreach (Transform child in go.transform.children)
			{
				Collect(child.gameObject, includeInactive, result);
			}
		}

		public static GameObject Find(string name)
		{
			return EngineLoop.LiveObjects(true).FirstOrDefault(go => go.Matches(name));
		}

		/// <summary>
		/// A plain name, or a path of names ending at this object ("Panel/Title").
		/// </summary>
		internal bool Matches(string path)
		{
			// A leading '/' becomes an empty part that a parent's name must match, so a root path
			// such as "/Panel" finds nothing here, while Unity treats it as a path from the root.
			string[] parts = path.Split('/');
			Transform t = transform;
			for (int i = parts.Length - 1; i >= 0; i--)
			{
				if (t == null || t.gameObject.name != parts[i])
				{
					return false;
				}
				t = t.parent;
			}
			return true;
		}

		/// <summary>
		/// Calls the method of that name, public or not, on every component that has one.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			foreach (Component component in components.ToArray())
			{
				var method = EngineLoop.FindMethod(component.GetType(), methodName, value == null ? -1 : 1);
				if (method != null)
				{
					received = true;
					EngineLoop.Invoke(component, method, method.GetParameters().Length == 0 ? null : new[] { value });
				}
			}
			if (!received)
			{
				Debug.LogError($"SendMessage {methodName} has no receiver on {name}!");
			}
		}
	}

	public class Component : Object
	{
		[NonSerialized]
		private GameObject owner;

		internal void Attach(GameObject go)
		{
			owner = go;
			go.components.Add(this);
		}

		public GameObject gameObject => owner;

		public Transform transform => owner.transform;

		public override string name
		{
			get => owner.name;
			set => owner.name = value;
		}

		public T GetComponent<T>() => owner.GetComponent<T>();

		public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);

		public T GetComponentInParent<T>()
		{
			// Walks every ancestor, active or not, while Unity's GetComponentInParent without
			// includeInactive passes over inactive objects.
			for (Transform t = transform; t != null; t = t.parent)
			{
				T found = t.gameObject.GetComponent<T>();
				if (found != null)
				{
					return found;
				}
			}
			return default;
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Plain field here, so switching it runs no OnEnable or OnDisable, as Unity's enabled
		/// property does.
		/// </summary>
		[NonSerialized]
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized]
		internal bool awoken;
		[NonSerialized]
		internal bool started;

		public Coroutine StartCoroutine(System.Collections.IEnumerator routine) => EngineLoop.StartCoroutine(this, routine);
	}

	public class Transform : Component
	{
		[SerializeField]
		private Vector3 m_LocalPosition;
		[SerializeField]
		private Vector3 m_LocalScale = Vector3.one;
		[SerializeField]
		private Quaternion m_Rotation;
		[NonSerialized]
		private Transform parentTransform;
		[NonSerialized]
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition
		{
			get => m_LocalPosition;
			set => m_LocalPosition = value;
		}

		public Vector3 localScale
		{
			get => m_LocalScale;
			set => m_LocalScale = value;
		}

		public Quaternion rotation
		{
			get => m_Rotation;
			set => m_Rotation = value;
		}

		public Vector3 eulerAngles
		{
			get => m_Rotation.eulerAngles;
			set => m_Rotation = Quaternion.Euler(value.x, value.y, value.z);
		}

		/// <summary>
		/// Internal here and public in Unity; it multiplies the scales up the chain and ignores
		/// rotation, which Unity's lossyScale does not.
		/// </summary>
		internal Vector3 lossyScale => parentTransform == null ? m_LocalScale : Scale(parentTransform.lossyScale, m_LocalScale);

		/// <summary>
		/// World position: the parent's position plus the local position scaled by the parent's
		/// world scale. Rotation turns nothing.
		/// </summary>
		public Vector3 position
		{
			get => parentTransform == null ? m_LocalPosition : parentTransform.position + Scale(parentTransform.lossyScale, m_LocalPosition);
			set => m_LocalPosition = parentTransform == null ? value : Unscale(value - parentTransform.position, parentTransform.lossyScale, m_LocalPosition);
		}

		public Transform parent
		{
			get => parentTransform;
			set => SetParent(value);
		}

		internal Transform Root => parentTransform == null ? this : parentTransform.Root;

		public int childCount => children.Count;

		public Transform GetChild(int index) => children[index];

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.gameObject.name == part);
				if (t == null)
				{
					return null;
				}
			}
			return t;
		}

		public void SetParent(Transform newParent) => SetParent(newParent, true);

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 world = position;
			Vector3 worldScale = lossyScale;
			if (parentTransform != null)
			{
				parentTransform.children.Remove(this);
			}
			else
			{
				EngineLoop.roots.Remove(gameObject);
			}
			parentTransform = newParent;
			if (newParent != null)
			{
				newParent.children.Add(this);
			}
			else if (!gameObject.isAsset)
			{
				EngineLoop.roots.Add(gameObject);
			}
			if (worldPositionStays)
			{
				position = world;
				m_LocalScale = newParent == null ? worldScale : Unscale(worldScale, newParent.lossyScale, m_LocalScale);
			}
			if (gameObject.IsLive && gameObject.activeInHierarchy)
			{
				EngineLoop.AwakeTree(gameObject);
			}
		}

		/// <summary>
		/// Parents without the world-position fix-up or Awake, while a clone or view is built.
		/// </summary>
		internal void AttachTo(Transform newParent)
		{
			parentTransform = newParent;
			newParent.children.Add(this);
		}

		internal static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

		private static Vector3 Unscale(Vector3 v, Vector3 s, Vector3 fallback)
		{
			return new Vector3(s.x == 0 ? fallback.x : v.x / s.x, s.y == 0 ? fallback.y : v.y / s.y, s.z == 0 ? fallback.z : v.z / s.z);
		}
	}

	/// <summary>
	/// Every object's transform. Anchors are left out: the anchored position is the local
	/// position, and the rect lies around the pivot.
	/// </summary>
	public sealed class RectTransform : Transform
	{
		[SerializeField]
		private Vector2 m_SizeDelta = new Vector2(100, 100);
		[SerializeField]
		private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		public Vector2 anchoredPosition
		{
			get => localPosition;
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}

		public Vector2 sizeDelta
		{
			get => m_SizeDelta;
			set => m_SizeDelta = value;
		}

		public Vector2 pivot
		{
			get => m_Pivot;
			set => m_Pivot = value;
		}

		public Rect rect => new Rect(-m_Pivot.x * m_SizeDelta.x, -m_Pivot.y * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y);
	}

	public sealed class Coroutine
	{
		internal bool finished;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// Stores nothing, so AddComponent adds no required components here, while Unity adds them.
		/// </summary>
		public RequireComponent(Type type)
		{
		}
	}
}
