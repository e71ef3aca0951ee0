// Stands in for Unity's UI GridLayoutGroup: places the active children in cells, row by row from the top left.
namespace UnityEngine.UI
{
	public partial class GridLayoutGroup : MonoBehaviour
	{
		public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

		public Vector2 cellSize = new Vector2(100, 100);
		public Vector2 spacing;
		public Constraint constraint;
		public int constraintCount = 2;

		/// <summary>
		/// Unity lays out during canvas rebuilds with padding, start corner and child alignment;
		/// here it runs each LateUpdate from the top left, without padding.
		/// </summary>
		void LateUpdate()
		{
			RectTransform rt = transform as RectTransform;
			int count = 0;
			foreach (Transform c in transform) if (c.gameObject.activeSelf) count++;
			int columns;
			if (constraint == Constraint.FixedColumnCount) columns = constraintCount;
			else if (constraint == Constraint.FixedRowCount) columns = (count + constraintCount - 1) / Mathf.Max(1, constraintCount);
			else columns = rt == null ? count : Mathf.FloorToInt((rt.rect.width + spacing.x) / (cellSize.x + spacing.x));
			columns = Mathf.Max(1, columns);
			int i = 0;
			foreach (Transform c in transform)
			{
				RectTransform child = c as RectTransform;
				if (!c.gameObject.activeSelf || child == null) continue;
				child.anchorMin = child.anchorMax = new Vector2(0f, 1f);
				child.sizeDelta = cellSize;
				child.anchoredPosition = new Vector2(
					(i % columns) * (cellSize.x + spacing.x) + cellSize.x * child.pivot.x,
					-(i / columns) * (cellSize.y + spacing.y) - cellSize.y * (1f - child.pivot.y));
				i++;
			}
		}
	}
}
