/*
 * Looks up skin configuration and tracks which skin is worn. The Settings entries, found by
 * SkinType or by id and null when none match, supply sprites and a localized name. The saved list
 * in GameSettings holds SL_Skins records whose isEquipped flag is 1 or 0. Equip sets that flag on
 * records of one type and clears it on all others.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class SkinPreferences : Singleton<SkinPreferences>
{
    /// <summary>
    /// Dohledatelný typ hráče
    /// </summary>
    [Serializable]
    public enum SkinType
    {
        Beefeater = 0,
        Stig = 1,
        Pilot = 2,
        Naked = 3,
        Scheriff = 4,
        Swat = 5,
    }

    /// <summary>
    /// Nastavení hráče
    /// </summary>
    [Serializable]
    public class Settings
    {
        public SkinType type;
        public string localizationKey;

        public string LocalizedName
        {
            // Resolved through I2 Localization on every read, so it follows the current language.
            get { return ScriptLocalization.Get(localizationKey); }
        }

        public Sprite render;
        public Sprite storeRender;
        /// <summary>
        /// Matched by GetSettings(int) and separate from the SkinType value, which GetEquippedSkin
        /// returns instead.
        /// </summary>
        public int id;

        //this is shown ONLY on leaderboards
        public Sprite leaderboardRender;
    }

    public List<Settings> settings = new List<Settings>();

    /// <summary>
    /// Vrací nastavení skinu
    /// </summary>
    /// <returns>GetSettings</returns>
    public SkinPreferences.Settings GetSettings(SkinType type)
    {
        // Returns the first match, so a duplicate type shadows later entries.
        for (int i = 0; i < settings.Count; i++)
        {
            if (settings[i].type == type)
            {
                return settings[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Vrací nastavení skinu
    /// </summary>
    /// <returns>GetSettings</returns>
    public SkinPreferences.Settings GetSettings(int id)
    {
        for (int i = 0; i < settings.Count; i++)
        {
            if (settings[i].id == id)
            {
                return settings[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Vrací data skinu
    /// </summary>
    /// <returns>GetData</returns>
    public SL_Skins Data(SkinType type)
    {
        for (int i = 0; i < Singleton<GameSettings>.Instance.data.skins.Count; i++)
        {
            if (Singleton<GameSettings>.Instance.data.skins[i].type == type)
            {
                return Singleton<GameSettings>.Instance.data.skins[i];
            }
        }
        // With no saved record for the type, a new SL_Skins is returned instead of null, and it is
        // not added to the saved list.
        return new SL_Skins();
    }

    /// <summary>
    /// Nastaví skin
    /// </summary>
    public void Equip(SkinType type)
    {
        // A type with no saved record leaves every record unequipped.
        for (int i = 0; i < Singleton<GameSettings>.Instance.data.skins.Count; i++)
        {
            if (Singleton<GameSettings>.Instance.data.skins[i].type == type)
            {
                Singleton<GameSettings>.Instance.data.skins[i].isEquipped = 1;
            }
            else
            {
                Singleton<GameSettings>.Instance.data.skins[i].isEquipped = 0;
            }
        }
    }

    /// <summary>
    /// Vrací, zda je nějaký skin obléknut
    /// </summary>
    /// <returns>Vrací</returns>
    public bool IsSkinEquipped()
    {
        for (int i = 0; i < Singleton<GameSettings>.Instance.data.skins.Count; i++)
        {
            if (Singleton<GameSettings>.Instance.data.skins[i].isEquipped == 1)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Sundá všem skiny
    /// </summary>
    public void UnEquipAll()
    {
        // Afterwards no record is equipped, so GetEquippedSkin returns -1.
        for (int i = 0; i < Singleton<GameSettings>.Instance.data.skins.Count; i++)
        {
            Singleton<GameSettings>.Instance.data.skins[i].isEquipped = 0;
        }
    }

    /// <summary>
    /// Vrací ID obleceného skinu
    /// </summary>
    /// <returns>Skin ID</returns>
    public int GetEquippedSkin()
    {
        // Returns the first equipped record's SkinType cast to int, not its Settings id, and -1
        // when nothing is equipped.
        if (IsSkinEquipped())
        {
            for (int i = 0; i < Singleton<GameSettings>.Instance.data.skins.Count; i++)
            {
                if (Singleton<GameSettings>.Instance.data.skins[i].isEquipped == 1)
                {
                    return ((int)Singleton<GameSettings>.Instance.data.skins[i].type);
                }
            }
            return -1;
        }
        return -1;
    }
}
