/*
 * Shows one reward as an icon and a value. Init picks the sprite for the reward type and writes
 * the value through Functions.GetCurrencyFormat with a leading "+".
 */
using UnityEngine;
using UnityEngine.UI;

public class UiReward : MonoBehaviour
{

    public Sprite spriteMoney, spriteCoins, spriteTime;
    public Image icon;
    public Text valueText;
    public enum RewardType
    {
        Coins, Money, Time
    };

    public void Init(RewardType type, int value)
    {
        switch (type)
        {
            case RewardType.Coins:
                icon.sprite = spriteCoins;
                break;
            case RewardType.Money:
                icon.sprite = spriteMoney;
                break;
            case RewardType.Time:
                icon.sprite = spriteTime;
                break;
        }

		// Time rewards get ".0" appended after the formatted value; coins and money do not.
		if(type == RewardType.Time)
		{
			valueText.text = "+"+Functions.GetCurrencyFormat(value)+".0";
		}
		else
		{
        	valueText.text = "+"+Functions.GetCurrencyFormat(value);
		}
    }
}
