// Stand-in for Unity's UnityEngine.Rect, Bounds and Matrix4x4: plain values holding only what is read (nothing is
// drawn, so a Rect keeps its size, Bounds its size, and the GUI matrix is an opaque value).
namespace UnityEngine
{
	public struct Rect
	{
		public float width, height;

		public Rect(float x, float y, float width, float height) { this.width = width; this.height = height; }
	}

	public struct Bounds
	{
		public Vector3 size { get; internal set; }
	}

	public struct Matrix4x4
	{
		public static Matrix4x4 identity => default;
	}
}
