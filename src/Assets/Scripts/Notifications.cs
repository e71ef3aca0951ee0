/*
 * Static wrappers around an Android Java notification class reached through AndroidJavaClass. Ids
 * come from an incrementing counter, scheduling forwards a notification's settings to the Java
 * side, and clearing cancels a fixed id range and resets the counter.
 */
using UnityEngine;

public class Notifications : MonoBehaviour
{
    private static string fullClassName = "net.agasper.unitynotification.UnityNotificationManager";
    private static string unityClass = "com.unity3d.player.UnityPlayerActivity";
    public static int uid = 0;

    /// <summary>
    /// This is a post-increment, so the first call after a reset returns 0 and the next returns 1.
    /// </summary>
    public static int NotificationUID()
    {
        return Notifications.uid++;
    }

    public static void ClearLocalNotifications()
    {
        uid = 0;
        AndroidJavaClass unity3dNotificationManager = new AndroidJavaClass(fullClassName);
        if (unity3dNotificationManager != null)
        {
            // Only ids 0 to 9 are cancelled, so ids from NotificationUID above 9 are left in
            // place.
            for (int i = 0; i < 10; i++)
                unity3dNotificationManager.CallStatic("CancelNotification", new object[] { i });
            unity3dNotificationManager.Dispose();
        }
    }

    public static void ScheduleLocalNotificationIOS(float waitingTime, string text)
    {

    }

    public static void ScheduleLocalNotificationAndroid(int id, long delay, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "")
    {
        AndroidJavaClass unity3dNotificationManager = new AndroidJavaClass(fullClassName);
        if (unity3dNotificationManager != null)
        {
            // delay is in minutes and is sent as milliseconds, so 5 becomes 300000. The colour is
            // packed as r*65536+g*256+b, so (255,128,0) gives 16744448. The booleans are sent as 1
            // or 0.
            unity3dNotificationManager.CallStatic("SetNotification", new object[] {
                id, 
                delay * 1000 * 60,
                title,
                message,
                message,
                sound == true ? 1 : 0,
                vibrate == true ? 1 : 0,
                lights == true ? 1 : 0, 
                "ic_launcher", 
                "ic_notification", 
                bgColor.r * 65536 + bgColor.g * 256 + bgColor.b,
                0,
                unityClass
            });
            unity3dNotificationManager.Dispose();
        }
    }
}
