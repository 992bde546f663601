// Part of the Unity engine stand-in: renderers, materials, textures, meshes, cameras, lights (state only: values are kept and read back, nothing is drawn).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material[] materialList = new Material[] { new Material((Shader)null) };
		private MaterialPropertyBlock block;

		public bool enabled { get; set; } = true;
		/// <summary>
		/// Only the enabled flag and the object's activity are checked; Unity reports whether any
		/// camera currently sees the renderer.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int lightmapIndex { get; set; } = -1;
		public Vector4 lightmapScaleOffset { get; set; }
		/// <summary>
		/// Always a 1×1×1 box centred on the transform, whatever the mesh or scale; Unity takes the
		/// bounds from the rendered geometry.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.one); } }
		/// <summary>
		/// The getter hands back the shared material itself, so changing it changes sharedMaterial
		/// too; Unity's material getter first makes a copy for this renderer.
		/// </summary>
		public Material material { get { return materialList.Length > 0 ? materialList[0] : null; } set { materialList = new[] { value }; } }
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public Material[] materials { get { return materialList; } set { materialList = value ?? new Material[0]; } }
		public Material[] sharedMaterials { get { return materialList; } set { materials = value; } }
		public void GetPropertyBlock(MaterialPropertyBlock dest) { dest.CopyFrom(block); }
		public void SetPropertyBlock(MaterialPropertyBlock properties) { block = new MaterialPropertyBlock(); block.CopyFrom(properties); }
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } }
	public class TrailRenderer : Renderer { public float time { get; set; } = 5f; }
	public class LineRenderer : Renderer { }

	public class MaterialPropertyBlock
	{
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public void SetFloat(string name, float value) { values[name] = value; }
		public float GetFloat(string name) { object v; return values.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
		public void SetVector(string name, Vector4 value) { values[name] = value; }
		public Vector4 GetVector(string name) { object v; return values.TryGetValue(name, out v) && v is Vector4 ? (Vector4)v : Vector4.zero; }
		public void SetColor(string name, Color value) { values[name] = value; }
		public void Clear() { values.Clear(); }
		internal void CopyFrom(MaterialPropertyBlock other)
		{
			values.Clear();
			if (other != null) foreach (KeyValuePair<string, object> kv in other.values) values[kv.Key] = kv.Value;
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new Shader, even one that does not exist; Unity returns null for a
		/// shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static int PropertyToID(string name) { return name.GetHashCode(); }
	}

	public class Material : Object
	{
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; name = source.name; foreach (KeyValuePair<string, object> kv in source.values) values[kv.Key] = kv.Value; }

		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
		public int renderQueue { get; set; } = -1;

		private T Get<T>(string key, T fallback) { object v; return values.TryGetValue(key, out v) && v is T ? (T)v : fallback; }
		/// <summary>
		/// Always true; Unity answers from the material's shader, so a name the shader lacks gives
		/// false.
		/// </summary>
		public bool HasProperty(string name) { return true; }
		public void SetColor(string name, Color value) { values[name] = value; }
		public Color GetColor(string name) { return Get(name, Color.white); }
		public void SetFloat(string name, float value) { values[name] = value; }
		public float GetFloat(string name) { return Get(name, 0f); }
		public void SetInt(string name, int value) { values[name] = value; }
		public void SetVector(string name, Vector4 value) { values[name] = value; }
		public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
		public void SetTexture(string name, Texture value) { values[name] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
		public void SetTextureOffset(string name, Vector2 value) { values[name + "_ST.offset"] = value; }
		public Vector2 GetTextureOffset(string name) { return Get(name + "_ST.offset", Vector2.zero); }
		public void SetTextureScale(string name, Vector2 value) { values[name + "_ST.scale"] = value; }
		public Vector2 GetTextureScale(string name) { return Get(name + "_ST.scale", Vector2.one); }
		public void EnableKeyword(string keyword) { values["#" + keyword] = true; }
		public void DisableKeyword(string keyword) { values.Remove("#" + keyword); }
	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}

	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public class Texture : Object
	{
		protected int w = 2, h = 2;
		public virtual int width { get { return w; } set { w = value; } }
		public virtual int height { get { return h; } set { h = value; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; }
	}

	// Keeps its pixels; EncodeToPNG writes a real PNG of them. LoadImage reads a PNG's size; its pixels stay blank.
	public class Texture2D : Texture
	{
		private Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			Resize(width, height);
			this.format = format;
		}

		public TextureFormat format { get; private set; }

		private void Resize(int width, int height)
		{
			w = Math.Max(1, width);
			h = Math.Max(1, height);
			pixels = new Color[w * h];
			for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white;
		}

		/// <summary>
		/// Pixels are stored straight into the array, so there is nothing to upload; Unity copies
		/// the changes to the GPU only on Apply.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)]; }
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = color; }
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] colors) { SetPixels(0, 0, w, h, colors); }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}
		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { Resize(width, height); return true; }

		public bool LoadImage(byte[] data)
		{
			// Only the first two signature bytes are checked, and only the size is read: a PNG has
			// an 8-byte signature and then a 4-byte length and the "IHDR" type, so width sits at
			// 16 and height at 20. The pixels are filled with white instead of decoded, and JPEG
			// data gives false, while Unity decodes both formats.
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P') return false;
			Resize(BigEndian(data, 16), BigEndian(data, 20));
			return true;
		}

		private static int BigEndian(byte[] b, int at) { return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3]; }

		public byte[] EncodeToPNG()
		{
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] header = new byte[13];
			WriteBigEndian(header, 0, w);
			WriteBigEndian(header, 4, h);
			header[8] = 8; header[9] = 6;
			Chunk(png, "IHDR", header);
			MemoryStream raw = new MemoryStream();
			for (int y = h - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < w; x++)
				{
					Color32 c = pixels[y * w + x];
					raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
				}
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		// no JPEG encoder in the stand-in: the image is written as PNG, which LoadImage reads back
		public byte[] EncodeToJPG() { return EncodeToPNG(); }
		public byte[] EncodeToJPG(int quality) { return EncodeToPNG(); }

		private static void WriteBigEndian(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

		private static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] len = new byte[4];
			WriteBigEndian(len, 0, data.Length);
			s.Write(len, 0, 4);
			byte[] body = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
			Array.Copy(data, 0, body, 4, data.Length);
			s.Write(body, 0, body.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			byte[] c = new byte[4];
			WriteBigEndian(c, 0, (int)~crc);
			s.Write(c, 0, 4);
		}
	}

	public class Cubemap : Texture { }

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { w = width; h = height; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector2[] uv2 { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public int[] triangles { get; set; } = new int[0];
		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; uv2 = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
		/// <summary>
		/// Both do nothing, so normals stay as they were set; Unity recomputes bounds from the
		/// vertices and normals from the triangles.
		/// </summary>
		public void RecalculateBounds() { }
		public void RecalculateNormals() { }
	}

	public class MeshFilter : Component
	{
		private Mesh meshValue;
		/// <summary>
		/// The getter returns the same Mesh as sharedMesh; Unity's mesh getter first makes a copy
		/// for this filter.
		/// </summary>
		public Mesh mesh { get { return meshValue ?? (meshValue = new Mesh()); } set { meshValue = value; } }
		public Mesh sharedMesh { get { return mesh; } set { meshValue = value; } }
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = Color.black;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture { get; set; }
		/// <summary>
		/// Always the whole screen's ratio; Unity takes rect and targetTexture into account.
		/// </summary>
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// the first enabled camera tagged "MainCamera"
		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineLoop.SceneObjects())
					if (go.activeInHierarchy && go.tag == "MainCamera")
						foreach (Component c in go.components)
							if (c is Camera && ((Camera)c).enabled) return (Camera)c;
				return null;
			}
		}
		/// <summary>
		/// Always the main camera; Unity gives the camera that is rendering at that moment.
		/// </summary>
		public static Camera current { get { return main; } }
		public static Camera[] allCameras { get { return FindObjectsOfType<Camera>(); } }

		// one world unit a pixel at the distance z, centred on the camera (no projection is drawn)
		private float UnitsPerPixel { get { return orthographic ? orthographicSize * 2f / Screen.height : 2f * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) / Screen.height; } }
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float k = orthographic ? UnitsPerPixel : UnitsPerPixel * p.z;
			return transform.TransformPoint(new Vector3((p.x - Screen.width / 2f) * k, (p.y - Screen.height / 2f) * k, p.z));
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = transform.InverseTransformPoint(p);
			float k = orthographic ? UnitsPerPixel : UnitsPerPixel * l.z;
			return k == 0f ? new Vector3(Screen.width / 2f, Screen.height / 2f, l.z) : new Vector3(l.x / k + Screen.width / 2f, l.y / k + Screen.height / 2f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z)); }
		public Vector3 WorldToViewportPoint(Vector3 p) { Vector3 s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
			Vector3 far = ScreenToWorldPoint(new Vector3(p.x, p.y, farClipPlane));
			return new Ray(near, far - near);
		}
		public void Render() { }
	}

	public enum LightType { Spot = 0, Directional = 1, Point = 2 }

	public class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Directional;
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
		public bool alreadyLightmapped { get; set; }
	}

	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; }
		public static float flareFadeSpeed { get; set; }
		public static float flareStrength { get; set; }
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static float fogDensity { get; set; }
		public static float fogEndDistance { get; set; }
		public static FogMode fogMode { get; set; }
		public static float fogStartDistance { get; set; }
		public static float haloStrength { get; set; }
		public static Material skybox { get; set; }
	}

	public sealed class LightmapData
	{
		public Texture2D lightmapFar { get; set; }
		public Texture2D lightmapNear { get; set; }
		public Texture2D lightmapColor { get { return lightmapFar; } set { lightmapFar = value; } }
	}

	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
	}

	public class GUITexture : Behaviour
	{
		public Color color { get; set; } = Color.gray;
		public Texture texture { get; set; }
		public Rect pixelInset { get; set; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		/// <summary>
		/// A zero-size box at the transform's position; Unity takes the bounds from the collider's
		/// shape.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
		public Vector3 center { get; set; }
	}

	public class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
		public Vector3 center { get; set; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	// No physics world: rays hit nothing.
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return new RaycastHit[0]; }
	}
}
