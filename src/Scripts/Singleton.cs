using UnityEngine;

/// <summary>
/// Base of the managers: Instance is the scene's object of that type, null where there is none
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T mInstance;

	public static T Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = FindObjectOfType<T>();
			}
			return mInstance;
		}
	}

	public static T instance
	{
		get { return Instance; }
		set { mInstance = value; }
	}

	public static bool IsNull
	{
		get { return Instance == null; }
	}
}
