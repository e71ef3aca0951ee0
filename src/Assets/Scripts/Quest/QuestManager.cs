/*
 * Runs a chain of quests built from the serialized attribute list, where the active quest's
 * progress is a per-type counter in the shared game settings stats. Gameplay code raises counters
 * through IncreaseValue or SetValue, which only act while an uncompleted quest of that type is
 * active, and CheckAll marks that quest done once its counter reaches the target. Claim pays the
 * reward, saves and calls SetNextQuest, which schedules a 120-minute unlock for the next waiting
 * quest and activates an already unlocked one. Update activates timed quests as their unlock time
 * passes, and Init must run first because it caches the settings and builds or loads the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;

public class QuestManager : Singleton<QuestManager>
{
    // Public
    public List<Quest> quests;
    /// <summary>
    /// Inspector-set definitions; Init creates one Quest per entry in this order, and index 0 and
    /// index 5 have special roles in Init and SetNextQuest. Saved state is matched to quests by
    /// index, so reordering entries moves saved flags onto different quests.
    /// </summary>
    public List<QuestAttributes> questAtts = new List<QuestAttributes>();

    public int questCount;

    // Private
    private GameSettings gamesettings;

    #region Basic
    private void Start()
    {
    }

    /// <summary>
    /// Must run before the other members touch gamesettings, which is only assigned here.
    /// </summary>
    public void Init(bool firstStart)
    {
        gamesettings = Singleton<GameSettings>.Instance;

        quests = new List<Quest>();

        foreach (QuestAttributes att in questAtts)
        {
            quests.Add(new Quest(att));
        }


        if (firstStart)
        {

            gamesettings.data.quests = new SL_Quest[questAtts.Count];

            // The first five quests (fewer if the list is shorter) start unlocked with unlockTime
            // 0; later quests keep their initial unlockTime.
            for (int i = 0; i < 5; i++)
            {
                if (i < quests.Count)
                    quests[i].unlockTime = 0;
            }

            // Assumes at least one quest; makes the first quest the active one.
            quests[0].IsActive = true;
        }
        else
        {
            // The save array is resized first so LoadData's index loop stays within bounds when
            // the quest count differs from the saved one.
            QuestsResizeCheck();
            LoadData();
        }
    }

    /// <summary>
    /// Polled every frame: a quest whose unlock time has passed gets unlockTime 0 and becomes
    /// active only if no quest is active yet, so at most one quest is activated per frame.
    /// </summary>
    public void Update()
    {
        // True when any quest is active, including a completed one whose reward has not been
        // claimed, which holds newly unlocked quests back until Claim deactivates it.
        bool activeIsLocked = false;
        foreach (Quest q in quests)
        {
            if (q.IsActive)
            {
                activeIsLocked = true;
                break;
            }
        }

        foreach (Quest q in quests)
        {
            // unlockTime is a Unix timestamp when positive, 0 once unlocked, and -1 while waiting
            // for SetNextUnlockTime to schedule it.
            if (q.unlockTime > 0)
            {
                // Fires once the current UTC time is strictly past the stored moment; e.g.
                // unlockTime T and now T+1 s gives 1 second, so the quest unlocks.
                if ((DateTime.UtcNow - Functions.FromUnixTime(q.unlockTime)).TotalSeconds > 0)
                {
                    q.unlockTime = 0;
                    // An unlocked quest that cannot be activated keeps unlockTime 0 and is picked
                    // up later by SetNextQuest.
                    if (!activeIsLocked)
                    {
                        q.IsActive = true;
                        activeIsLocked = true;
                    }

                    Debug.Log("quest unlocked!");
                }
            }
        }
    }

    /// <summary>
    /// Scans quests from last to first, scheduling a reward reminder for each unclaimed quest and a
    /// single notification for the highest-index quest still waiting to unlock.
    /// </summary>
    public void SetNotifications()
    {
        bool quest_notification_set = false;
        for (int i = quests.Count - 1; i >= 0; i--)
        {
            // Completed but still active means the reward is earned and Claim has not run yet.
            if (quests[i].IsCompleted && quests[i].IsActive)
            {
                string n_content = string.Empty;
                int n_counter = 0;
                // Builds the reward text from non-zero rewards only, each as a space, the count
                // and a lowercased localized word; the singular BOMB key is used when exactly one
                // bomb is given, and n_counter decides when the localized AND word goes in front.
                if (quests[i].QuestAttributes.rewardBombs > 0)
                {
                    if (quests[i].QuestAttributes.rewardBombs == 1)
                    {
                        n_content += " " + quests[i].QuestAttributes.rewardBombs.ToString() + " " + ScriptLocalization.Get("BOMB").ToLower();
                        n_counter++;
                    }
                    else
                    {
                        n_content += " " + quests[i].QuestAttributes.rewardBombs.ToString() + " " + ScriptLocalization.Get("BOMBS").ToLower();
                        n_counter++;
                    }

                }
                if (quests[i].QuestAttributes.rewardCoins > 0)
                {
                    if (n_counter > 0) n_content += " " + ScriptLocalization.Get("AND").ToLower();
                    n_content += " " + quests[i].QuestAttributes.rewardCoins.ToString() + " " + ScriptLocalization.Get("COINS").ToLower();
                    n_counter++;
                }
                // Money is the last part, so n_counter is not needed after it.
                if (quests[i].QuestAttributes.rewardMoney > 0)
                {
                    if (n_counter > 0) n_content += " " + ScriptLocalization.Get("AND").ToLower();
                    n_content += " " + quests[i].QuestAttributes.rewardMoney.ToString() + " " + ScriptLocalization.Get("MONEY").ToLower();
                }

                Debug.Log(ScriptLocalization.Get("NOTIF_UNCLAIMED") + n_content + " " + ScriptLocalization.Get("NOW").ToLower() + ".");

                // Scheduled with a delay argument of 30; the unlock notification below passes
                // whole minutes in the same position.
                Notifications.ScheduleLocalNotificationAndroid(Notifications.NotificationUID(), 30, gamesettings.gameName, ScriptLocalization.Get("NOTIF_UNCLAIMED") + n_content + " " + ScriptLocalization.Get("NOW").ToLower() + ".", new Color32(1, 1, 1, 1), true, true, true, string.Empty);

            }

            // quest_notification_set limits this to one unlock notification per call, taken from
            // the highest index because of the reverse scan.
            if (quests[i].unlockTime > 0 && !quest_notification_set)
            {

                TimeSpan n_ts = Functions.FromUnixTime(quests[i].unlockTime) - DateTime.UtcNow;
                if (n_ts.TotalMinutes > 0)
                {
                    quest_notification_set = true;
                    Debug.Log(ScriptLocalization.Get("QUEST_AVAILABLE") + ": \"" + quests[i].QuestAttributes.titleLocalized + "\".");
                    // The cast truncates: 90.7 minutes left gives a delay of 90, and under a
                    // minute left gives 0.
                    Notifications.ScheduleLocalNotificationAndroid(Notifications.NotificationUID(), (long)n_ts.TotalMinutes, gamesettings.gameName, ScriptLocalization.Get("QUEST_AVAILABLE") + ": \"" + quests[i].QuestAttributes.titleLocalized + "\".", new Color32(1, 1, 1, 1), true, true, true, string.Empty);
                }

            }
        }
    }


    #endregion


    /// <summary>
    /// Progress of the first active quest as a whole percentage of its target, or 0 when none is
    /// active; e.g. counter 7 of target 20 gives (7/20)*100 = 35, and 25 of 20 is capped at 100.
    /// The target needs to be positive for the division to give a meaningful value.
    /// </summary>
    public int GetCurrentProgress()
    {
        foreach (Quest q in quests)
        {
            if (q.IsActive)
            {
                // Quest.GetType here returns the quest's Quest.Type, not the runtime System.Type,
                // and GetValue maps it to a stats counter; the float cast keeps the fraction
                // before truncation.
                int percent = (int)(((float)(GetValue(q.GetType())) / q.QuestAttributes.target) * 100);
                if (percent > 100) return 100;
                else return percent;
            }

        }
        return 0;
    }
    public int GetCountUnlockedQuest()
    {
        int unlockedCount = 0;
        foreach (Quest q in quests)
        {

            // && binds tighter than ||, so this equals IsUnlocked && (!IsCompleted || IsActive):
            // unlocked quests that are unfinished or finished with the reward still pending.
            if (q.IsUnlocked && !q.IsCompleted || (q.IsUnlocked && q.IsCompleted && q.IsActive))
            {
                unlockedCount++;
            }

        }
        return unlockedCount;
    }

    /// <summary>
    /// Ends the first active, uncompleted quest with no reward: it becomes completed and inactive,
    /// IsDone is left as it was, unlike in AfterSuccessfulQuest, and SetNextQuest picks what
    /// follows.
    /// </summary>
    public void SkipQuest()
    {
        foreach (Quest q in quests)
        {
            if (q.IsActive && !q.IsCompleted)
            {
                q.IsActive = false;
                q.IsCompleted = true;
                SetNextQuest();
                break;
            }
        }
    }

    public List<Quest> GetAllQuests()
    {
        return quests;
    }

    /// <summary>
    /// Copies each quest's flags and unlockTime into the settings' save array at the same index;
    /// the array must hold at least quests.Count entries, which Init arranges. Claim follows this
    /// with gamesettings.SaveAll.
    /// </summary>
    public void SaveData()
    {
        for (int i = 0; i < quests.Count; i++)
        {
            gamesettings.data.quests[i].isCompleted = quests[i].IsCompleted;
            gamesettings.data.quests[i].isDone = quests[i].IsDone;
            gamesettings.data.quests[i].isActive = quests[i].IsActive;
            gamesettings.data.quests[i].unlockTime = quests[i].unlockTime;
        }
    }
    /// <summary>
    /// Inverse of SaveData, run by Init after QuestsResizeCheck has matched the array length to the
    /// quest count.
    /// </summary>
    private void LoadData()
    {
        for (int i = 0; i < quests.Count; i++)
        {
            quests[i].IsCompleted = gamesettings.data.quests[i].isCompleted;
            quests[i].IsDone = gamesettings.data.quests[i].isDone;
            quests[i].IsActive = gamesettings.data.quests[i].isActive;
            quests[i].unlockTime = gamesettings.data.quests[i].unlockTime;
        }
    }

    /// <summary>
    /// Matches the saved array's length to the quest count: growing keeps old entries and fills new
    /// slots with fresh SL_Quest values, e.g. 8 saved and 10 quests fills slots 8 and 9; shrinking
    /// drops the trailing entries and the loop does not run.
    /// </summary>
    private void QuestsResizeCheck()
    {
        if (gamesettings.data.quests.Length != quests.Count)
        {
            SL_Quest[] temparr;
            // Array.Resize replaces the field with a new array, so the old reference is kept to
            // know where the new slots start.
            temparr = gamesettings.data.quests;
            Array.Resize(ref gamesettings.data.quests, quests.Count);
            for (int i = temparr.Length; i < quests.Count; i++)
            {
                gamesettings.data.quests[i] = new SL_Quest();
            }
        }
    }

    /// <summary>
    /// Pays out the first completed, still-active quest: adds its bomb, coin and money rewards,
    /// refreshes the menu bar, deactivates it, saves, logs analytics and chains to SetNextQuest.
    /// Only one quest is claimed per call, and nothing happens when no reward is pending.
    /// </summary>
    public void Claim()
    {
        foreach (Quest q in quests)
        {
            if (q.IsCompleted && q.IsActive)
            {
                QuestAttributes att = q.QuestAttributes;

                gamesettings.data.defusedBombs += att.rewardBombs;
                gamesettings.data.coins += att.rewardCoins;
                Singleton<UiManager>.Instance.menuBar.UpdateCoins(true, true);
                gamesettings.data.money += att.rewardMoney;
                Singleton<UiManager>.Instance.menuBar.UpdateMoney(true, true);

                q.IsCompleted = true;
                q.IsActive = false;

                // State is saved before SetNextQuest runs, so the newly scheduled or activated
                // quest reaches the save array only on a later SaveData.
                SaveData();
                gamesettings.SaveAll();

                Analytics.Instance.logQuestEvent(q.QuestAttributes.descriptionLocalized, Currency.none, 0);

                SetNextQuest();

                if (gamesettings.data.dialogs.showed_notification == -1)
                {
                    gamesettings.data.dialogs.showed_notification = 0;
                }
                break;
            }
        }
    }
    /// <summary>
    /// Marks a quest as reached: completed and done but still active, so its reward waits for Claim
    /// and Update and SetNextQuest do not activate another quest meanwhile; then achievements are
    /// re-checked.
    /// </summary>
    private void AfterSuccessfulQuest(Quest quest)
    {

        quest.IsCompleted = true;
        quest.IsDone = true;

        Singleton<SocialManager>.Instance.CheckCompletedAchievements();
    }


    private List<Quest> GetQuests(Quest.Type type)
    {
        List<Quest> result = new List<Quest>();
        foreach (Quest q in quests)
        {
            if (q != null && q.GetType() == type)
            {
                result.Add(q);
            }
        }
        return result;
    }

    /// <summary>
    /// Advances the chain: schedules an unlock for the next waiting quest, activates the first
    /// unlocked, uncompleted quest if none is active, and zeroes the active quest's counter. When
    /// every quest is completed, quests from index 5 on are reset and index 5 becomes active again,
    /// so the first five run once and the rest repeat.
    /// </summary>
    public Quest SetNextQuest()
    {
        // Runs before the activation pass, which only takes quests with unlockTime 0, so a quest
        // waiting at -1 is timed here rather than activated.
        SetNextUnlockTime();
        bool allCompleted = true;
        bool nextSet = false;
        foreach (Quest q in quests)
        {
            if (q.IsActive)
            {
                nextSet = true;
                break;
            }
        }
        foreach (Quest q in quests)
        {
            // Only a quest already unlocked (unlockTime 0) can be activated directly; a timed one
            // waits for Update.
            if (!q.IsCompleted && !q.IsActive && !nextSet && q.unlockTime == 0)
            {
                q.IsActive = true;
                nextSet = true;
            }

            if (!q.IsCompleted)
            {
                allCompleted = false;
            }


            // SetValue only writes when an active, uncompleted quest has this type, so this in
            // effect zeroes the active quest's counter, including one just activated above.
            SetValue(q.GetType(), 0);
        }
        if (allCompleted)
        {
            Debug.Log("konec");
            // Needs at least six quests; index 5 is activated here, and the reset loop then clears
            // its IsCompleted so the SetValue below can act on it.
            quests[5].IsActive = true;

            for (int i = 5; i < quests.Count; i++)
            {
                quests[i].IsCompleted = false;
            }
            SetValue(quests[5].GetType(), 0);
        }
        return null;
    }

    /// <summary>
    /// Gives the first quest waiting at unlockTime -1 (not completed, not active) an unlock time
    /// 120 minutes out and records it as lastQuestTime; only one quest is scheduled per call.
    /// </summary>
    public void SetNextUnlockTime()
    {
        foreach (Quest q in quests)
        {
            if (!q.IsCompleted && !q.IsActive && q.unlockTime == -1)
            {
                DateTime ndate = DateTime.UtcNow;
                // With a recorded lastQuestTime not yet passed, the new unlock is 120 minutes
                // after it, spacing queued unlocks; e.g. lastQuestTime at now+30 min gives now+150
                // min. If it has passed, or none is recorded, the unlock is now+120 min.
                if (gamesettings.data.lastQuestTime > 0)
                {
                    var nLast = Functions.FromUnixTime(gamesettings.data.lastQuestTime);
                    if ((DateTime.UtcNow - nLast).TotalSeconds > 0)
                    {
                        ndate = ndate.AddMinutes(120);
                        q.unlockTime = Functions.ToUnixTime(ndate);
                        gamesettings.data.lastQuestTime = Functions.ToUnixTime(ndate);
                    }
                    else
                    {
                        nLast = nLast.AddMinutes(120);
                        q.unlockTime = Functions.ToUnixTime(nLast);
                        gamesettings.data.lastQuestTime = Functions.ToUnixTime(nLast);
                    }
                }
                else
                {
                    ndate = ndate.AddMinutes(120);
                    q.unlockTime = Functions.ToUnixTime(ndate);
                    gamesettings.data.lastQuestTime = Functions.ToUnixTime(ndate);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Overwrites the shared stats counter for this type, but only while an active, uncompleted
    /// quest of that type exists; otherwise the call has no effect.
    /// </summary>
    public void SetValue(Quest.Type type, int value)
    {
        foreach (Quest q in quests)
        {
            if (q != null && q.GetType() == type && q.IsActive && !q.IsCompleted)
            {
                switch (type)
                {
                    case Quest.Type.Moves:
                        gamesettings.data.stats.moves = value;
                        break;

                    case Quest.Type.MovesOneGame:
                        gamesettings.data.stats.movesGame = value;
                        break;

                    case Quest.Type.DefuseOneGame:
                        gamesettings.data.stats.defusGame = value;
                        break;

                    case Quest.Type.MetSnipers:
                        gamesettings.data.stats.metSnipers = value;
                        break;

                    case Quest.Type.MetGrenadiers:
                        gamesettings.data.stats.metGrenadiers = value;
                        break;

                    case Quest.Type.Highscore:
                        gamesettings.data.stats.highscore = value;
                        break;

                    case Quest.Type.CarHit:
                        gamesettings.data.stats.carHit = value;
                        break;

                    case Quest.Type.WaterHit:
                        gamesettings.data.stats.waterHit = value;
                        break;

                    case Quest.Type.SniperHit:
                        gamesettings.data.stats.sniperHit = value;
                        break;

                    case Quest.Type.ExplosionHit:
                        gamesettings.data.stats.explosionHit = value;
                        break;

                    case Quest.Type.MinigameSuccess:
                        gamesettings.data.stats.minigameSuccess = value;
                        break;

                    case Quest.Type.BuyEMP:
                        gamesettings.data.stats.buyEMP = value;
                        break;

                    case Quest.Type.UseFlash:
                        gamesettings.data.stats.useFlash = value;
                        break;

                    case Quest.Type.SaveOrBuyMoney:
                        gamesettings.data.stats.saveOrBuyMoney = value;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Reads the stats counter for a quest type; types without a counter return 0.
    /// </summary>
    private int GetValue(Quest.Type type)
    {
        switch (type)
        {
            case Quest.Type.Moves:
                return gamesettings.data.stats.moves;

            case Quest.Type.MovesOneGame:
                return gamesettings.data.stats.movesGame;

            case Quest.Type.DefuseOneGame:
                return gamesettings.data.stats.defusGame;

            case Quest.Type.MetSnipers:
                return gamesettings.data.stats.metSnipers;

            case Quest.Type.MetGrenadiers:
                return gamesettings.data.stats.metGrenadiers;

            case Quest.Type.Highscore:
                return gamesettings.data.stats.highscore;

            case Quest.Type.CarHit:
                return gamesettings.data.stats.carHit;

            case Quest.Type.WaterHit:
                return gamesettings.data.stats.waterHit;

            case Quest.Type.SniperHit:
                return gamesettings.data.stats.sniperHit;

            case Quest.Type.ExplosionHit:
                return gamesettings.data.stats.explosionHit;

            case Quest.Type.MinigameSuccess:
                return gamesettings.data.stats.minigameSuccess;

            case Quest.Type.BuyEMP:
                return gamesettings.data.stats.buyEMP;

            case Quest.Type.UseFlash:
                return gamesettings.data.stats.useFlash;

            case Quest.Type.SaveOrBuyMoney:
                return gamesettings.data.stats.saveOrBuyMoney;

            default:
                return 0;
        }
    }
    /// <summary>
    /// Adds to the type's counter only while a matching quest is active and uncompleted, so events
    /// outside that quest are not counted; the addition repeats for each matching quest in the
    /// list.
    /// </summary>
    public void IncreaseValue(Quest.Type type, int value)
    {
        foreach (Quest q in quests)
        {
            if (q != null && q.GetType() == type && q.IsActive && !q.IsCompleted)
            {
                switch (type)
                {
                    case Quest.Type.Moves:
                        gamesettings.data.stats.moves += value;
                        break;

                    case Quest.Type.MovesOneGame:
                        gamesettings.data.stats.movesGame += value;
                        break;

                    case Quest.Type.DefuseOneGame:
                        gamesettings.data.stats.defusGame += value;
                        break;

                    case Quest.Type.MetSnipers:
                        gamesettings.data.stats.metSnipers += value;
                        break;

                    case Quest.Type.MetGrenadiers:
                        gamesettings.data.stats.metGrenadiers += value;
                        break;

                    case Quest.Type.Highscore:
                        gamesettings.data.stats.highscore += value;
                        break;

                    case Quest.Type.CarHit:
                        gamesettings.data.stats.carHit += value;
                        break;

                    case Quest.Type.WaterHit:
                        gamesettings.data.stats.waterHit += value;
                        break;

                    case Quest.Type.SniperHit:
                        gamesettings.data.stats.sniperHit += value;
                        break;

                    case Quest.Type.ExplosionHit:
                        gamesettings.data.stats.explosionHit += value;
                        break;

                    case Quest.Type.MinigameSuccess:
                        gamesettings.data.stats.minigameSuccess += value;
                        break;

                    case Quest.Type.BuyEMP:
                        gamesettings.data.stats.buyEMP += value;
                        break;

                    case Quest.Type.UseFlash:
                        gamesettings.data.stats.useFlash += value;
                        break;

                    case Quest.Type.SaveOrBuyMoney:
                        gamesettings.data.stats.saveOrBuyMoney += value;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Evaluates every quest type against its counter; the bool results are discarded, and each
    /// check completes at most one quest.
    /// </summary>
    public void CheckAll()
    {
        CheckMoves();
        CheckMovesOneGame();
        CheckDefusOneGame();

        CheckMetSnipers();
        CheckMetGrenadiers();
        CheckHighscore();
        CheckCarHit();
        CheckWaterHit();
        CheckSniperHit();
        CheckExplosionHit();
        CheckMinigameSuccess();
        CheckBuyEMP();
        CheckUseFlash();
        CheckSaveOrBuyMoney();
    }

    /// <summary>
    /// Completes the first active, uncompleted Moves quest whose counter has reached its target,
    /// e.g. moves 50 with target 50 succeeds through &gt;=, and returns whether one was completed.
    /// </summary>
    public bool CheckMoves()
    {
        List<Quest> moveQuests = GetQuests(Quest.Type.Moves);
        foreach (Quest q in moveQuests)
        {
            if (q != null && !q.IsCompleted && q.IsActive)
            {
                if (gamesettings.data.stats.moves >= q.QuestAttributes.target)
                {
                    AfterSuccessfulQuest(q);
                    return true;
                }
            }
        }
        return false;
    }
    public bool CheckMovesOneGame()
    {
        List<Quest> moveQuests = GetQuests(Quest.Type.MovesOneGame);
        foreach (Quest q in moveQuests)
        {
            if (q != null && !q.IsCompleted && q.IsActive)
            {
                if (gamesettings.data.stats.movesGame >= q.QuestAttributes.target)
                {
                    AfterSuccessfulQuest(q);
                    return true;
                }
            }
        }
        return false;
    }

    public bool CheckDefusOneGame()
    {
        List<Quest> moveQuests = GetQuests(Quest.Type.DefuseOneGame);
        foreach (Quest q in moveQuests)
        {
            if (q != null && !q.IsCompleted && q.IsActive)
            {
                if (gamesettings.data.stats.defusGame >= q.QuestAttributes.target)
                {
                    AfterSuccessfulQuest(q);
                    return true;
                }
            }
        }
        return false;
    }

    public bool CheckMetSnipers()
    {
        List<Quest> moveQuests = GetQuests(Quest.Type.MetSnipers);
        foreach (Quest q in moveQuests)
        {
            if (q != null && !q.IsCompleted && q.IsActive)
            {
                if (gamesettings.data.stats.metSnipers >= q.QuestAttributes.target)
                {
                    AfterSuccessfulQuest(q);
                    return true;
                }
            }
        }
        return false;
    }

    public bool CheckMetGrenadiers()
    {
        List<Quest> moveQuests = GetQuests(Quest.Type.MetGrenadiers);
        foreach (Quest q in moveQuests)
        {
            if (q != null && !q.IsCompleted && q.IsActive)
            {
                if (gamesettings.data.stats.metGrenadiers >= q.QuestAttributes.target)
                {
                    AfterSuccessfulQuest(q);
                    return true;
                }
            }
        }
        return false;
    }

    public bool CheckHighscore()
    {
        List<Quest> moveQuests = GetQuests(Quest.Type.Highscore);
        foreach (Quest q in moveQuests)
        {
            if (q != null && !q.IsCompleted && q.IsActive)
            {
                if (gamesettings.data.stats.highscore >= q.QuestAttributes.target)
                {
                    AfterSuccessfulQuest(q);
                    return true;
                }
            }
        }
        return false;
    }

    public bool CheckCarHit()
    {
        List<Quest> moveQuests = GetQuests(Quest.Type.CarHit);
        foreach (Quest q in moveQuests)
        {
            if (q != null && !q.IsCompleted && q.IsActive)
            {
                if (gamesettings.data.stats.carHit >= q.QuestAttributes.target)
                {
                    AfterSuccessfulQuest(q);
                    return true;
                }
            }
        }
        return false;
    }

    public bool CheckWaterHit()
    {
        List<Quest> moveQuests = GetQuests(Quest.Type.WaterHit);
        foreach (Quest q in moveQuests)
        {
            if (q != null && !q.IsCompleted && q.IsActive)
            {
                if (gamesettings.data.stats.waterHit >= q.QuestAttributes.target)
                {
                    AfterSuccessfulQuest(q);
                    return true;
                }
            }
        }
        return false;
    }

    public bool CheckSniperHit()
    {
        List<Quest> moveQuests = GetQuests(Quest.Type.SniperHit);
        foreach (Quest q in moveQuests)
        {
            if (q != null && !q.IsCompleted && q.IsActive)
            {
                if (gamesettings.data.stats.sniperHit >= q.QuestAttributes.target)
                {
                    AfterSuccessfulQuest(q);
                    return true;
                }
            }
        }
        return false;
    }

    public bool CheckExplosionHit()
    {
        List<Quest> moveQuests = GetQuests(Quest.Type.ExplosionHit);
        foreach (Quest q in moveQuests)
        {
            if (q != null && !q.IsCompleted && q.IsActive)
            {
                if (gamesettings.data.stats.explosionHit >= q.QuestAttributes.target)
                {
                    AfterSuccessfulQuest(q);
                    return true;
                }
            }
        }
        return false;
    }

    public bool CheckMinigameSuccess()
    {
        List<Quest> moveQuests = GetQuests(Quest.Type.MinigameSuccess);
        foreach (Quest q in moveQuests)
        {
            if (q != null && !q.IsCompleted && q.IsActive)
            {
                if (gamesettings.data.stats.minigameSuccess >= q.QuestAttributes.target)
                {
                    AfterSuccessfulQuest(q);
                    return true;
                }
            }
        }
        return false;
    }

    public bool CheckBuyEMP()
    {
        List<Quest> moveQuests = GetQuests(Quest.Type.BuyEMP);
        foreach (Quest q in moveQuests)
        {
            if (q != null && !q.IsCompleted && q.IsActive)
            {
                if (gamesettings.data.stats.buyEMP >= q.QuestAttributes.target)
                {
                    AfterSuccessfulQuest(q);
                    return true;
                }
            }
        }
        return false;
    }

    public bool CheckUseFlash()
    {
        List<Quest> moveQuests = GetQuests(Quest.Type.UseFlash);
        foreach (Quest q in moveQuests)
        {
            if (q != null && !q.IsCompleted && q.IsActive)
            {
                if (gamesettings.data.stats.useFlash >= q.QuestAttributes.target)
                {
                    AfterSuccessfulQuest(q);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returning right after AfterSuccessfulQuest stops at the first success; a second matching
    /// quest would wait for the next check.
    /// </summary>
    public bool CheckSaveOrBuyMoney()
    {
        List<Quest> moveQuests = GetQuests(Quest.Type.SaveOrBuyMoney);
        foreach (Quest q in moveQuests)
        {
            if (q != null && !q.IsCompleted && q.IsActive)
            {
                if (gamesettings.data.stats.saveOrBuyMoney >= q.QuestAttributes.target)
                {
                    AfterSuccessfulQuest(q);
                    return true;
                }
            }
        }
        return false;
    }

}
