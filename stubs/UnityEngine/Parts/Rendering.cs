// Stand-in for Unity's rendering parts (Renderer, MeshRenderer, SpriteRenderer, Material, MaterialPropertyBlock,
// Shader, Texture, Texture2D, Sprite, Camera, Gizmos): nothing is drawn; each keeps the state that is read back.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] Material m_Material;
		bool ownMaterial;
		readonly MaterialPropertyBlock block = new MaterialPropertyBlock();

		// The first read gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (!ownMaterial) { m_Material = new Material(m_Material); ownMaterial = true; }
				return m_Material;
			}
		}

		public void SetPropertyBlock(MaterialPropertyBlock properties) => block.CopyFrom(properties);
		public void GetPropertyBlock(MaterialPropertyBlock dest) => dest.CopyFrom(block);
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Color m_Color = Color.white;

		public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
		public Color color { get => m_Color; set => m_Color = value; }
	}

	public sealed class MaterialPropertyBlock
	{
		readonly Dictionary<int, object> values = new Dictionary<int, object>();

		public void SetColor(int nameID, Color value) => values[nameID] = value;
		public void SetTexture(int nameID, Texture value) => values[nameID] = value;
		public Texture GetTexture(int nameID) => values.TryGetValue(nameID, out var v) ? (Texture)v : null;

		internal void CopyFrom(MaterialPropertyBlock other)
		{
			values.Clear();
			foreach (var pair in other.values) values[pair.Key] = pair.Value;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		// A null source gives a blank material.
		public Material(Material source)
		{
			if (source == null) return;
			name = source.name;
			foreach (var pair in source.offsets) offsets[pair.Key] = pair.Value;
		}

		public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
		public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out var v) ? v : Vector2.zero;
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

		Shader() { }

		public static int PropertyToID(string name)
		{
			lock (ids)
			{
				if (!ids.TryGetValue(name, out var id)) ids[name] = id = ids.Count + 1;
				return id;
			}
		}
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		static Texture2D white;

		public Texture2D(int width, int height) { }

		public static Texture2D whiteTexture => white != null ? white : white = new Texture2D(4, 4) { name = "white" };
	}

	public sealed class Sprite : Object
	{
		Sprite() { }

		public Texture2D texture { get; private set; }
		public Bounds bounds { get; private set; }

		// Bounds in world units: the rect in pixels over pixelsPerUnit.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) => new Sprite
		{
			texture = texture,
			bounds = new Bounds { size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f) },
		};
	}

	public class Camera : Behaviour
	{
		// The first enabled camera, in an active object tagged MainCamera.
		public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
	}

	// Editor drawing: nothing is drawn in a player.
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}
}
