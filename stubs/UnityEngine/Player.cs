// Stand-in for Unity's player (the host's part): loads the first scene, "Home", then reads
// commands, one a line, from standard input. `screen` is the renderer's stand-in: it prints the
// active objects as a tree, with each Text's text and the Buttons. Tests drive it in process.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Player
	{
		internal static bool quitRequested;
		internal static string currentScene;

		public static int Main(string[] args)
		{
			Boot();
			string line;
			while (!quitRequested && (line = Console.ReadLine()) != null)
			{
				Execute(line);
			}
			return 0;
		}

		public static void Boot()
		{
			SceneManagement.SceneManager.LoadScene("Home");
			EngineLoop.Frame();
		}

		/// <summary>
		/// Runs one command, then one frame. False once the program has ended.
		/// </summary>
		public static bool Execute(string line)
		{
			string[] parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
			{
				return !quitRequested;
			}
			try
			{
				Run(parts);
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
			{
				Console.WriteLine("bad command: " + line);
			}
			if (!quitRequested)
			{
				EngineLoop.Frame();
			}
			if (quitRequested)
			{
				// Like Unity, PlayerPrefs are written to disk when the application quits.
				PlayerPrefs.Save();
			}
			return !quitRequested;
		}

		private static void Run(string[] parts)
		{
			switch (parts[0])
			{
				case "screen":
					Console.Write(ScreenText());
					break;
				case "click":
					Click(parts[1]);
					break;
				case "call":
					Call(parts[1], parts.Length > 2 ? string.Join(" ", parts.Skip(2)) : null);
					break;
				case "tap":
					Tap(parts[1], float.Parse(parts[2], CultureInfo.InvariantCulture), float.Parse(parts[3], CultureInfo.InvariantCulture));
					break;
				case "touch":
					HoldFingers(parts);
					break;
				case "open":
					Android.Host.Send("AppStartBridge", "HandleOpenURL", parts[1]);
					break;
				case "referrer":
					Android.Host.Send("AppStartBridge", "OnReferKeywordReceived", parts[1]);
					break;
				case "type":
					TypeText(parts[1], string.Join(" ", parts.Skip(2)));
					break;
				case "back":
					EngineLoop.escapeDown = true;
					break;
				case "wait":
					int frames = (int)Math.Round(float.Parse(parts[1], CultureInfo.InvariantCulture) / EngineLoop.FrameTime);
					for (int i = 0; i < frames && !quitRequested; i++)
					{
						EngineLoop.Frame();
					}
					break;
				case "quit":
					quitRequested = true;
					break;
				default:
					Console.WriteLine("unknown command: " + parts[0] + " (screen, click, call, tap, touch, open, referrer, type, back, wait, quit)");
					break;
			}
		}

		private static string ScreenText()
		{
			var text = new StringBuilder();
			text.AppendLine("[scene " + currentScene + "]");
			foreach (GameObject root in EngineLoop.roots.ToArray())
			{
				Print(root, 0, text);
			}
			return text.ToString();
		}

		private static void Print(GameObject go, int depth, StringBuilder text)
		{
			if (!go.activeSelf || go.destroyed)
			{
				return;
			}
			text.Append(' ', depth * 2).Append(go.name);
			foreach (Component c in go.components)
			{
				switch (c)
				{
					case Text label:
						text.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
						break;
					case Button button:
						text.Append(button.interactable ? " [button]" : " [button, not interactable]");
						break;
					case InputField input:
						text.Append(" [input \"").Append(input.text).Append("\"]");
						break;
					case AudioSource source when source.isPlaying:
						text.Append(" [playing]");
						break;
				}
			}
			var rect = (RectTransform)go.transform;
			if (rect.localScale.x != 1f)
			{
				text.Append(string.Format(CultureInfo.InvariantCulture, " [scale {0:0.##}", rect.localScale.x));
				if (rect.anchoredPosition != Vector2.zero)
				{
					text.Append(string.Format(CultureInfo.InvariantCulture, " at ({0:0.#}, {1:0.#})", rect.anchoredPosition.x + 0f, rect.anchoredPosition.y + 0f));
				}
				text.Append(']');
			}
			text.AppendLine();
			foreach (Transform child in go.transform.children)
			{
				Print(child.gameObject, depth + 1, text);
			}
		}

		/// <summary>
		/// The newest active object of that name (or path) that has the wanted component.
		/// </summary>
		private static T Find<T>(string name) where T : class
		{
			return EngineLoop.LiveObjects(true).Where(go => go.Matches(name)).Select(go => go.GetComponent<T>()).LastOrDefault(c => c != null);
		}

		private static void Click(string name)
		{
			Button button = Find<Button>(name);
			if (button == null)
			{
				Console.WriteLine("no button " + name);
			}
			else if (!button.interactable || !button.enabled)
			{
				Console.WriteLine(name + " is not interactable");
			}
			else
			{
				EngineLoop.Guard(button.onClick.Invoke);
			}
		}

		/// <summary>
		/// What a person types into the named input field replaces its text.
		/// </summary>
		private static void TypeText(string name, string text)
		{
			InputField input = Find<InputField>(name);
			if (input == null)
			{
				Console.WriteLine("no input field " + name);
			}
			else
			{
				input.text = text;
			}
		}

		/// <summary>
		/// A public method, as Unity's editor wires to a button, on the last active, enabled
		/// component of the type, or on the N-th in screen order for TYPE#N.
		/// </summary>
		private static void Call(string target, string argument)
		{
			int dot = target.LastIndexOf('.');
			string[] typeAndIndex = target.Substring(0, dot).Split('#');
			string typeName = typeAndIndex[0];
			string methodName = target.Substring(dot + 1);
			MonoBehaviour[] components = EngineLoop.LiveObjects(true).SelectMany(go => go.components.OfType<MonoBehaviour>())
				.Where(c => c.enabled && IsA(c.GetType(), typeName)).ToArray();
			int index = typeAndIndex.Length > 1 ? int.Parse(typeAndIndex[1], CultureInfo.InvariantCulture) - 1 : components.Length - 1;
			if (index < 0 || index >= components.Length)
			{
				Console.WriteLine("no active " + target.Substring(0, dot));
				return;
			}
			MonoBehaviour component = components[index];
			MethodInfo method = EngineLoop.FindMethod(component.GetType(), methodName, argument == null ? 0 : 1);
			if (method == null)
			{
				Console.WriteLine("no method " + target);
				return;
			}
			if (!method.IsPublic)
			{
				Console.WriteLine(target + " is not public");
				return;
			}
			object[] args = argument == null ? null : new[] { Parse(argument, method.GetParameters()[0].ParameterType) };
			object result = EngineLoop.Invoke(component, method, args);
			if (method.ReturnType != typeof(void))
			{
				Console.WriteLine(result);
			}
		}

		private static bool IsA(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				if (t.Name == name || (t.IsGenericType && t.Name.StartsWith(name + "`")))
				{
					return true;
				}
			}
			return false;
		}

		private static object Parse(string argument, Type type)
		{
			if (type.IsEnum)
			{
				return Enum.Parse(type, argument);
			}
			return type == typeof(string) ? argument : Convert.ChangeType(argument, type, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// A click at a local point of the object (from the centre of its rect). Like Unity's
		/// GraphicRaycaster, the topmost graphic under that point, the last in screen order, takes
		/// it and gives it to the nearest pointer-click handler at or above it.
		/// </summary>
		private static void Tap(string name, float x, float y)
		{
			RectTransform target = Find<RectTransform>(name);
			if (target == null)
			{
				Console.WriteLine("no object " + name);
				return;
			}
			Vector2 screenPoint = ScreenPoint(target, x, y);
			GameObject hit = EngineLoop.LiveObjects(true).LastOrDefault(o => o.components.Any(c => c is Graphic g && g.enabled) && Covers(o.transform, screenPoint));
			IPointerClickHandler handler = null;
			for (Transform t = hit?.transform; t != null && handler == null; t = t.parent)
			{
				handler = t.gameObject.GetComponent<IPointerClickHandler>();
			}
			if (handler == null)
			{
				Transform top = hit?.transform;
				while (top?.parent != null)
				{
					top = top.parent;
				}
				Console.WriteLine((hit == null ? "nothing" : top.name + "/" + hit.name) + " took the tap");
				return;
			}
			var data = new PointerEventData { position = screenPoint, pressPosition = screenPoint };
			EngineLoop.Guard(() => handler.OnPointerClick(data));
		}

		/// <summary>
		/// Fingers held from this frame on at local points (from the centre of its rect) of the
		/// named object; `touch` alone lifts them.
		/// </summary>
		private static void HoldFingers(string[] parts)
		{
			RectTransform target = parts.Length > 1 ? Find<RectTransform>(parts[1]) : null;
			if (parts.Length > 1 && target == null)
			{
				Console.WriteLine("no object " + parts[1]);
				return;
			}
			var fingers = new System.Collections.Generic.List<Vector2>();
			for (int i = 2; i + 1 < parts.Length; i += 2)
			{
				fingers.Add(ScreenPoint(target, float.Parse(parts[i], CultureInfo.InvariantCulture), float.Parse(parts[i + 1], CultureInfo.InvariantCulture)));
			}
			Input.fingers = fingers.ToArray();
		}

		/// <summary>
		/// The screen point (origin bottom left) of a local point measured from the centre of the
		/// object's rect, through its transforms (world origin at the screen centre).
		/// </summary>
		private static Vector2 ScreenPoint(RectTransform rect, float x, float y)
		{
			var fromPivot = new Vector3(x + (0.5f - rect.pivot.x) * rect.sizeDelta.x, y + (0.5f - rect.pivot.y) * rect.sizeDelta.y, 0);
			Vector3 world = rect.position + Transform.Scale(rect.lossyScale, fromPivot);
			return new Vector2(world.x + Screen.width / 2f, world.y + Screen.height / 2f);
		}

		private static bool Covers(Transform transform, Vector2 screenPoint)
		{
			var rect = (RectTransform)transform;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, screenPoint, null, out Vector2 local);
			Rect area = rect.rect;
			return local.x >= area.x && local.x <= area.x + area.width && local.y >= area.y && local.y <= area.y + area.height;
		}
	}

	public static class RectTransformUtility
	{
		/// <summary>
		/// The exact inverse of the player's tap: the screen point less the screen centre, less
		/// the rect's world position, over its world scale.
		/// </summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Vector3 position = rect.position;
			Vector3 scale = rect.lossyScale;
			localPoint = new Vector2((screenPoint.x - Screen.width / 2f - position.x) / scale.x, (screenPoint.y - Screen.height / 2f - position.y) / scale.y);
			return true;
		}
	}
}
