// Stand-in for the Unity engine (UnityEngine): renderers, camera, textures, sound and particles.
// Plain: nothing is drawn or heard; they keep their values, and what plays is kept so the host can show it.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public class Material : Object
	{
		public int renderQueue = 3000;
		public Texture mainTexture;
	}

	public class Texture : Object
	{
		public int width, height;
		public FilterMode filterMode;
	}

	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture2D : Texture
	{
		private Color[] _pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
		/// <summary>
		/// Format and mipmap are ignored, so every texture keeps one full colour per pixel, unlike
		/// Unity, where the format decides what is stored.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height;
			_pixels = new Color[Math.Max(0, width * height)];
		}
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) _pixels[y * width + x] = c; }
		/// <summary>
		/// Out-of-range reads give clear here, whereas Unity clamps or repeats the coordinates by
		/// the texture's wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y) { return x >= 0 && y >= 0 && x < width && y < height ? _pixels[y * width + x] : Color.clear; }
		// Nothing is rendered, so the screen reads as black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.black);
		}
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { ReadPixels(source, destX, destY); }
		/// <summary>
		/// Does nothing here; in Unity, Apply uploads the pixels set since the last call to the
		/// GPU.
		/// </summary>
		public void Apply() { }

		/// <summary>A real PNG of the pixels (RGBA, rows from the top).</summary>
		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color32 c = GetPixel(x, y);
					raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
				}
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			byte[] header = new byte[13];
			WriteInt(header, 0, width); WriteInt(header, 4, height);
			header[8] = 8; header[9] = 6;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void WriteInt(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

		private static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] len = new byte[4]; WriteInt(len, 0, data.Length);
			s.Write(len);
			byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			s.Write(body);
			uint crc = 0xffffffff;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
			}
			byte[] c = new byte[4]; WriteInt(c, 0, (int)(crc ^ 0xffffffff));
			s.Write(c);
		}
	}

	public class Mesh : Object
	{
		public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
	}

	public class MeshFilter : Component
	{
		public Mesh mesh = new Mesh();
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
		/// <summary>Size of the drawn art in local units (blank placeholder art is one unit square).</summary>
		public Vector3 size = Vector3.one;
		internal bool _visible;

		public bool isVisible { get { return _visible; } }
		public Bounds bounds
		{
			get
			{
				Collider2D c = GetComponent<Collider2D>();
				if (c != null && size == Vector3.one) return c.bounds;
				Vector3 s = Vector3.Scale(transform.lossyScale, size);
				return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		/// <summary>OnBecameVisible/OnBecameInvisible from the main camera's view box.</summary>
		internal static void UpdateVisibility()
		{
			Camera cam = Camera.main;
			if (cam == null) return;
			Bounds view = cam.ViewBounds;
			List<GameObject> objects = new List<GameObject>(Engine.Objects);
			foreach (GameObject go in objects)
			{
				if (go._destroyed || !go.activeInHierarchy) continue;
				for (int i = 0; i < go._components.Count; i++)
				{
					Renderer r = go._components[i] as Renderer;
					if (r == null) continue;
					bool now = r.enabled && view.Intersects(r.bounds);
					if (now == r._visible) continue;
					r._visible = now;
					go.SendMessage(now ? "OnBecameVisible" : "OnBecameInvisible", null, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float depth;

		public static Camera main
		{
			get
			{
				List<GameObject> objects = Engine.Objects;
				for (int i = 0; i < objects.Count; i++)
				{
					GameObject go = objects[i];
					if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		/// <summary>
		/// The setter ignores its value, so the ratio always follows the screen; in Unity, setting
		/// aspect overrides it.
		/// </summary>
		public float aspect { get { return (float)Screen.width / Screen.height; } set { } }

		internal Bounds ViewBounds
		{
			get { return new Bounds(transform.position, new Vector3(orthographicSize * aspect * 2f, orthographicSize * 2f, 0)); }
		}

		/// <summary>
		/// Always maps as an orthographic camera facing along +z with no rotation, even when
		/// orthographic is false, where Unity would use a perspective projection.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 p = transform.position;
			return new Vector3(p.x + (v.x - 0.5f) * 2f * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2f * orthographicSize, p.z + v.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 p = transform.position;
			return new Vector3((w.x - p.x) / (2f * orthographicSize * aspect) + 0.5f, (w.y - p.y) / (2f * orthographicSize) + 0.5f, w.z - p.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z)); }
		public Vector3 WorldToScreenPoint(Vector3 w) { Vector3 v = WorldToViewportPoint(w); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
	}

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}

	public class AudioSource : Behaviour
	{
		/// <summary>Every clip started by any source, in order, for the host to show.</summary>
		public static readonly List<string> Played = new List<string>();

		public AudioClip clip;
		public bool loop;
		private float _startedAt = -1f;
		private bool _paused;

		public bool isPlaying
		{
			get { return _startedAt >= 0 && !_paused && clip != null && (loop || Time.time - _startedAt < clip.length); }
		}

		public void Play() { if (clip == null) return; _startedAt = Time.time; _paused = false; Played.Add(clip.name); }
		public void Stop() { _startedAt = -1f; _paused = false; }
		public void Pause() { _paused = true; }
	}

	public class ParticleSystem : Component
	{
		public float emissionRate = 10f;
		public Color startColor = Color.white;
		public float startLifetime = 1f;
		public float startSize = 1f;
		public float startSpeed = 1f;
		public float duration = 1f;
		public int particleCount;
		private float _startedAt = -1f;

		public bool isPlaying { get { return _startedAt >= 0 && Time.time - _startedAt < duration + startLifetime; } }
		public void Play() { _startedAt = Time.time; }
		public void Stop() { _startedAt = -1f; }
		/// <summary>
		/// Only adds to the count, which never falls here, unlike Unity, where the count drops as
		/// particles die.
		/// </summary>
		public void Emit(int count) { particleCount += count; }
	}

	public class Animation : Behaviour { }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(transform.lossyScale, Size)); } }
		internal virtual Vector3 Size { get { return Vector3.one; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;
		internal override Vector3 Size { get { return size; } }
	}
}
