/*
 * Queues one-time feature notifications per game level and shows one after a delay, recording
 * shown types in the saved settings so they never repeat. AddNotification creates the list on
 * first use and queues a type only if it was never shown and is not already queued. Show arms a
 * countdown when any queued entry matches the current GameMaster level. Update runs that countdown
 * outside pause, then displays the first matching type and records all matching types as notified.
 * Entries stay queued until Clear.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameNotificationManager : Singleton< GameNotificationManager > {
    public enum Type {
        Barrel,
        Sniper,
        Grenadier,
        BombStrike,
        Caravan,
        Minigames,
        Cars,
        Dron,
        Taser
    }

    struct Notification {
        public Type type;
        public int level;

        public Notification(Type type, int level) {
            this.type = type;
            this.level = level;
        }
    }

    List<Notification> list;
    bool inited = false;

    float time = 0;

    public void Show(float delay) {
        if (list != null) {
            for (int i = 0; i < list.Count; i++) {
                var notification = list[i];

                // Only a match is checked here; the actual display waits for Update.
                if (notification.level == Singleton<GameMaster>.Instance.level) {
                    print("Show notification:" + list[i].type + " level:" + list[i].level);

                    // A delay of zero or less leaves the timer unarmed, so nothing is shown;
                    // calling again restarts the countdown.
                    time = delay;
                    break;
                }
            }
        }
    }

    void Init() {
        if (inited) {
            return;
        }

        // Guarded by inited, so repeated AddNotification calls keep the existing queue.
        list = new List<Notification>();

        inited = true;
    }

    void Update() {
        if (!GameStateManager.isPaused && time > 0) {
            time -= Time.deltaTime;

            if (time <= 0) {
                bool displayed = false;

                for (int i = 0; i < list.Count; i++) {
                    var notification = list[i];

                    if (notification.level == Singleton<GameMaster>.Instance.level) {
                        var type = list[i].type;

                        // Only the first match reaches the UI, but every match at this level is
                        // recorded below and so is never queued again.
                        if (!displayed) {
                            Singleton<UiManager>.Instance.screenGame.uiGameNotification.Activate(type);
                            displayed = true;
                        }

                        Notified(type);
                    }
                }
            }
        }
    }

    bool WasNotified(Type type) {
        for (int i = 0; i < Singleton< GameSettings >.Instance.data.gameNotifications.Count; i++) {
            if (Singleton< GameSettings >.Instance.data.gameNotifications[i] == type) {
                return true;
            }
        }

        return false;
    }

    void Notified(Type type) {
        Singleton< GameSettings >.Instance.data.gameNotifications.Add(type);
    }

    public void AddNotification(Type type, int level) {
        Init();
        
        if (!WasNotified(type)) {
            bool contains = false;

            // A queued type is not re-added even for another level, so the first level given for a
            // type wins.
            for (int i = 0; i < list.Count; i++) {
                if (list[i].type == type) {
                    contains = true;
                    break;
                }
            }

            if (!contains) {
                print("add notification:" + type + " level:" + level);  

                list.Add(new Notification(type, level));
            }
        }
    }

    public void Clear() {
        if (list != null) {
            list.Clear();
        }
    }
}
