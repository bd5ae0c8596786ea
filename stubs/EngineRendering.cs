// Stands in for the engine's rendering objects: Camera (viewport mapping), Renderer, MeshFilter, Mesh, Material, Shader, Texture/Texture2D, Sprite, Light, ParticleSystem.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
		public bool orthographic;
		public float orthographicSize = 5, fieldOfView = 60, nearClipPlane = 0.3f;

		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.cameras) if (c.isActiveAndEnabled && c.go.tag == "MainCamera") return c;
				return null;
			}
		}
		public float aspect => (float)Screen.width / Screen.height;

		float HalfHeight(float z) => orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Transform t = transform;
			Vector3 l = Quaternion.Inverse(t.rotation) * (p - t.position);
			float h = HalfHeight(l.z);
			if (h == 0) h = 1e-6f;
			return new Vector3(0.5f + l.x / (h * aspect) * 0.5f, 0.5f + l.y / h * 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z);
			var l = new Vector3((v.x - 0.5f) * 2 * h * aspect, (v.y - 0.5f) * 2 * h, v.z);
			return transform.position + transform.rotation * l;
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 v = WorldToViewportPoint(p); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
		public Ray ViewportPointToRay(Vector3 v)
		{
			if (orthographic) return new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), transform.forward);
			return new Ray(transform.position, ViewportToWorldPoint(new Vector3(v.x, v.y, 1)) - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] mats = new Material[1];
		bool instanced;

		public Material sharedMaterial { get => mats.Length > 0 ? mats[0] : null; set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
		// The first read of material gives this renderer its own copies, as the engine does.
		public Material material
		{
			get { Instance(); return sharedMaterial; }
			set { sharedMaterial = value; }
		}
		void Instance()
		{
			if (instanced) return;
			instanced = true;
			for (int i = 0; i < mats.Length; i++) if (mats[i] != null) mats[i] = new Material(mats[i]) { name = mats[i].name + " (Instance)" };
		}
		internal override void AfterClone() { instanced = false; }
		public bool isVisible
		{
			get
			{
				if (!enabled || !go.activeInHierarchy) return false;
				Camera cam = Camera.main;
				if (cam == null) return false;
				Vector3 v = cam.WorldToViewportPoint(bounds.center);
				// Unity sets isVisible from culling by any camera, the scene view included, while
				// this stub tests only the bounds centre against the main camera's viewport with a
				// 0.2 margin.
				return v.z > 0 && v.x > -0.2f && v.x < 1.2f && v.y > -0.2f && v.y < 1.2f;
			}
		}
		public virtual Bounds bounds
		{
			get
			{
				Mesh m = GetComponent<MeshFilter>()?.sharedMesh;
				Bounds b = m != null && m.vertices.Length > 0 ? m.bounds : new Bounds(Vector3.zero, Vector3.one);
				Vector3 c = transform.TransformPoint(b.center), s = transform.lossyScale;
				// Rotation is ignored here: only the centre is transformed and the size is scaled,
				// whereas Unity's renderer bounds enclose the rotated mesh box. Without a mesh,
				// this stub gives a unit box.
				return new Bounds(c, new Vector3(Math.Abs(b.size.x * s.x), Math.Abs(b.size.y * s.y), Math.Abs(b.size.z * s.z)));
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		bool own;
		// The first read of mesh gives this filter its own copy, named with " Instance", as the engine does.
		public Mesh mesh
		{
			get
			{
				if (!own && sharedMesh != null) { sharedMesh = (Mesh)sharedMesh.CloneAsset(); sharedMesh.name += " Instance"; own = true; }
				return sharedMesh;
			}
			set { sharedMesh = value; own = false; }
		}
		internal override void AfterClone() { own = false; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Mesh() { name = ""; }
		public Bounds bounds
		{
			get
			{
				if (vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
				var b = new Bounds(vertices[0], Vector3.zero);
				foreach (Vector3 v in vertices) b.Encapsulate(v);
				return b;
			}
		}
		internal override Object CloneAsset()
		{
			var m = (Mesh)ShallowCopy();
			m.vertices = (Vector3[])vertices.Clone(); m.uv = (Vector2[])uv.Clone();
			return m;
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> loaded = new Dictionary<string, Shader>();
		Shader(string name) { this.name = name; }
		public static Shader Find(string name)
		{
			// Unity returns null for a shader name it cannot find, while this stub creates and
			// keeps a shader for any name.
			if (!loaded.TryGetValue(name, out Shader s)) loaded[name] = s = new Shader(name);
			return s;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
		public Material(Material source)
		{
			name = source.name; shader = source.shader;
			colors = new Dictionary<string, Color>(source.colors); floats = new Dictionary<string, float>(source.floats);
			textures = new Dictionary<string, Texture>(source.textures);
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}
		internal override Object CloneAsset() => new Material(this);

		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
		public void SetColor(string n, Color c) => colors[n] = c;
		public Color GetColor(string n) => colors.TryGetValue(n, out Color c) ? c : Color.white;
		public void SetFloat(string n, float f) => floats[n] = f;
		public float GetFloat(string n) => floats.TryGetValue(n, out float f) ? f : 0;
		public void SetTexture(string n, Texture t) => textures[n] = t;
		public Texture GetTexture(string n) => textures.TryGetValue(n, out Texture t) ? t : null;
		public void SetTextureOffset(string n, Vector2 o) => offsets[n] = o;
		public Vector2 GetTextureOffset(string n) => offsets.TryGetValue(n, out Vector2 o) ? o : Vector2.zero;
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height)
		{
			this.width = width; this.height = height; name = "";
			pixels = new Color[width * height];
		}
		int Index(int x, int y) => Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1);
		public Color GetPixel(int x, int y) => pixels[Index(x, y)];
		public void SetPixel(int x, int y, Color c) => pixels[Index(x, y)] = c;
		public Color GetPixelBilinear(float u, float v)
		{
			float x = u * width - 0.5f, y = v * height - 0.5f;
			int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
			float fx = x - x0, fy = y - y0;
			Color a = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx), b = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
			return Color.Lerp(a, b, fy);
		}
		// There is no picture on this host: reading the screen gives the main camera's clear colour.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			Color bg = Camera.main != null ? Camera.main.backgroundColor : Color.black;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					if (destX + x < width && destY + y < height) pixels[(destY + y) * width + destX + x] = bg;
		}
		internal int applied;
		/// <summary>
		/// Apply only counts calls here, while Unity uploads the pixel data to the GPU.
		/// </summary>
		public void Apply() { applied++; }
		internal override Object CloneAsset() { var t = (Texture2D)ShallowCopy(); t.pixels = (Color[])pixels.Clone(); return t; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture?.name ?? "" };
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
	}

	// Plays from Play until Stop, as a looping system; particles themselves are not simulated.
	public class ParticleSystem : Component
	{
		double started = -1;
		public bool playOnAwake = true;

		public bool isPlaying => started >= 0;

		public void Play() => Play(true);
		public void Play(bool withChildren)
		{
			if (!isPlaying) started = Time.timeD;
			if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) p.Play(false);
		}
		public void Stop() => Stop(true);
		public void Stop(bool withChildren)
		{
			started = -1;
			if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) p.Stop(false);
		}
		internal override void AfterClone() { started = -1; }
		internal override void ActiveChanged(bool active) { if (!active) Stop(false); else if (playOnAwake) Play(false); }
	}
}
