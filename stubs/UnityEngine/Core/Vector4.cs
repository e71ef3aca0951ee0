// Stands in for UnityEngine.Vector4: a 4D vector value.
using System;

namespace UnityEngine
{
	[Serializable]
	public partial struct Vector4
	{
		public float x, y, z, w;

		public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}
}
