// Stands in for Unity UI Extensions: BombManager only names its namespace (`using UnityEngine.UI.Extensions;`).
namespace UnityEngine.UI.Extensions
{
	// Nothing of the package is used; this marker only makes the namespace exist.
	public static class UIExtensionsNamespace
	{
	}
}
