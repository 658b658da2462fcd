// Stand-in for Unity 4's rendering state (UnityEngine: Renderer, Material, Shader, Texture,
// Texture2D, Mesh, MeshFilter, ParticleSystem, GUIText, GUI, Gizmos): written for this project so
// the game's scripts build and run without Unity. Nothing is drawn; the state is kept.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>
	/// Gives the engine's own components their Awake (playOnAwake): the first time their object is
	/// active in the scene, checked before each frame's Update and whenever the component is used.
	/// </summary>
	internal static class EngineAwake
	{
		static readonly List<KeyValuePair<Component, Func<bool>>> pending = new List<KeyValuePair<Component, Func<bool>>>();

		static EngineAwake()
		{
			Engine.beforeUpdate.Add(WakePending);
			Engine.onReset.Add(pending.Clear);
		}

		/// <summary>Registers a new component; wake runs the component's Awake if it is ready and
		/// says whether it has been woken.</summary>
		internal static void Add(Component c, Func<bool> wake) { pending.Add(new KeyValuePair<Component, Func<bool>>(c, wake)); }

		/// <summary>Whether the component's object is live and active in the scene (not a prefab,
		/// not in the middle of a scene build).</summary>
		internal static bool Ready(Component c)
		{
			GameObject go = c.gameObjectRef;
			return !Engine.building && go != null && !c.destroyed && !go.destroyed && go.activeInHierarchy && !Engine.IsAsset(go);
		}

		static void WakePending()
		{
			pending.RemoveAll(p => p.Key.destroyed || p.Key.gameObjectRef == null || p.Key.gameObjectRef.destroyed
				|| Engine.IsAsset(p.Key.gameObjectRef) || p.Value());
		}
	}

	#region Materials and shaders
	/// <summary>A shader, known by name only.</summary>
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		Shader() { }

		/// <summary>The shader of that name; every name is known here, and the same name gives the same shader.</summary>
		public static Shader Find(string name)
		{
			if (name == null) return null;
			if (!found.TryGetValue(name, out Shader s)) found[name] = s = new Shader { name = name };
			return s;
		}
	}

	/// <summary>
	/// A material: a shader and its named properties (colours and
	/// textures). The property tables are immutable values, so a copy (or Instantiate) never shares
	/// changes with its source.
	/// </summary>
	public class Material : Object
	{
		ImmutableDictionary<string, Color> colors = ImmutableDictionary<string, Color>.Empty;
		ImmutableDictionary<string, Texture> textures = ImmutableDictionary<string, Texture>.Empty;
		/// <summary>The renderer this material is the per-renderer instance of, if any.</summary>
		[NoClone] internal Renderer owner;

		Material() { }
		public Material(Shader shader) { this.shader = shader; }
		/// <summary>A copy of the source's shader, name and properties.</summary>
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			colors = source.colors;
			textures = source.textures;
		}

		public Shader shader { get; set; }

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		/// <summary>The named colour; clear black (0,0,0,0) for one never set, as Unity gives for an unknown property.</summary>
		public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out Color c) ? c : new Color(0f, 0f, 0f, 0f); }
		public void SetColor(string propertyName, Color color) { colors = colors.SetItem(propertyName, color); }
		public Texture GetTexture(string propertyName) { return textures.TryGetValue(propertyName, out Texture t) ? t : null; }
		public void SetTexture(string propertyName, Texture texture) { textures = textures.SetItem(propertyName, texture); }
	}

	/// <summary>
	/// Draws an object with a material. <c>material</c> is the renderer's own copy of the shared
	/// material, made on first access and kept; assigning <c>material</c> or <c>sharedMaterial</c>
	/// sets the material in use (the next <c>material</c> read copies it unless it already is this
	/// renderer's copy), as in Unity.
	/// </summary>
	public class Renderer : Component
	{
		Material current;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial { get { return current; } set { current = value; } }

		public Material material
		{
			get
			{
				if (current == null || current.owner == this) return current;
				current = new Material(current) { name = current.name + " (Instance)", owner = this };
				return current;
			}
			set { current = value; }
		}
	}

	/// <summary>The renderer of a mesh.</summary>
	public class MeshRenderer : Renderer { }
	#endregion

	#region Meshes
	/// <summary>A mesh; only its texture coordinates are kept. The arrays are copied in and out, as in Unity.</summary>
	public class Mesh : Object
	{
		Vector2[] uvs = new Vector2[0];
		/// <summary>The filter this mesh is the per-filter instance of, if any.</summary>
		[NoClone] internal MeshFilter owner;

		public Vector2[] uv
		{
			get { return (Vector2[])uvs.Clone(); }
			set { uvs = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}
	}

	/// <summary>Holds a mesh. <c>mesh</c> is the filter's own copy of the shared mesh, made on first access.</summary>
	public class MeshFilter : Component
	{
		Mesh current;

		public Mesh sharedMesh { get { return current; } set { current = value; } }

		public Mesh mesh
		{
			get
			{
				if (current != null && current.owner == this) return current;
				Mesh m = new Mesh { owner = this };
				if (current != null)
				{
					m.name = current.name + " Instance";
					m.uv = current.uv;
				}
				return current = m;
			}
			set { current = value; }
		}
	}
	#endregion

	#region Textures
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }

	/// <summary>Base of images.</summary>
	public class Texture : Object
	{
		protected int w, h;

		protected Texture() { }

		public virtual int width { get { return w; } }
		public virtual int height { get { return h; } }
	}

	/// <summary>
	/// An image held as pixels, row 0 at the bottom as in Unity. <c>ReadPixels</c> reads the
	/// screen, which is blank here (opaque black); <c>EncodeToPNG</c> writes a real PNG.
	/// </summary>
	public class Texture2D : Texture
	{
		Color[] pixels;
		TextureFormat textureFormat;

		Texture2D() { pixels = new Color[0]; }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			if (width < 0 || height < 0) throw new ArgumentException("Texture2D dimensions must not be negative");
			w = width;
			h = height;
			textureFormat = format;
			pixels = new Color[width * height];
			Color blank = HasAlpha ? new Color(0f, 0f, 0f, 0f) : new Color(0f, 0f, 0f, 1f);
			for (int i = 0; i < pixels.Length; i++) pixels[i] = blank;
		}

		bool HasAlpha { get { return textureFormat != TextureFormat.RGB24 && textureFormat != TextureFormat.RGB565; } }

		/// <summary>Copies the source rectangle of the screen (x, y from its bottom left) into the
		/// texture at destX, destY. The screen shows nothing: every pixel read is opaque black.
		/// Parts outside the screen or the texture are left out, with an error as Unity logs.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			int sx = Mathf.RoundToInt(source.x), sy = Mathf.RoundToInt(source.y);
			int sw = Mathf.RoundToInt(source.width), sh = Mathf.RoundToInt(source.height);
			if (sx < 0 || sy < 0 || sx + sw > Screen.width || sy + sh > Screen.height || destX < 0 || destY < 0 || destX + sw > w || destY + sh > h)
				Debug.LogError("Trying to read pixel out of bounds");
			for (int y = 0; y < sh; y++)
				for (int x = 0; x < sw; x++)
				{
					int tx = destX + x, ty = destY + y, px = sx + x, py = sy + y;
					if (tx < 0 || ty < 0 || tx >= w || ty >= h || px < 0 || py < 0 || px >= Screen.width || py >= Screen.height) continue;
					pixels[ty * w + tx] = new Color(0f, 0f, 0f, 1f);
				}
		}

		/// <summary>Uploads the pixels to the graphics card in Unity; here the pixels are the only copy, so nothing is left to do.</summary>
		public void Apply() { }

		/// <summary>The pixels as a PNG file: 8-bit RGBA, rows from the top, zlib-compressed.</summary>
		public byte[] EncodeToPNG()
		{
			var raw = new byte[h * (1 + 4 * w)];
			int i = 0;
			for (int y = h - 1; y >= 0; y--)
			{
				raw[i++] = 0;
				for (int x = 0; x < w; x++)
				{
					Color c = pixels[y * w + x];
					raw[i++] = ToByte(c.r);
					raw[i++] = ToByte(c.g);
					raw[i++] = ToByte(c.b);
					raw[i++] = HasAlpha ? ToByte(c.a) : (byte)255;
				}
			}
			var packed = new MemoryStream();
			using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);

			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var header = new byte[13];
			BigEndian(header, 0, (uint)w);
			BigEndian(header, 4, (uint)h);
			header[8] = 8;  // bit depth
			header[9] = 6;  // colour type RGBA; compression, filter and interlace stay 0
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", packed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte ToByte(float v) { return (byte)Mathf.RoundToInt(Mathf.Clamp01(v) * 255f); }

		static void BigEndian(byte[] b, int at, uint v)
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			var b = new byte[12 + data.Length];
			BigEndian(b, 0, (uint)data.Length);
			for (int k = 0; k < 4; k++) b[4 + k] = (byte)type[k];
			Buffer.BlockCopy(data, 0, b, 8, data.Length);
			BigEndian(b, 8 + data.Length, Crc32(b, 4, 4 + data.Length));
			s.Write(b, 0, b.Length);
		}

		static uint[] crcTable;

		/// <summary>The CRC-32 PNG puts after each chunk's type and data.</summary>
		static uint Crc32(byte[] b, int start, int count)
		{
			if (crcTable == null)
			{
				var t = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					t[n] = c;
				}
				crcTable = t;
			}
			uint crc = 0xFFFFFFFFu;
			for (int k = start; k < start + count; k++) crc = crcTable[(crc ^ b[k]) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFFu;
		}
	}

	/// <summary>A texture a camera can render into (nothing renders here).</summary>
	public class RenderTexture : Texture
	{
		RenderTexture() { }
	}
	#endregion

	#region Particles
	/// <summary>
	/// A particle system's settings and state. It plays from the moment its object is first
	/// active when playOnAwake is set. Particles are not simulated one by one:
	/// <c>particleCount</c> follows the emission rate and lifetime (emitting at rate R for lifetime
	/// L tends to R·L particles alive), so Stop leaves the living ones to die out and Clear removes them.
	/// </summary>
	public class ParticleSystem : Component
	{
		[NoClone] bool awoken, playing;
		[NoClone] float playStart, lastTime, alive;

		public ParticleSystem() { EngineAwake.Add(this, Wake); }

		public float emissionRate { get { return rate; } set { Advance(); rate = value; } }
		float rate = 10f;
		public bool enableEmission { get { return emission; } set { Advance(); emission = value; } }
		bool emission = true;
		float lifetime = 5f;
		public float startSize { get; set; } = 1f;
		public float startSpeed { get; set; } = 5f;
		public float gravityModifier { get; set; }
		/// <summary>Seconds one cycle lasts; a system that does not loop emits for this long after Play.</summary>
		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;

		/// <summary>Playing from Play until Stop (or, without loop, until the last particle of the
		/// cycle has died), while the object is active.</summary>
		public bool isPlaying
		{
			get
			{
				Wake();
				if (!playing || gameObjectRef == null || !gameObjectRef.activeInHierarchy) return false;
				return loop || Time.time < playStart + duration + lifetime;
			}
		}

		public void Play()
		{
			Wake();
			if (playing && isPlaying) return;
			Advance();
			playing = true;
			playStart = Time.time;
		}

		public void Stop()
		{
			Wake();
			Advance();
			playing = false;
		}

		public void Clear()
		{
			Advance();
			alive = 0f;
		}

		bool Wake()
		{
			if (awoken || !EngineAwake.Ready(this)) return awoken;
			awoken = true;
			lastTime = Time.time;
			if (playOnAwake) Play();
			return true;
		}

		/// <summary>Brings the particle count up to now: emitting at rate R, particles of lifetime
		/// L die at N/L a second, so N tends to R·L; without emission N dies away.</summary>
		void Advance()
		{
			float now = Time.time, dt = now - lastTime;
			lastTime = now;
			if (dt <= 0f || !awoken) return;
			float emitting = 0f;
			if (playing && emission && gameObjectRef.activeInHierarchy)
			{
				float end = loop ? now : Mathf.Min(now, playStart + duration);
				emitting = Mathf.Clamp(end - (now - dt), 0f, dt);
			}
			float life = Mathf.Max(lifetime, 1e-3f);
			float steady = rate * life;
			alive = steady + (alive - steady) * Mathf.Exp(-emitting / life);
			alive *= Mathf.Exp(-(dt - emitting) / life);
		}
	}
	#endregion

	#region GUI
	/// <summary>A line of text drawn on the screen.</summary>
	public class GUIText : Behaviour
	{
		public string text { get; set; } = "";
	}

	/// <summary>Immediate-mode drawing from OnGUI. Nothing is drawn; the tint stays set for later calls.</summary>
	public static class GUI
	{
		public static Color color { get; set; } = Color.white;

		static GUI() { Engine.onReset.Add(() => color = Color.white); }

		public static void DrawTexture(Rect position, Texture image) { }
	}

	/// <summary>Editor drawing aids, drawn when the host draws the scene view's gizmos
	/// (Host.DrawGizmos); the colour is kept and what is drawn is recorded, nothing is shown.</summary>
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		/// <summary>The wire spheres of the last gizmo pass: centre and radius.</summary>
		public static readonly List<KeyValuePair<Vector3, float>> wireSpheres = new List<KeyValuePair<Vector3, float>>();

		static Gizmos() { Engine.onReset.Add(() => { color = Color.white; wireSpheres.Clear(); }); }

		public static void DrawWireSphere(Vector3 center, float radius) { wireSpheres.Add(new KeyValuePair<Vector3, float>(center, radius)); }
	}
	#endregion
}
