// Stands in for UnityEngine.Rect: a 2D rectangle value.
using System;

namespace UnityEngine
{
	[Serializable]
	public partial struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }

		public Vector2 size { get { return new Vector2(width, height); } set { width = value.x; height = value.y; } }
		public float xMin { get { return x; } }
		public float yMin { get { return y; } }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }

		public bool Overlaps(Rect other) { return other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax; }
		public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
	}
}
