/*
 * Holds per-platform build toggles and, when set to Autodetect, picks a preset on Awake from the
 * runtime platform. On Android it first applies the mobile preset, then asks the Android UI mode
 * manager for the current mode type through JNI and switches to the console preset when that
 * equals the television type. SetPlatformSettings overwrites the toggles for the four known
 * presets, records the chosen type and logs the result; Custom and Autodetect leave the toggles as
 * they are.
 */
using UnityEngine;

/// <summary>
/// ExecuteInEditMode makes Awake run in the editor too, where Application.platform matches none of
/// the branches, so Autodetect leaves inspector values untouched there.
/// </summary>
[ExecuteInEditMode]
public class BuildPreferences : Singleton<BuildPreferences>
{

	public enum PlatformSettingsType
	{
		Autodetect,
		Custom,
		IOS,
		tvOS,
		AndroidMobile,
		AndroidConsole
	}

	public PlatformSettingsType platformSettingsType;

	[Space]
	public bool gamePad;
	[Tooltip("Autoswitch between gamepad and touch/mouse")]
	public bool graphicRaycaster = true;
	public bool overScan;
	public bool showInterstitial = true;
	public bool fps60;

	public bool facebook = true;

	void Awake()
	{
		print("BUILD PREFERENCES AWAKE");
		if (platformSettingsType == PlatformSettingsType.Autodetect)
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				SetPlatformSettings(PlatformSettingsType.IOS);
			}
			else if (Application.platform == RuntimePlatform.tvOS)
			{
				SetPlatformSettings(PlatformSettingsType.tvOS);
			}
			else if (Application.platform == RuntimePlatform.Android)
			{
				SetPlatformSettings(PlatformSettingsType.AndroidMobile);
				// Each JNI wrapper below is disposed once its value has been read, releasing the
				// Java references it holds.
				AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

				AndroidJavaClass contextClass = new AndroidJavaClass("android.content.Context");

				AndroidJavaObject UI_MODE_SERVICE = contextClass.GetStatic<AndroidJavaObject>("UI_MODE_SERVICE");
				AndroidJavaObject uiModeManager = currentActivity.Call<AndroidJavaObject>("getSystemService", UI_MODE_SERVICE);
				int UI_MODE_TYPE_MASK = uiModeManager.Call<int>("getCurrentModeType");

				AndroidJavaClass configurationClass = new AndroidJavaClass("android.content.res.Configuration");

				int UI_MODE_TYPE_TELEVISION = configurationClass.GetStatic<int>("UI_MODE_TYPE_TELEVISION");
				configurationClass.Dispose();
				uiModeManager.Dispose();
				UI_MODE_SERVICE.Dispose();
				contextClass.Dispose();
				currentActivity.Dispose();
				unityPlayer.Dispose();


				// getCurrentModeType returns one of the Configuration mode type constants, so
				// equality with the television constant means the device reports itself as a TV.
				if (UI_MODE_TYPE_TELEVISION == UI_MODE_TYPE_MASK)
				{
					Debug.Log("BuildPreferences Detection - This is an AndroidTV device");
					SetPlatformSettings(PlatformSettingsType.AndroidConsole);
				}
			}
		}
	}

	void Update()
	{
	}

	private void UpdateInputs()
	{
	}

	public void SetPlatformSettings(PlatformSettingsType settings)
	{
		switch (settings)
		{
			case PlatformSettingsType.IOS:
				gamePad = true;
				graphicRaycaster = true;
				overScan = false;
				showInterstitial = true;
				fps60 = true;
				facebook = true;
				break;

			case PlatformSettingsType.tvOS:
				gamePad = true;
				graphicRaycaster = true;
				overScan = false;
				showInterstitial = true;
				fps60 = true;
				facebook = false;
				break;

			case PlatformSettingsType.AndroidConsole:
				gamePad = true;
				graphicRaycaster = true;
				overScan = true;
				showInterstitial = false;
				fps60 = true;
				facebook = false;
				break;

			case PlatformSettingsType.AndroidMobile:
				gamePad = true;
				graphicRaycaster = true;
				overScan = false;
				showInterstitial = true;
				fps60 = true;
				facebook = true;
				break;
		}

		// Recorded after the switch, so a later Awake sees a concrete preset instead of Autodetect
		// and does not detect again.
		platformSettingsType = settings;
		Debug.Log("Platform settings is set to " + settings);
		PrintSettings();
	}

	[ContextMenu("Print")]
	public void PrintSettings()
	{
		print("Platform settings gamepad:" + gamePad + " grRaycaster:" + graphicRaycaster + " overscan:" + overScan + " interstitial:" + showInterstitial + " fps60:" + fps60);
	}
}
