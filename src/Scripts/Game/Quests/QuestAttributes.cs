/*
 * Serializable quest definition in which title and description are keys that ScriptLocalization
 * resolves on every read, alongside rewards, a target and a skip price.
 */
using System;
using I2.Loc;
using UnityEngine;

[System.Serializable]
public class QuestAttributes{

	/// <summary>
	/// None (-1) marks attributes that have no quest kind assigned.
	/// </summary>
	public Quest.Type type = Quest.Type.None;

	public string title = string.Empty;
	public string titleLocalized { get { return ScriptLocalization.Get(title); } }
	public string description = string.Empty;
	public string descriptionLocalized { get { return ScriptLocalization.Get(description); } }

	public int rewardBombs = 0;
	public int rewardCoins = 0;
	public int rewardMoney = 0;

	public int target = 0;

	public Currency skipCurrency = Currency.coins;
	public int skipPrice = 0;

	public bool show = false;
}
