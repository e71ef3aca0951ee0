/*
 * Maps each PowerUp type to an inspector-filled list of per-level settings, and reads or advances
 * the player's level for that type from the saved data in GameSettings. The saved powerups array
 * gives each type an index into its matching list. GetPowerUpValue, GetPowerUpRange and
 * GetPowerUpSettings use that index to pick an entry, and LevelUp raises it while a next entry
 * exists. The two count methods compare purchased levels with available ones. Every lookup scans
 * the saved array for the first entry of the requested type and falls back to a fixed default when
 * none matches.
 */
using System.Collections.Generic;

/// <summary>
/// One level of a power-up; its position in a list is its level. Serializable so the lists below
/// can be filled in the Unity inspector.
/// </summary>
[System.Serializable]
public class PowerUpSettings
{
    public PowerUp type;
    /// <summary>
    /// Returned by GetPowerUpValue when this entry is the saved level.
    /// </summary>
    public float value;
    /// <summary>
    /// Returned by GetPowerUpRange when this entry is the saved level.
    /// </summary>
    public float range;
    public int readableFormat;
}

public class PowerUpManager : Singleton<PowerUpManager>
{

    /// <summary>
    /// One list per PowerUp type, chosen by the switches below. Entry 0 is the starting level and
    /// each later entry is one purchasable upgrade, which is how GetAllPowerUpsCount and
    /// GetBoughtPowerUpsCount count them.
    /// </summary>
    public List<PowerUpSettings> SniperSlowdownSettings;
    public List<PowerUpSettings> CarsSlowdownSettings;
    public List<PowerUpSettings> BarrelSlowdownSettings;
    public List<PowerUpSettings> BombMalfunctionSettings;
    public List<PowerUpSettings> FasterDefusSettings;
    public List<PowerUpSettings> MoreMoneyCoinsSettings;
    public List<PowerUpSettings> MoreTimeCoinsSettings;
    public List<PowerUpSettings> MagnetSettings;
    public List<PowerUpSettings> GrenadierSlowdownSettings;
    public List<PowerUpSettings> FuseTimeBonusSettings;
    public List<PowerUpSettings> SniperShorterRangeSettings;

    public void Awake()
    {
        // Awake runs before any Start in the scene, so setup code in Start can already rely on the
        // instance being set.
        Singleton<PowerUpManager>.instance = this;
    }

    /// <summary>
    /// Returns the settings list for a type without touching saved data. Any PowerUp value not
    /// named in the switch gets null, so callers must check before using Count or indexing.
    /// </summary>
    public List<PowerUpSettings> GetList(PowerUp type)
    {
        switch (type)
        {
            case PowerUp.SniperSlowdown:
                return SniperSlowdownSettings;
            case PowerUp.CarsSlowdown:
                return CarsSlowdownSettings;
            case PowerUp.BarrelSlowdown:
                return BarrelSlowdownSettings;
            case PowerUp.BombMalfunction:
                return BombMalfunctionSettings;
            case PowerUp.FasterDefus:
                return FasterDefusSettings;
            case PowerUp.MoreMoneyCoins:
                return MoreMoneyCoinsSettings;
            case PowerUp.MoreTimeCoins:
                return MoreTimeCoinsSettings;
            case PowerUp.Magnet:
                return MagnetSettings;
            case PowerUp.GrenadierSlowdown:
                return GrenadierSlowdownSettings;
            case PowerUp.FuseTimeBonus:
                return FuseTimeBonusSettings;
            case PowerUp.SniperShorterRange:
                return SniperShorterRangeSettings;
        }

        return null;
    }

