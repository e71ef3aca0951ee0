// The stand-in's device side of the Android bridge (not Unity's API): what the activity and plug-ins answer.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class AndroidBridge
	{
		public class Notification
		{
			public int id;
			public long delayMs;
			public string message;
		}

		// Only a test sets this: `pay` then answers OnPaySuccess instead of OnPayFail.
		public static bool PayAnswersPaid;
		// The notifications the notification plug-in holds.
		public static readonly List<Notification> Notifications = new List<Notification>();

		const string Activity = "currentActivity", UiModeManager = "uiModeManager";
		static readonly List<KeyValuePair<string, string>> answers = new List<KeyValuePair<string, string>>();

		static AndroidBridge()
		{
			Engine.BeforeUpdate += Deliver;
			Engine.Resetting += () => { PayAnswersPaid = false; Notifications.Clear(); answers.Clear(); };
		}

		internal static object GetStatic(string className, string field)
		{
			switch (className + "." + field)
			{
				case "com.unity3d.player.UnityPlayer.currentActivity": return new AndroidJavaObject(Activity);
				case "android.content.Context.UI_MODE_SERVICE": return new AndroidJavaObject("uimode");
				case "android.content.res.Configuration.UI_MODE_TYPE_TELEVISION": return 4;
			}
			throw new NotSupportedException("Android bridge: no static " + className + "." + field);
		}

		internal static object Call(string target, string method, object[] args)
		{
			switch (target + "." + method)
			{
				case Activity + ".exitGame": Engine.Quit(); return null;
				case Activity + ".log": Debug.Log("[android] " + args[0]); return null;
				// On a device, pay would start a real payment. Here nothing is charged: the answer
				// is OnPayFail unless PayAnswersPaid is set, and it arrives at the next step.
				case Activity + ".pay": Answer(PayAnswersPaid ? "OnPaySuccess" : "OnPayFail", args[0]); return null;
				case Activity + ".loadRewardVideoAd":
				// Both ad loads here always answer OnShowAdFail, so no ad is ever shown, whereas a
				// device may load and play one.
				case Activity + ".loadInterstitialAd": Answer("OnShowAdFail", args[0]); return null;
				case Activity + ".getSystemService": return new AndroidJavaObject(UiModeManager);
				case UiModeManager + ".getCurrentModeType": return 1; // a phone (UI_MODE_TYPE_NORMAL)
				case "net.agasper.unitynotification.UnityNotificationManager.SetNotification":
					Notifications.Add(new Notification { id = Convert.ToInt32(args[0]), delayMs = Convert.ToInt64(args[1]), message = (string)args[3] });
					Debug.Log("[notification] " + args[0] + " in " + Convert.ToInt64(args[1]) / 60000 + " min: " + args[3]);
					return null;
				case "net.agasper.unitynotification.UnityNotificationManager.CancelNotification":
					Notifications.RemoveAll(n => n.id == Convert.ToInt32(args[0]));
					return null;
			}
			throw new NotSupportedException("Android bridge: no method " + target + "." + method);
		}

		// UnitySendMessage to UiManager, delivered at the start of the next Step as the device would.
		static void Answer(string method, object arg) { answers.Add(new KeyValuePair<string, string>(method, Convert.ToString(arg))); }

		static void Deliver()
		{
			if (answers.Count == 0) return;
			var due = answers.ToList();
			answers.Clear();
			GameObject target = Engine.LiveObjects().FirstOrDefault(g => g.name == "UiManager")
				?? Engine.LiveObjects().FirstOrDefault(g => g.GetComponents<Component>().Any(c => c.GetType().Name == "UiManager"));
			if (target == null) return;
			foreach (var a in due) Messages.Send(target, a.Key, a.Value);
		}
	}
}
