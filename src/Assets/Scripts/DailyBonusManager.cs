/*
 * Runs a daily bonus cycle whose day index runs from 0 to 6, timed against a server clock instead
 * of the device clock. LoadServerTime polls a time endpoint every three seconds until it gets a
 * usable Unix timestamp, then stores the offset between server and local time in diffTime. Update
 * uses that offset to work out how long remains until, or has passed since, the saved
 * nextDailyBonusTime. CanShow reports when the bonus is due, ClaimReward grants the current day's
 * rewards, and SetNextDay fetches a new due time and advances the day index.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.Events;
using System.Collections.Generic;

public class DailyBonusManager : Singleton<DailyBonusManager> {
    /// <summary>
    /// Kinds of reward; in ClaimReward each one adds to its own counter in the saved game data.
    /// </summary>
    public enum RewardType
    {
        Coins,
        Money,
        Flash,
        Emp
    }
    [System.Serializable]
    public class DayReward
    {
        public Reward[] rewards;
    }
    [System.Serializable]
    public class Reward
    {
        public RewardType type;
        public int amount;
    }
    /// <summary>
    /// One entry per day of the cycle, indexed by CurrentDay.
    /// </summary>
    public DayReward[] dayRewards;
	// Use this for initialization
	public void Start () {
		// A due time of zero means no bonus has been claimed yet, so no clock is needed and
		// CanShow already returns true.
		if(Singleton<GameSettings>.Instance.data.nextDailyBonusTime != 0)
        {
            StartCoroutine("LoadServerTime",false);
        }
	}
    /// <summary>
    /// Server Unix time in seconds. It stays zero until LoadServerTime succeeds, which keeps
    /// Update, the time branch of CanShow and the reset in CurrentDay inactive.
    /// </summary>
    long serverTime = 0;
    TimeSpan remaingTime;
    TimeSpan remaingTimeBack;
    TimeSpan diffTime;
    bool loadedForNextTime;
    // Update is called once per frame
    void Update () {
        // remaingTime is positive while the bonus is pending and negative once it is due; the
        // server-corrected current time is local now plus diffTime.
        if (serverTime != 0 && diffTime.Milliseconds != 0 && Singleton<GameSettings>.Instance.data.nextDailyBonusTime > 1)
        {
            remaingTime = Functions.ConvertFromUnixTimestamp(Singleton<GameSettings>.Instance.data.nextDailyBonusTime) - (System.DateTime.Now + diffTime);
            remaingTimeBack = remaingTime.Negate();   // time since the bonus came due
        }
    }
    public bool CanShow
    {
        get
        {
            // Requires internet, plus either a first-ever bonus (due time 0) or a fetched server
            // clock showing that the due time has passed.
            return Singleton<UiManager>.Instance.isInternet && (((serverTime != 0 && diffTime.Milliseconds != 0 && remaingTime.TotalSeconds < 0) || Singleton<GameSettings>.Instance.data.nextDailyBonusTime == 0));
        }
    }
    public void SetNextDay()
    {
        StartCoroutine("LoadServerTime",true);
        // The day index wraps from 6 to 0. LoadServerTime runs as a coroutine, so the new due time
        // is saved later, not before this method returns.
        if (CurrentDay == 6)
        {
            CurrentDay = 0;
        }
        else
        {
            CurrentDay++;
        }
    }
    public void ClaimReward()
    {
        // Walks every day but grants only the rewards of CurrentDay. Flash and Emp counts are
        // capped at 99; Coins and Money have no cap.
        for (int i = 0; i < dayRewards.Length; i++)
        {
            for (int n = 0; n < dayRewards[i].rewards.Length; n++)
            {
                if(i == CurrentDay)
                {
                    switch (dayRewards[i].rewards[n].type)
                    {
                        case RewardType.Coins:
                            Singleton<GameSettings>.Instance.data.coins += dayRewards[i].rewards[n].amount;
                            break;
                        case RewardType.Money:
                            Singleton<GameSettings>.Instance.data.money += dayRewards[i].rewards[n].amount;
                            break;
                        case RewardType.Flash:
                            Singleton<GameSettings>.Instance.data.flashCount += dayRewards[i].rewards[n].amount;
                            if (Singleton<GameSettings>.Instance.data.flashCount > 99)
                            {
                                Singleton<GameSettings>.Instance.data.flashCount = 99;
                            }
                            break;
                        case RewardType.Emp:
                            Singleton<GameSettings>.Instance.data.empCount += dayRewards[i].rewards[n].amount;
                            if (Singleton<GameSettings>.Instance.data.empCount > 99)
                            {
                                Singleton<GameSettings>.Instance.data.empCount = 99;
                            }
                            break;
                    }
                }
            }
        }
    }
    public int CurrentDay
    {
        get
        {
            // Reading this has a side effect: once the bonus has been due for 20 hours or more,
            // the day resets to 0 in the saved data. Example: due 25 hours ago gives
            // remaingTimeBack of 25 hours, so the day becomes 0.
            if ((serverTime != 0 && diffTime.Milliseconds != 0 && Singleton<GameSettings>.Instance.data.nextDailyBonusTime > 1 && remaingTimeBack.TotalHours >= 20))
            {
                Singleton<GameSettings>.Instance.data.nextDailyBonusDay = 0;
            }
            return Singleton<GameSettings>.Instance.data.nextDailyBonusDay;
        }
        set
        {
            Singleton<GameSettings>.Instance.data.nextDailyBonusDay = value;
        }
    }
    /// <summary>
    /// Retries every 3 real-time seconds while offline or while the reply does not give a usable
    /// time. A failed parse leaves time at 0, which loops again.
    /// </summary>
    IEnumerator LoadServerTime(bool save)
    {
        WaitForSecondsRealtime wait = new WaitForSecondsRealtime(3f);
        while (true)
        {
            if (InternetConnectionStatus.IsInternetConnection())
            {
                WWW www = new WWW("http://game-time.example/time_in_sec.php");
                yield return www;
                string s = www.text;
                www.Dispose();
                long time;
                Int64.TryParse(s, out time);
                this.serverTime = time;
                // Offset that is later added to DateTime.Now to get server-corrected time.
                diffTime = Functions.ConvertFromUnixTimestamp(serverTime) - System.DateTime.Now;
                if (serverTime != 0 && diffTime.Milliseconds != 0)
                {
                    if (save)
                    {
                        // Only the call from SetNextDay saves; the next due time is the server
                        // time plus 57600 seconds.
                        Singleton<GameSettings>.Instance.data.nextDailyBonusTime = time + 57600;
                    }
                    loadedForNextTime = true;
                    yield break;
                }
            }
            yield return wait;
        }
    }
    
}
