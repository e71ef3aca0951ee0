/*
 * Reports gameplay events to a GoogleAnalyticsV4 component and, for the tutorial, level-done,
 * convert and purchase events, also to Unity Analytics as custom events. Awake puts the component
 * in a static field read through Instance, and Start dispatches pending hits. Every event built
 * here carries the same two custom dimensions: slot 1 holds the dpad-implicit option with a text
 * prefix, and slot 2 holds the player ID, both read from GameSettings at call time. Level numbers
 * are sent one-based by adding 1 to GameMaster.level. The log methods read the GameSettings,
 * GameMaster and RankPreferences singletons, so those must exist when they are called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class Analytics : MonoBehaviour
{
    /// <summary>
    /// Null until an Awake has run; each Awake overwrites it, so with several components the last
    /// one to wake is the one returned.
    /// </summary>
    static Analytics instance; 

    public GoogleAnalyticsV4 googleAnalytics;
   

    public static Analytics Instance
    {
        get
        {
            return instance;
        }
    }

    void Start ( )
    {
        // Called once, when the component starts.
        googleAnalytics.DispatchHits();
    }

    void Awake ( )
    {
        instance = this; 
    }

    public void logStartEvent ( )
    {
       	// logStartEvent and logCloseEvent start and stop a session on the component; no event hit
       	// is built.
       	googleAnalytics.StartSession();
    }

    public void logCloseEvent ( )
    {
        googleAnalytics.StopSession();
    }

    public void logScreenEvent ( string screenName )
    {
        googleAnalytics.LogScreen(screenName);
    }

    public void logRedeemEvent ( string redeemCode )
    {
        Debug.Log("logRedeemEvent " + redeemCode);

        // The redeem code is used as both action and label, and the event value is the running
        // total of defused bombs.
        googleAnalytics.LogEvent(new EventHitBuilder()
            .SetEventCategory("RedeemEvent")
            .SetEventAction(redeemCode)
            .SetEventLabel(redeemCode)
            .SetCustomDimension(1, "dPadImplicit-" + Singleton<GameSettings>.Instance.data.options.dpadImplicit.ToString())
            .SetCustomDimension(2, Singleton<GameSettings>.Instance.data.playerID.ToString())
            .SetEventValue(Singleton<GameMaster>.Instance.totalDefusedBombs)
        );
    }

    public void logDeathEvent  ( string deathType )
    {
        // A zero-based level 0 is logged and sent as "Level-1".
        Debug.Log("logDeathEvent " + (Singleton<GameMaster>.Instance.level + 1).ToString());
        
        googleAnalytics.LogEvent(new EventHitBuilder()
            .SetEventCategory("DeathEvent")
            .SetEventAction("Level-" + (Singleton<GameMaster>.Instance.level + 1).ToString())
            .SetEventLabel(deathType)
            .SetCustomDimension(1, "dPadImplicit-" + Singleton<GameSettings>.Instance.data.options.dpadImplicit.ToString())
            .SetCustomDimension(2, Singleton<GameSettings>.Instance.data.playerID.ToString())
            .SetEventValue(Singleton<GameMaster>.Instance.totalDefusedBombs)
        );
    }

    public void logInjureEvent(string injureType)
    {
        // Writes only to the console; no hit or custom event is sent.
        Debug.Log("logInjureEvent " + (Singleton<GameMaster>.Instance.level + 1).ToString());
    }

    public void logTutorialEvent ( TutorialManager.State state )
    {
        Debug.Log("logTutorialEvent " + state.ToString());
        
        // The tutorial state's name is both action and label, and the value is always 0.
        googleAnalytics.LogEvent(new EventHitBuilder()
            .SetEventCategory("TutorialEvent")
            .SetEventAction(state.ToString())
            .SetEventLabel(state.ToString())
            .SetCustomDimension(1, "dPadImplicit-" + Singleton<GameSettings>.Instance.data.options.dpadImplicit.ToString())
            .SetCustomDimension(2, Singleton<GameSettings>.Instance.data.playerID.ToString())
            .SetEventValue(0)
        );

        // The same state name also goes to Unity Analytics under the key "state".
        UnityEngine.Analytics.Analytics.CustomEvent("TutorialEvent", new Dictionary<string, object>
        {
           {"state", state.ToString()}
        });
    }

    public void logLevelDoneEvent ( )
    {
        Debug.Log("logLevelDoneEvent " + (Singleton<GameMaster>.Instance.level + 1).ToString());

        // The label records the controls option with a "dpad-" prefix, and the value is the
        // one-based level, so level 4 sends action "Level-5" and value 5.
        googleAnalytics.LogEvent(new EventHitBuilder()
            .SetEventCategory("LevelDoneEvent")
            .SetEventAction("Level-" + (Singleton<GameMaster>.Instance.level + 1).ToString())
            .SetEventLabel("dpad-" + Singleton<GameSettings>.Instance.data.options.controls.ToString())
            .SetCustomDimension(1, "dPadImplicit-" + Singleton<GameSettings>.Instance.data.options.dpadImplicit.ToString())
            .SetCustomDimension(2, Singleton<GameSettings>.Instance.data.playerID.ToString())
            .SetEventValue(Singleton<GameMaster>.Instance.level+1)
        );

        // Unity Analytics receives the same one-based level as a number.
        UnityEngine.Analytics.Analytics.CustomEvent("LevelDoneEvent", new Dictionary<string, object>
        {
           {"level", (Singleton<GameMaster>.Instance.level+1)}
        });
    }

    public void logRankEvent  ( )
    {
        Debug.Log("logRankEvent " + Singleton<RankPreferences>.Instance.currentRank.ToString());

        // The current rank's text form is both action and label, and its integer cast is the
        // value.
        googleAnalytics.LogEvent(new EventHitBuilder()
            .SetEventCategory("RankEvent")
            .SetEventAction(Singleton<RankPreferences>.Instance.currentRank.ToString())
            .SetEventLabel(Singleton<RankPreferences>.Instance.currentRank.ToString())
            .SetCustomDimension(1, "dPadImplicit-" + Singleton<GameSettings>.Instance.data.options.dpadImplicit.ToString())
            .SetCustomDimension(2, Singleton<GameSettings>.Instance.data.playerID.ToString())
            .SetEventValue((int)Singleton<RankPreferences>.Instance.currentRank)
        );
    }

    public void logMinigameEvent ( string type, int difficulty, bool success)
    {
        Debug.Log("logMinigameEvent " + type.ToString());

        // The action joins the type and the success flag, so type "X" with success true gives
        // "X-True"; difficulty 3 gives label "difficulty-3" and value 3.
        googleAnalytics.LogEvent(new EventHitBuilder()
            .SetEventCategory("MinigameEvent")
            .SetEventAction(type + "-" + success.ToString())
            .SetEventLabel("difficulty-" + difficulty.ToString())
            .SetCustomDimension(1, "dPadImplicit-" + Singleton<GameSettings>.Instance.data.options.dpadImplicit.ToString())
            .SetCustomDimension(2, Singleton<GameSettings>.Instance.data.playerID.ToString())
            .SetEventValue(difficulty)
        );
    }

    public void logStoreEvent  ( string name, int price )
    {
        Debug.Log("logStoreEvent " + name.ToString());

        googleAnalytics.LogEvent(new EventHitBuilder()
            .SetEventCategory("StoreEvent")
            .SetEventAction(name)
            .SetEventLabel(Singleton<RankPreferences>.Instance.currentRank.ToString())
            .SetCustomDimension(1, "dPadImplicit-" + Singleton<GameSettings>.Instance.data.options.dpadImplicit.ToString())
            .SetCustomDimension(2, Singleton<GameSettings>.Instance.data.playerID.ToString())
            .SetEventValue(price)
        );

         // Also logs a transaction whose ID joins "STORE_", the player ID, "_", the timer's
         // current milliseconds, "_00" and the item name; player 7 at 1234 ms buying "Hat" gives
         // "STORE_7_1234_00Hat". Revenue is the price, with tax and shipping fixed at 0.
         googleAnalytics.LogTransaction(new TransactionHitBuilder().SetTransactionID("STORE_" + Singleton<GameSettings>.Instance.data.playerID + "_" + GameTimer.instance.currentTimeMS + "_00" + name).SetAffiliation(name).SetRevenue(price).SetTax(0).SetShipping(0));
    }

    public void logConvertEvent ( string name )
    {
        Debug.Log("logConvertEvent " + name.ToString());

        // The label is the current rank, and the value is the stored converted-money amount cast
        // to int.
        googleAnalytics.LogEvent(new EventHitBuilder()
            .SetEventCategory("ConvertEvent")
            .SetEventAction(name)
            .SetEventLabel(Singleton<RankPreferences>.Instance.currentRank.ToString())
            .SetCustomDimension(1, "dPadImplicit-" + Singleton<GameSettings>.Instance.data.options.dpadImplicit.ToString())
            .SetCustomDimension(2, Singleton<GameSettings>.Instance.data.playerID.ToString())
            .SetEventValue((int)Singleton<GameSettings>.Instance.data.convertedMoney)
        );

        UnityEngine.Analytics.Analytics.CustomEvent("ConvertEvent", new Dictionary<string, object>
        {
            {"name", name }
        });
    }

    public void logPurchaseEvent ( string name, Currency currency, int price )
    {
        Debug.Log("logPurchaseEvent " + name.ToString());
        
        // The currency is the label and the price the value; the same three fields also go to
        // Unity Analytics below.
        googleAnalytics.LogEvent(new EventHitBuilder()
            .SetEventCategory("PurchaseEvent")
            .SetEventAction(name)
            .SetEventLabel(currency.ToString())
            .SetCustomDimension(1, "dPadImplicit-" + Singleton<GameSettings>.Instance.data.options.dpadImplicit.ToString())
            .SetCustomDimension(2, Singleton<GameSettings>.Instance.data.playerID.ToString())
            .SetEventValue(price)
        );

        UnityEngine.Analytics.Analytics.CustomEvent("PurchaseEvent", new Dictionary<string, object>
        {
            {"name", name.ToString() },
             {"price", (price)},
             {"currency", currency.ToString()}
         });
    }

    public void logFacebookEvent ( )
    {
        Debug.Log("logFacebookEvent");

        // This event has an empty action and label and a value of 0, so only the category and
        // dimensions tell it apart.
        googleAnalytics.LogEvent(new EventHitBuilder()
            .SetEventCategory("FacebookEvent")
            .SetEventAction(string.Empty)
            .SetEventLabel(string.Empty)
            .SetCustomDimension(1, "dPadImplicit-" + Singleton<GameSettings>.Instance.data.options.dpadImplicit.ToString())
            .SetCustomDimension(2, Singleton<GameSettings>.Instance.data.playerID.ToString())
            .SetEventValue(0)
        );
    }

    public void logQuestEvent(string name,Currency currency, int price)
    {
        Debug.Log("logQuestEvent " + name.ToString());

        // Same shape as the purchase event, but sent only to the GoogleAnalyticsV4 component.
        googleAnalytics.LogEvent(new EventHitBuilder()
            .SetEventCategory("QuestEvent")
            .SetEventAction(name)
            .SetEventLabel(currency.ToString())
            .SetCustomDimension(1, "dPadImplicit-" + Singleton<GameSettings>.Instance.data.options.dpadImplicit.ToString())
            .SetCustomDimension(2, Singleton<GameSettings>.Instance.data.playerID.ToString())
            .SetEventValue(price)
        );
    }

    public void logPopupEvent ( string name )
    {
        Debug.Log("logPopupEvent " + name.ToString());

        // The popup name is the action, with an empty label and a zero value.
        googleAnalytics.LogEvent(new EventHitBuilder()
            .SetEventCategory("PopupEvent")
            .SetEventAction(name)
            .SetEventLabel(string.Empty)
            .SetCustomDimension(1, "dPadImplicit-" + Singleton<GameSettings>.Instance.data.options.dpadImplicit.ToString())
            .SetCustomDimension(2, Singleton<GameSettings>.Instance.data.playerID.ToString())
            .SetEventValue(0)
        );
    }
}
