/*
 * Holds price lists for HQ purchases along with the index fields that go with them. empIndex and
 * flashIndex read and write data.empSettingsIndex and data.flashSettingsIndex, so they are kept in
 * the save. doubleCoinsIndex, freeMoneyIndex and healIndex live only on this object.
 */
using System.Collections.Generic;
using UnityEngine;
using System;



public class HQPreferences : Singleton<HQPreferences>
{
    [System.Serializable]
    public class CurrencySettings
    {
        public Currency currency;
        public int value;
    }

    [System.Serializable]
    public class FreeMoneySettings
    {
        public int amount;
        public CurrencySettings currencySettings;
    }

    public List<CurrencySettings> doubleCoinsSettings = new List<CurrencySettings>();
    public int doubleCoinsIndex = 0;

    public List<FreeMoneySettings> freeMoneySettings = new List<FreeMoneySettings>();
    public int freeMoneyIndex = 0;

    public int empIndex
    {
        get { return Singleton<GameSettings>.Instance.data.empSettingsIndex; }
        set { Singleton<GameSettings>.Instance.data.empSettingsIndex = value; }
    }

    public int flashIndex
    {
        get { return Singleton<GameSettings>.Instance.data.flashSettingsIndex; }
        set { Singleton<GameSettings>.Instance.data.flashSettingsIndex = value; }
    }

    public List<CurrencySettings> empBombSettings = new List<CurrencySettings>();

    public List<CurrencySettings> flashSettings = new List<CurrencySettings>();

    public List<CurrencySettings> healSettings = new List<CurrencySettings>();
    public int healIndex = 0;

    /// <summary>
    /// Sets the three local indices back to 0; empIndex and flashIndex keep their saved values.
    /// </summary>
    public void ResetSettings()
    {
        doubleCoinsIndex = 0;
        freeMoneyIndex = 0;
        healIndex = 0;
    }
}
