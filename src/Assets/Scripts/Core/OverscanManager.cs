/*
 * Computes a UI canvas size for overscan by dividing a fixed reference resolution by the fraction
 * of screen width and height in use. Cameras and canvases add themselves to two lists, and
 * RefreshRegisteredObjects tells every registered camera, then every registered canvas, to
 * refresh. Load copies the two fractions from the shared GameSettings data, and Save writes them
 * back, so stored values apply only after Load has run. The camera size is reported from the first
 * registered camera only. Whether overscan applies at all is read from BuildPreferences, not from
 * the fractions.
 */
using System.Collections.Generic;
using UnityEngine;

public class OverscanManager : Singleton<OverscanManager>
{
	public int referenceResolutionX = 1440;
	public int referenceResolutionY = 960;

	[Range(0f, 1f)]
	public float percentWidth = 1f;
	[Range(0f, 1f)]
	public float percentHeight = 1f;

	/// <summary>
	/// Neither list checks for duplicates, so an object registered twice is refreshed twice.
	/// Entries stay until ClearRegister empties both lists.
	/// </summary>
	List<OverscanCamera> registeredCameras = new List<OverscanCamera>();
	List<OverscanCanvas> registeredCanvases = new List<OverscanCanvas>();

	public void RefreshRegisteredObjects()
	{
		for (int i = 0; i < registeredCameras.Count; ++i)
		{
			registeredCameras[i].Refresh();
		}

		for (int i = 0; i < registeredCanvases.Count; ++i)
		{	
			registeredCanvases[i].Refresh();
		}
	}

	//-------------------------------------------------------------------------------------------------
	public bool isEnabled
	{
		get
		{
			return Singleton<BuildPreferences>.Instance.overScan;
		}
	}

	//-------------------------------------------------------------------------------------------------
	public void RegisterOverscanCamera(OverscanCamera camera)
	{
		registeredCameras.Add(camera);
	}

	//-------------------------------------------------------------------------------------------------
	public void RegisterOverscanCanvas(OverscanCanvas scaler)
	{
		registeredCanvases.Add(scaler);
	}

	//-------------------------------------------------------------------------------------------------
	public void ClearRegister()
	{
		registeredCameras.Clear();
		registeredCanvases.Clear();
	}

	//-------------------------------------------------------------------------------------------------
	public float currentCanvasWidth
	{
		get
		{
			// A smaller fraction gives a larger canvas. With a width of 1440 and percentWidth 0.9,
			// the result is 1440 / 0.9 = 1600. At 1 the canvas equals the reference resolution.
			return (float) referenceResolutionX / percentWidth;
		}
	}

	//-------------------------------------------------------------------------------------------------
	public float currentCanvasHeight
	{
		get
		{
			return (float) referenceResolutionY / percentHeight;
		}
	}

	//-------------------------------------------------------------------------------------------------
	public float currentCameraWidth
	{
		get
		{
			// Only the first registered camera counts. With no cameras registered, the size reads
			// as 0.
			if (registeredCameras.Count > 0)
			{
				return registeredCameras[0].GetCamera().pixelWidth;
			}

			return 0f;
		}
	}

	//-------------------------------------------------------------------------------------------------
	public float currentCameraHeight
	{
		get
		{
			if (registeredCameras.Count > 0)
			{
				return registeredCameras[0].GetCamera().pixelHeight;
			}

			return 0f;
		}
	}

	//-------------------------------------------------------------------------------------------------
	public void Load()
	{
		// Overwrites the values set in the inspector with the saved ones.
		percentWidth = Singleton<GameSettings>.Instance.data.overscanPercentWidth;	
		percentHeight = Singleton<GameSettings>.Instance.data.overscanPercentHeight;
	}

	//-------------------------------------------------------------------------------------------------
	public void Save()
	{
		Singleton<GameSettings>.Instance.data.overscanPercentWidth = percentWidth;
		Singleton<GameSettings>.Instance.data.overscanPercentHeight = percentHeight;
	}
}
