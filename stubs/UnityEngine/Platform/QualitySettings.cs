// Stands in for Unity's QualitySettings: a quality level among three names.
namespace UnityEngine
{
	public static partial class QualitySettings
	{
		static int level = 1;

		public static string[] names { get { return new[] { "Low", "Medium", "High" }; } }
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = Mathf.Clamp(index, 0, 2); }
	}
}
