// Stand-in for Unity's engine (UnityEngine): assets. Resources.Load reads Assets/Resources in the
// output folder; a prefab is a view file (<path>.prefab, JSON) since Unity's own assets are not
// written here. Media types hold their sizes and pixels; nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		private static Dictionary<string, List<string>> index;

		internal static string AssetsFolder => Path.Combine(AppContext.BaseDirectory, "Assets");

		/// <summary>
		/// Files under a folder of Assets, by lower-case path without extension.
		/// </summary>
		internal static List<string> Find(string path)
		{
			if (index == null)
			{
				index = new Dictionary<string, List<string>>();
				string root = AssetsFolder;
				if (Directory.Exists(root))
				{
					foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
					{
						string relative = Path.GetRelativePath(root, file).Replace('\\', '/');
						string key = relative.Substring(0, relative.Length - Path.GetExtension(relative).Length).ToLowerInvariant();
						if (!index.TryGetValue(key, out List<string> files))
						{
							index[key] = files = new List<string>();
						}
						files.Add(file);
					}
				}
			}
			return index.TryGetValue(path.Replace('\\', '/').ToLowerInvariant(), out List<string> found) ? found : new List<string>();
		}

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		public static Object Load(string path) => Load(path, typeof(Object));

		internal static Object Load(string path, Type type)
		{
			List<string> files = Find("Resources/" + path);
			string view = files.FirstOrDefault(f => f.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase));
			string image = files.FirstOrDefault(f => f.EndsWith(".png", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase));
			string data = files.FirstOrDefault(f => f != view);
			if (view != null && (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
			{
				GameObject prefab = Views.Load(view);
				return type == typeof(Object) || type == typeof(GameObject) ? prefab : prefab.components.FirstOrDefault(type.IsInstanceOfType);
			}
			if (image != null && (type == typeof(Texture2D) || type == typeof(Sprite)))
			{
				var texture = new Texture2D(2, 2);
				texture.LoadImage(File.ReadAllBytes(image));
				return type == typeof(Texture2D) ? texture : Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f);
			}
			if (data != null && (type == typeof(Object) || type == typeof(TextAsset)))
			{
				return new TextAsset(File.ReadAllBytes(data)) { name = Path.GetFileNameWithoutExtension(data) };
			}
			return null;
		}
	}

	public class TextAsset : Object
	{
		internal TextAsset(byte[] bytes)
		{
			this.bytes = bytes;
		}

		public byte[] bytes { get; }
		public string text => System.Text.Encoding.UTF8.GetString(bytes);
	}

	public class AudioClip : Object
	{
	}

	public enum TextureFormat
	{
		ARGB32,
		RGBA32,
		RGB24
	}

	public enum TextureWrapMode
	{
		Clamp
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		internal Color32[] pixels;

		public Texture2D(int width, int height)
		{
			Resize(width, height);
		}

		/// <summary>
		/// The format and mipChain arguments are ignored in this stub, which keeps only Color32
		/// pixels; Unity stores the texture in the given format and builds mipmaps when mipChain is
		/// true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
		{
		}

		internal void Resize(int w, int h)
		{
			width = w;
			height = h;
			pixels = new Color32[w * h];
		}

		public Color32[] GetPixels32() => (Color32[])pixels.Clone();

		public void SetPixels32(Color32[] colors) => pixels = (Color32[])colors.Clone();

		/// <summary>
		/// Nothing is rendered, so the screen reads as blank (clear) pixels.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height && y + destY < height; y++)
			{
				for (int x = 0; x < (int)source.width && x + destX < width; x++)
				{
					pixels[(y + destY) * width + x + destX] = new Color32(0, 0, 0, 0);
				}
			}
		}

		/// <summary>
		/// Empty in this stub, as pixels live only in the array; Unity's Apply uploads the changed
		/// pixels to the GPU.
		/// </summary>
		public void Apply()
		{
		}
	}

	public static class ImageConversion
	{
		/// <summary>
		/// Takes the size from a PNG or JPEG header; the pixels stay blank, as nothing is drawn.
		/// </summary>
		public static bool LoadImage(this Texture2D tex, byte[] data)
		{
			if (data == null || data.Length < 24)
			{
				return false;
			}
			if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				tex.Resize(BigEndian(data, 16), BigEndian(data, 20));
				return true;
			}
			if (data[0] == 0xFF && data[1] == 0xD8)
			{
				for (int i = 2; i + 9 < data.Length;)
				{
					int marker = data[i + 1];
					int length = (data[i + 2] << 8) | data[i + 3];
					if (marker >= 0xC0 && marker <= 0xC2)
					{
						tex.Resize((data[i + 7] << 8) | data[i + 8], (data[i + 5] << 8) | data[i + 6]);
						return true;
					}
					i += 2 + length;
				}
			}
			return false;
		}

		private static int BigEndian(byte[] d, int i) => (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3];

		/// <summary>
		/// A real PNG (8-bit RGBA) of the texture's pixels, top row first.
		/// </summary>
		public static byte[] EncodeToPNG(this Texture2D tex)
		{
			var raw = new MemoryStream();
			for (int y = tex.height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < tex.width; x++)
				{
					Color32 c = tex.pixels[y * tex.width + x];
					raw.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4);
				}
			}
			var compressed = new MemoryStream();
			using (var z = new ZLibStream(compressed, CompressionLevel.Optimal, true))
			{
				raw.Position = 0;
				raw.CopyTo(z);
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
			var header = new byte[13];
			WriteBigEndian(header, 0, tex.width);
			WriteBigEndian(header, 4, tex.height);
			header[8] = 8;
			header[9] = 6;
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", compressed.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void WriteBigEndian(byte[] d, int i, int v)
		{
			d[i] = (byte)(v >> 24);
			d[i + 1] = (byte)(v >> 16);
			d[i + 2] = (byte)(v >> 8);
			d[i + 3] = (byte)v;
		}

		private static void WriteChunk(Stream s, string type, byte[] data)
		{
			var head = new byte[8];
			WriteBigEndian(head, 0, data.Length);
			byte[] typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
			Array.Copy(typeBytes, 0, head, 4, 4);
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			var crc = new byte[4];
			WriteBigEndian(crc, 0, (int)Crc(typeBytes.Concat(data)));
			s.Write(crc, 0, 4);
		}

		private static uint Crc(IEnumerable<byte> bytes)
		{
			uint c = 0xFFFFFFFF;
			foreach (byte b in bytes)
			{
				c ^= b;
				for (int k = 0; k < 8; k++)
				{
					c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
				}
			}
			return c ^ 0xFFFFFFFF;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		/// <summary>
		/// The pivot argument is dropped in this stub, unlike Unity, whose Sprite keeps it and
		/// exposes it as pivot.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		/// <summary>
		/// Any Camera found counts here; Unity's Camera.main returns the first enabled camera
		/// tagged MainCamera, or null if none has that tag.
		/// </summary>
		public static Camera main => Object.FindObjectOfType<Camera>();
	}

	public class Canvas : Behaviour
	{
		[NonSerialized]
		public Camera worldCamera;
		public string sortingLayerName = "Default";
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		[NonSerialized]
		private bool playing;

		/// <summary>
		/// isPlaying stays true after Play until Stop in this stub; in Unity it turns false once
		/// the clip has played to its end.
		/// </summary>
		public bool isPlaying => playing;

		public void Play() => playing = true;

		public void Stop() => playing = false;

		/// <summary>
		/// Empty in this stub; Unity's PlayOneShot plays the clip once without replacing clip.
		/// </summary>
		public void PlayOneShot(AudioClip clip)
		{
		}
	}

	public class Animator : Behaviour
	{
	}

	public class ParticleSystem : Component
	{
		/// <summary>
		/// Play and Stop are empty in this stub; Unity's start and stop the system's particle
		/// emission.
		/// </summary>
		public void Play()
		{
		}

		public void Stop()
		{
		}
	}

	public enum TextAnchor
	{
		UpperCenter
	}
}