    /// <summary>
    /// Returns the value at the player's saved level for the type. Example: a saved index of 2 for
    /// Magnet returns MagnetSettings[2].value. A type with no saved entry returns 1. A saved index
    /// outside its list throws, so the saved index must stay below the list's Count, which LevelUp
    /// keeps.
    /// </summary>
    public float GetPowerUpValue(PowerUp type)
    {
        // Stays 1 if the matched type has no case in the switch.
        float value = 1;
        for (int i = 0; i < Singleton<GameSettings>.Instance.data.powerups.Length; i++)
        {
            // The saved array is scanned in order, and the first entry whose powerup equals type
            // decides the result; later entries of the same type are never read.
            if (Singleton<GameSettings>.Instance.data.powerups[i].powerup.Equals(type))
            {
                switch (type)
                {
                    case PowerUp.SniperSlowdown:
                        value = SniperSlowdownSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].value;
                        break;
                    case PowerUp.CarsSlowdown:
                        value = CarsSlowdownSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].value;
                        break;
                    case PowerUp.BarrelSlowdown:
                        value = BarrelSlowdownSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].value;
                        break;
                    case PowerUp.BombMalfunction:
                        value = BombMalfunctionSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].value;
                        break;
                    case PowerUp.FasterDefus:
                        value = FasterDefusSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].value;
                        break;
                    case PowerUp.MoreMoneyCoins:
                        value = MoreMoneyCoinsSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].value;
                        break;
                    case PowerUp.MoreTimeCoins:
                        value = MoreTimeCoinsSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].value;
                        break;
                    case PowerUp.Magnet:
                        value = MagnetSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].value;
                        break;
                    case PowerUp.GrenadierSlowdown:
                        value = GrenadierSlowdownSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].value;
                        break;
                    case PowerUp.FuseTimeBonus:
                        value = FuseTimeBonusSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].value;
                        break;
                    case PowerUp.SniperShorterRange:
                        value = SniperShorterRangeSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].value;
                        break;
                }

                return value;
            }
        }

        return 1;
    }

    /// <summary>
    /// Same lookup as GetPowerUpValue but reads range. It gives 0 instead of 1 when the type has no
    /// saved entry or no switch case.
    /// </summary>
    public float GetPowerUpRange(PowerUp type) // Range limit
    {
        float range = 0;
        for (int i = 0; i < Singleton<GameSettings>.Instance.data.powerups.Length; i++)
        {
            if (Singleton<GameSettings>.Instance.data.powerups[i].powerup.Equals(type))
            {
                switch (type)
                {
                    case PowerUp.SniperSlowdown:
                        range = SniperSlowdownSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].range;
                        break;
                    case PowerUp.CarsSlowdown:
                        range = CarsSlowdownSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].range;
                        break;
                    case PowerUp.BarrelSlowdown:
                        range = BarrelSlowdownSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].range;
                        break;
                    case PowerUp.BombMalfunction:
                        range = BombMalfunctionSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].range;
                        break;
                    case PowerUp.FasterDefus:
                        range = FasterDefusSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].range;
                        break;
                    case PowerUp.MoreMoneyCoins:
                        range = MoreMoneyCoinsSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].range;
                        break;
                    case PowerUp.MoreTimeCoins:
                        range = MoreTimeCoinsSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].range;
                        break;
                    case PowerUp.Magnet:
                        range = MagnetSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].range;
                        break;
                    case PowerUp.GrenadierSlowdown:
                        range = GrenadierSlowdownSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].range;
                        break;
                    case PowerUp.FuseTimeBonus:
                        range = FuseTimeBonusSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].range;
                        break;
                    case PowerUp.SniperShorterRange:
                        range = SniperShorterRangeSettings[Singleton<GameSettings>.Instance.data.powerups[i].index].range;
                        break;
                }

                return range;
            }
        }

        return 0;
    }

    /// <summary>
    /// Advances the saved level by one if the type's list has an entry after the current one, and
    /// reports whether it did. It changes the GameSettings data in place and nothing here persists
    /// it. Example: with 3 entries, index 1 passes 3 &gt; 2 and becomes 2; at index 2, 3 &gt; 3
    /// fails and the method returns false. A type with no saved entry also returns false.
    /// </summary>
    public bool LevelUp(PowerUp type)
    {
        for (int i = 0; i < Singleton<GameSettings>.Instance.data.powerups.Length; i++)
        {
            if (Singleton<GameSettings>.Instance.data.powerups[i].powerup.Equals(type))
            {
                if (Singleton<GameSettings>.Instance.data.powerups[i].powerup.Equals(type))
                {
                    switch (type)
                    {
                        case PowerUp.SniperSlowdown:
                            if (SniperSlowdownSettings.Count > Singleton<GameSettings>.Instance.data.powerups[i].index + 1)
                            {
                                // Writing through powerups[i] updates the stored array element, so
                                // GetPowerUpValue and GetPowerUpRange see the new level on their
                                // next call.
                                Singleton<GameSettings>.Instance.data.powerups[i].index++;
                                return true;
                            }
                            // Leaves only the switch. The loop goes on to any later saved entry of
                            // the same type before false is returned.
                            break;
                        case PowerUp.CarsSlowdown:
                            if (CarsSlowdownSettings.Count > Singleton<GameSettings>.Instance.data.powerups[i].index + 1)
                            {
                                Singleton<GameSettings>.Instance.data.powerups[i].index++;
                                return true;
                            }
                            break;
                        case PowerUp.BarrelSlowdown:
                            if (BarrelSlowdownSettings.Count > Singleton<GameSettings>.Instance.data.powerups[i].index + 1)
                            {
                                Singleton<GameSettings>.Instance.data.powerups[i].index++;
                                return true;
                            }
                            break;
                        case PowerUp.BombMalfunction:
                            if (BombMalfunctionSettings.Count > Singleton<GameSettings>.Instance.data.powerups[i].index + 1)
                            {
                                Singleton<GameSettings>.Instance.data.powerups[i].index++;
                                return true;
                            }
                            break;
                        case PowerUp.FasterDefus:
                            if (FasterDefusSettings.Count > Singleton<GameSettings>.Instance.data.powerups[i].index + 1)
                            {
                                Singleton<GameSettings>.Instance.data.powerups[i].index++;
                                return true;
                            }
                            break;
                        case PowerUp.MoreMoneyCoins:
                            if (MoreMoneyCoinsSettings.Count > Singleton<GameSettings>.Instance.data.powerups[i].index + 1)
                            {
                                Singleton<GameSettings>.Instance.data.powerups[i].index++;
                                return true;
                            }
                            break;
                        case PowerUp.MoreTimeCoins:
                            if (MoreTimeCoinsSettings.Count > Singleton<GameSettings>.Instance.data.powerups[i].index + 1)
                            {
                                Singleton<GameSettings>.Instance.data.powerups[i].index++;
                                return true;
                            }
                            break;
                        case PowerUp.Magnet:
                            if (MagnetSettings.Count > Singleton<GameSettings>.Instance.data.powerups[i].index + 1)
                            {
                                Singleton<GameSettings>.Instance.data.powerups[i].index++;
                                return true;
                            }
                            break;
                        case PowerUp.GrenadierSlowdown:
                            if (GrenadierSlowdownSettings.Count > Singleton<GameSettings>.Instance.data.powerups[i].index + 1)
                            {
                                Singleton<GameSettings>.Instance.data.powerups[i].index++;
                                return true;
                            }
                            break;
                        case PowerUp.FuseTimeBonus:
                            if (FuseTimeBonusSettings.Count > Singleton<GameSettings>.Instance.data.powerups[i].index + 1)
                            {
                                Singleton<GameSettings>.Instance.data.powerups[i].index++;
                                return true;
                            }
                            break;
                        case PowerUp.SniperShorterRange:
                            if (SniperShorterRangeSettings.Count > Singleton<GameSettings>.Instance.data.powerups[i].index + 1)
                            {
                                Singleton<GameSettings>.Instance.data.powerups[i].index++;
                                return true;
                            }
                            break;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Counts purchasable upgrades over all lists as Count - 1 each, since entry 0 is the starting
    /// level. Example: lists of 4, 3 and 1 entries give 3 + 2 + 0 = 5.
    /// </summary>
    public int GetAllPowerUpsCount()
    {
        int count = 0;
        count += SniperSlowdownSettings.Count - 1;
        count += CarsSlowdownSettings.Count - 1;
        count += BarrelSlowdownSettings.Count - 1;
        count += BombMalfunctionSettings.Count - 1;
        count += FasterDefusSettings.Count - 1;
        count += MoreMoneyCoinsSettings.Count - 1;
        count += MoreTimeCoinsSettings.Count - 1;
        count += MagnetSettings.Count - 1;
        count += GrenadierSlowdownSettings.Count - 1;
        count += SniperShorterRangeSettings.Count - 1;

        // Only FuseTimeBonusSettings is checked for emptiness, so an empty FuseTimeBonusSettings
        // adds 0 rather than -1.
        if (FuseTimeBonusSettings.Count > 0)
        {
            count += FuseTimeBonusSettings.Count - 1;
        }

        return count;
    }

    /// <summary>
    /// Sums every saved index. Because index 0 is the starting level, each index is the number of
    /// upgrades taken for that entry, which matches how GetAllPowerUpsCount counts the available
    /// ones. Example: indexes 2, 1 and 0 give 3.
    /// </summary>
    public int GetBoughtPowerUpsCount()
    {
        int count = 0;
        for (int i = 0; i < Singleton<GameSettings>.Instance.data.powerups.Length; i++)
        {
            count += Singleton<GameSettings>.Instance.data.powerups[i].index;
        }
        return count;
    }

    /// <summary>
    /// Returns the first saved entry for the type, or a newly constructed SL_PowerUps when the type
    /// is absent, so the result is never null.
    /// </summary>
    public SL_PowerUps GetPowerUpData(PowerUp type)
    {
        for (int i = 0; i < Singleton<GameSettings>.Instance.data.powerups.Length; i++)
        {
            if (Singleton<GameSettings>.Instance.data.powerups[i].powerup.Equals(type))
            {
                return Singleton<GameSettings>.Instance.data.powerups[i];
            }
        }

        return new SL_PowerUps();
    }

    /// <summary>
    /// Returns the settings for a given level rather than the saved one, but only for types that
    /// have a saved entry. Otherwise, and when the list is null or level is not below its Count, it
    /// returns null. level must be zero or more, since the checks compare it only with Count.
    /// </summary>
    public PowerUpSettings GetPowerUpSettings(PowerUp type, int level)
    {
        for (int i = 0; i < Singleton<GameSettings>.Instance.data.powerups.Length; i++)
        {
            if (Singleton<GameSettings>.Instance.data.powerups[i].powerup.Equals(type))
            {
                // Here the saved entry only gates the lookup; unlike the value and range lookups,
                // its index is not used to pick the entry.
                switch (type)
                {
                    case PowerUp.SniperSlowdown:
                        if (SniperSlowdownSettings != null && level < SniperSlowdownSettings.Count)
                            return SniperSlowdownSettings[level];
                        else
                            return null;
                    case PowerUp.CarsSlowdown:
                        if (CarsSlowdownSettings != null && level < CarsSlowdownSettings.Count)
                            return CarsSlowdownSettings[level];
                        else
                            return null;
                    case PowerUp.BarrelSlowdown:
                        if (BarrelSlowdownSettings != null && level < BarrelSlowdownSettings.Count)
                            return BarrelSlowdownSettings[level];
                        else
                            return null;
                    case PowerUp.BombMalfunction:
                        if (BombMalfunctionSettings != null && level < BombMalfunctionSettings.Count)
                            return BombMalfunctionSettings[level];
                        else
                            return null;
                    case PowerUp.FasterDefus:
                        if (FasterDefusSettings != null && level < FasterDefusSettings.Count)
                            return FasterDefusSettings[level];
                        else
                            return null;
                    case PowerUp.MoreMoneyCoins:
                        if (MoreMoneyCoinsSettings != null && level < MoreMoneyCoinsSettings.Count)
                            return MoreMoneyCoinsSettings[level];
                        else
                            return null;
                    case PowerUp.MoreTimeCoins:
                        if (MoreTimeCoinsSettings != null && level < MoreTimeCoinsSettings.Count)
                            return MoreTimeCoinsSettings[level];
                        else
                            return null;
                    case PowerUp.Magnet:
                        if (MagnetSettings != null && level < MagnetSettings.Count)
                            return MagnetSettings[level];
                        else
                            return null;
                    case PowerUp.GrenadierSlowdown:
                        if (GrenadierSlowdownSettings != null && level < GrenadierSlowdownSettings.Count)
                            return GrenadierSlowdownSettings[level];
                        else
                            return null;
                    case PowerUp.FuseTimeBonus:
                        if (FuseTimeBonusSettings != null && level < FuseTimeBonusSettings.Count)
                            return FuseTimeBonusSettings[level];
                        else
                            return null;
                    case PowerUp.SniperShorterRange:
                        if (SniperShorterRangeSettings != null && level < SniperShorterRangeSettings.Count)
                            return SniperShorterRangeSettings[level];
                        else
                            return null;
                }
            }
        }

        return null;
    }


    /// <summary>
    /// Example: a list of 3 entries gives true for levels 0 to 2 and false for 3. Every level gives
    /// false when the type has no saved entry or its list is null.
    /// </summary>
    public bool IsPowerUpExist(PowerUp type, int level)
    {
        if (GetPowerUpSettings(type, level) == null)
            return false;

        return true;
    }
}
