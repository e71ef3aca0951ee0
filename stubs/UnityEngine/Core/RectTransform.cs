// Stands in for UnityEngine.RectTransform: anchors, pivot, anchoredPosition, sizeDelta and rect over a Transform.
namespace UnityEngine
{
	public partial class RectTransform : Transform
	{
		Vector2 anchorMinField = new Vector2(0.5f, 0.5f);
		Vector2 anchorMaxField = new Vector2(0.5f, 0.5f);
		Vector2 pivotField = new Vector2(0.5f, 0.5f);
		Vector2 sizeDeltaField = new Vector2(100f, 100f);

		// the parent's rect point that anchoredPosition is measured from
		Vector2 AnchorOrigin()
		{
			RectTransform p = parentRef as RectTransform;
			if (p == null) return Vector2.zero;
			Rect r = p.rect;
			return new Vector2(r.x + r.width * Mathf.LerpUnclamped(anchorMinField.x, anchorMaxField.x, pivotField.x),
				r.y + r.height * Mathf.LerpUnclamped(anchorMinField.y, anchorMaxField.y, pivotField.y));
		}

		public Vector2 anchoredPosition
		{
			get { return (Vector2)localPos - AnchorOrigin(); }
			set { Vector2 o = AnchorOrigin(); localPos = new Vector3(value.x + o.x, value.y + o.y, localPos.z); }
		}
		public Vector3 anchoredPosition3D
		{
			get { Vector2 a = anchoredPosition; return new Vector3(a.x, a.y, localPos.z); }
			set { anchoredPosition = value; localPos.z = value.z; }
		}

		// anchors and pivot keep anchoredPosition as it was
		public Vector2 anchorMin { get { return anchorMinField; } set { Vector2 a = anchoredPosition; anchorMinField = value; anchoredPosition = a; } }
		public Vector2 anchorMax { get { return anchorMaxField; } set { Vector2 a = anchoredPosition; anchorMaxField = value; anchoredPosition = a; } }
		public Vector2 pivot { get { return pivotField; } set { Vector2 a = anchoredPosition; pivotField = value; anchoredPosition = a; } }
		public Vector2 sizeDelta { get { return sizeDeltaField; } set { sizeDeltaField = value; } }

		public Rect rect
		{
			get
			{
				Vector2 parentSize = parentRef is RectTransform p ? p.rect.size : Vector2.zero;
				float w = sizeDeltaField.x + parentSize.x * (anchorMaxField.x - anchorMinField.x);
				float h = sizeDeltaField.y + parentSize.y * (anchorMaxField.y - anchorMinField.y);
				return new Rect(-pivotField.x * w, -pivotField.y * h, w, h);
			}
		}

		internal override void CopyValues(Transform from)
		{
			base.CopyValues(from);
			if (from is RectTransform r)
			{
				anchorMinField = r.anchorMinField; anchorMaxField = r.anchorMaxField;
				pivotField = r.pivotField; sizeDeltaField = r.sizeDeltaField;
			}
		}
	}
}
