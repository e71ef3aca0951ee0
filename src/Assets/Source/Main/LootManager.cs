using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LootManager : Singleton<LootManager> {

	long serverTime;
	TimeSpan remaingTime;
	TimeSpan diffTime;
	TimeSpan remaingTimeMixReward;

	float printTime = 1f;

	public void Start() {
		if (Singleton<GameSettings>.Instance.data.nextFreeLootTime == 1) {
			StartCoroutine (LoadServerTime (true));
		} else if (Singleton<GameSettings>.Instance.data.nextFreeLootTime > 1) {
			StartCoroutine (LoadServerTime (false));
		}
	}



	void Update() {
		if (serverTime != 0 && diffTime != TimeSpan.Zero && Singleton<GameSettings>.Instance.data.nextFreeLootTime > 1) {
			remaingTime = Functions.ConvertFromUnixTimestamp (Singleton<GameSettings>.Instance.data.nextFreeLootTime) - (DateTime.Now + diffTime);
		}
		remaingTimeMixReward = Singleton<GameSettings>.Instance.data.nextLootRewardMixTime - DateTime.UtcNow;
		if (remaingTimeMixReward.TotalSeconds <= 0) {
			print ("LOOT MANAGER - Mixing rewards");
			RemixAllRewards ();
			Singleton<GameSettings>.Instance.data.nextLootRewardMixTime = DateTime.UtcNow.AddHours (6);

			if (!Singleton<UiManager>.IsNull && Singleton<UiManager>.Instance.currentScreen == UiManager.Screens.Storage) {
				Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.MainMenu, 0.3f);
			}
		}
	}

	[ContextMenu  ("GetRemainingTime")]
	public string GetRemainingTime() {
		if (IsFreeLoot()) {
			return "FREE NOW";
		} else {
			if (serverTime != 0 && diffTime != TimeSpan.Zero && remaingTime.TotalSeconds > 0 && rankRewards.Count > 0) {
				return Functions.GetTimeFormat(remaingTime);
			} else {
				return string.Empty;
			}
		}
	}

	public void SetNotifications() {
		if (IsFreeLoot()) {
			#if UNITY_ANDROID && !UNITY_EDITOR
			Notifications.ScheduleLocalNotificationAndroid(Notifications.NotificationUID(), 60, "BOMB HUNTERS", I2.Loc.ScriptLocalization.Get ("NOTIF_FREELOOT1"), new Color32 (1, 1, 1, 1), true, true, true, string.Empty);
			#endif
		} else {
			long nextFreeLootTime = Singleton<GameSettings>.Instance.data.nextFreeLootTime;
			if (nextFreeLootTime > 1 && serverTime != 0 && remaingTime.TotalMinutes > 0 && rankRewards.Count > 0) {
				#if UNITY_ANDROID && !UNITY_EDITOR
				Notifications.ScheduleLocalNotificationAndroid(Notifications.NotificationUID(), (long) remaingTime.TotalMinutes, "BOMB HUNTERS", I2.Loc.ScriptLocalization.Get ("NOTIF_FREELOOT2"), new Color32 (1, 1, 1, 1), true, true, true, string.Empty);
				#endif
			}
		}
	}

	

    [ContextMenu("IsFreeLoot")]
    public bool IsFreeLoot() {
        long nextFreeLootTime = Singleton<GameSettings>.Instance.data.nextFreeLootTime;
        if (nextFreeLootTime == 0 && rankRewards.Count > 0) {
            return true;
        }
        if (nextFreeLootTime > 1 && serverTime != 0 && remaingTime.TotalSeconds < 0 && rankRewards.Count > 0) {
            return true;
        }
        return false;
    }

    [ContextMenu  ("GetFree")]
	public void GetFree() {
		if (Singleton<GameSettings>.Instance.data.nextFreeLootTime == 0) {
			if (Singleton<GameSettings>.instance.data.dialogs.showed_notification == -1) {
				Singleton<GameSettings>.instance.data.dialogs.showed_notification = 0;
			}
			Singleton<GameSettings>.Instance.data.nextFreeLootTime = 1;
			StartCoroutine (LoadServerTime (true));
		} else if (Singleton<GameSettings>.Instance.data.nextFreeLootTime > 1) {
			Singleton<GameSettings>.Instance.data.nextFreeLootTime = 1;
			StartCoroutine (LoadServerTime (true));
		}
	}

	IEnumerator LoadServerTime(bool save) {
		var loadServerTime = new WWW ("http://servertime.example/time_in_sec.php");
		yield return loadServerTime;
		string result = loadServerTime.text;
		loadServerTime.Dispose ();
		long.TryParse (result, out serverTime);
		diffTime = Functions.ConvertFromUnixTimestamp(serverTime) - DateTime.Now;
		if (save && serverTime != 0) {
			Singleton<GameSettings>.Instance.data.nextFreeLootTime = serverTime + 60 * 60 * 24;
		}
		yield return null;
	}

	#region Predefined Loot

	public List<SL_RankReward> rankRewards {
		get {
			return Singleton<GameSettings>.Instance.data.rankRewards;
		}
	}

	public List<SL_RankReward> rankRewardsMixed {
		get {
			return Singleton<GameSettings>.Instance.data.rankRewardsMixed;
		}
	}

	/// <summary>
	/// Removes the reward from list and mixed list.
	/// </summary>
	/// <param name="type">Type.</param>
	public void RemoveReward(PowerUp type) {
		for (int i = 0; i < rankRewards.Count; i++) {
			SL_RankReward reward = rankRewards[i];
			if (reward.powerUpType == type) {
				rankRewards.RemoveAt (i);
				break;
			}
		}

		for (int i = 0; i < rankRewardsMixed.Count; i++) {
			if (rankRewardsMixed [i].powerUpType == type) {
				rankRewardsMixed.RemoveAt (i);
				break;
			}
		}
	}

	public void RemixAllRewards() {
		rankRewardsMixed.Clear();
		PopulateMixedRewards();
	}



	public void PopulateMixedRewards()
    {
        //Removed other Rewards
        for (int i = 0; i < rankRewards.Count; i++)
        {
            var reward = rankRewards[i];
            if (reward.rewardType != RankPreferences.RewardType.PowerUp)
            {
                rankRewards.RemoveAt(i);
                i--;
            }
        }

        for (int powerupItemType = 0; powerupItemType < 11; powerupItemType++)
        {
            var currentItemType = (PowerUp)powerupItemType;
            int assignedRewards = 0;
            for (int reward = 0; reward < rankRewards.Count; reward++)
            {
                var r = rankRewards[reward];
                if (r.rewardType == RankPreferences.RewardType.PowerUp)
                {
                    var rewardPowerUp = rankRewards[reward];
                    if (rewardPowerUp.powerUpType == currentItemType)
                    {
                        var levels = Singleton<PowerUpManager>.Instance.GetList(currentItemType);
                        var reward_info = Singleton<PowerUpManager>.Instance.GetPowerUpData(currentItemType);
                        var unlockedLevel = reward_info.index;
                        if (assignedRewards < levels.Count - 1)
                        {
                            assignedRewards++;
                            if (assignedRewards >= (levels.Count - unlockedLevel))
                            {
                                print("UpdateFix v1 deleted unnecessary powerUpReward type:" + currentItemType);
                                rankRewards.RemoveAt(reward);
                                reward--;
                            }
                        }

                    }
                }
            }
        }

        List<LootRewardSummary> list = new List<LootRewardSummary>();
        for (int reward = 0; reward < rankRewards.Count; reward++)
        {
            bool isNew = false;
            for (int i = 0; i < list.Count; i++)
            {
                var rewardPowerUp = rankRewards[reward];
                if (rewardPowerUp.powerUpType == list[i].type)
                {
                    list[i].count++;
                    isNew = true;
                    break;
                }
            }
            if (!isNew)
            {
                var info = new LootRewardSummary();
                info.count = 1;
                info.type = rankRewards[reward].powerUpType;
                list.Add(info);
            }
        }
        bool allItems = true;
        while (allItems)
        {
            if (rankRewardsMixed.Count < 3 && rankRewardsMixed.Count <= rankRewards.Count)
            {
                int number = FindBiggest(list);
                if (number > 0)
                {
                    List<PowerUp> itemMixType = new List<PowerUp>();
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i].count == number)
                        {
                            if (list[i].count > 0)
                            {
                                itemMixType.Add(list[i].type);
                            }
                        }
                    }
                    Functions.RandomizeList(itemMixType, 10);
                    bool preventRepetition = true;
                    //repetition
                    for (int p = 0; p < rankRewardsMixed.Count; p++)
                    {
                        if (rankRewardsMixed[p].powerUpType == itemMixType[0])
                        {
                            for (int i = 0; i < list.Count; i++)
                            {
                                if (list[i].type == itemMixType[0])
                                {
                                    list[i].count--;
                                }
                            }
                            preventRepetition = false;
                            break;
                        }
                    }
                    if (preventRepetition)
                    {
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (list[i].type == itemMixType[0])
                            {
                                list[i].count--;
                            }
                        }

                        print("Mix powerUpReward add:" + itemMixType[0]);
                        rankRewardsMixed.Add(new SL_RankReward() { powerUpType = itemMixType[0], rewardAmount = 0, rewardType = RankPreferences.RewardType.PowerUp });
                    }
                }
                else
                {
                    allItems = false;
                }
            }
            else
            {
                allItems = false;
            }
        }
    }

    public class LootRewardSummary {
		public int count;
		public PowerUp type;
	}

	int FindBiggest(List<LootRewardSummary> list) {
		int biggestNumber = 0;
		for (int i = 0; i < list.Count; i++) {
			if (biggestNumber < list[i].count) {
				biggestNumber = list[i].count;
			}
		}
		return biggestNumber;
	}

	#endregion
}
