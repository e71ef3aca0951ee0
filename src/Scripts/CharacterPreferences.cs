/*
 * Holds per-character tuning and works out each character's shop state and the current heart count
 * from the saved game in GameSettings.data. Entries in characterSettings are read by the same
 * index as data.characters and data.characterEquipped, so the two lists must stay in the same
 * order.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterPreferences : Singleton<CharacterPreferences>
{
    [System.Serializable]
    public class CurrencySettings
    {
        public Currency currency;
        public int value;
    }

    [System.Serializable]
    public class CharacterSettings
    {
        public int rank;
        public int hearts;
        public int smallSalePercent = 0;
        public int bigSalePercent = 0;
        public int bigSaleCheckpoint = 0;
        public CurrencySettings price;
        public CurrencySettings earlyPrice;
    }

    public List<CharacterSettings> characterSettings = new List<CharacterSettings>();

    /// <summary>
    /// A value of zero or more makes currentMaxHealth use that character instead of the equipped
    /// one; -1 means none.
    /// </summary>
    public int tryingIndex = -1;
    public int currentMaxHealth
    {
        get
        {
            if (tryingIndex >= 0)
            {
                return characterSettings[tryingIndex].hearts;
            }
            return characterSettings[(int)Singleton<GameSettings>.Instance.data.characterEquipped].hearts;
        }        
    }

    public enum StateType
    {
        UnEquipped,
        Equipped,
        Bought,
        Unlocked,
        EarlyAccess,
        NeedPrevious,
        Locked
    }

    /// <summary>
    /// The checks run in a fixed order and the first match wins. Example: saved rank 3, required
    /// rank 4, previous character bought: 3 + 1 &gt;= 4 gives Unlocked. With a required rank of 5
    /// it falls through to EarlyAccess instead.
    /// </summary>
    public StateType State(int index)
    {
        if (index == (int)Singleton<GameSettings>.Instance.data.characterEquipped)
        {
            if (Singleton<SkinPreferences>.Instance.IsSkinEquipped())
                return StateType.UnEquipped;

            return StateType.Equipped;
        }

        if ((int)Singleton<GameSettings>.Instance.data.characters[index].bought == 1)
            return StateType.Bought;
        
        if ((int)Singleton<GameSettings>.Instance.data.rank + 1 >= characterSettings[index].rank &&
            index - 1 >= 0 && (int)Singleton<GameSettings>.Instance.data.characters[index - 1].bought == 1)
            return StateType.Unlocked;
                                   
        if(index -1 >= 0 && (int)Singleton<GameSettings>.Instance.data.characters[index - 1].bought == 1)
            return StateType.EarlyAccess;

        if (index - 2 >= 0 && (int)Singleton<GameSettings>.Instance.data.characters[index - 2].bought == 1)
            return StateType.NeedPrevious;

        return StateType.Locked;        
    }
}
