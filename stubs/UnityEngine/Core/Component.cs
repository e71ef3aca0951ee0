// Stands in for UnityEngine.Component and Behaviour: a part of a GameObject, and one that can be enabled.
namespace UnityEngine
{
	public partial class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		/// <summary>
		/// An undefined tag simply fails to match here, while Unity reports an error for it.
		/// </summary>
		public bool CompareTag(string tag) { return go.tag == tag; }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
	}

	public partial class Behaviour : Component
	{
		internal bool enabledField = true;

		public bool enabled
		{
			get { return enabledField; }
			set
			{
				if (enabledField == value) return;
				enabledField = value;
				if (this is MonoBehaviour mb && !destroyed && go.activeInHierarchy)
				{
					if (value) Engine.Enable(mb); else Engine.Disable(mb);
				}
			}
		}

		public bool isActiveAndEnabled { get { return enabledField && !destroyed && go.activeInHierarchy; } }
	}
}
