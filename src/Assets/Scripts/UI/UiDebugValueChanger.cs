/*
 * Debug widget that shows one power-up's level index and lets two arrow buttons step it. Activate
 * reads the starting index from PowerUpManager, and each arrow asks for one level up or down.
 * ChangeValue accepts a level only inside that power-up's settings list and writes it into the
 * GameSettings power-up entries. SetArrow then disables whichever arrow would leave that range.
 * Every method maps the local Type to the same-named PowerUp value with its own switch, so a new
 * power-up needs a case in each of them.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiDebugValueChanger : MonoBehaviour 
{
	/// <summary>
	/// Mirrors the PowerUp names one to one; each switch below translates it.
	/// </summary>
	public enum Type
	{
		SniperSlowdown, CarsSlowdown, BarrelSlowdown, BombMalfunction,
		FasterDefus, MoreMoneyCoins, MoreTimeCoins, Magnet, GrenadierSlowdown, FuseTimeBonus, SniperShorterRange
	}

	public Type type;
	public Button buttonLeft;
	public Button buttonRight;
	public Text levelText;

	/// <summary>
	/// Level index shown in levelText; changes only when ChangeValue accepts a new value or
	/// Activate reloads it.
	/// </summary>
	private int currentLevel;
	private PowerUpManager manager;


    /// <summary>
    /// Has to run before the arrows are used, since it sets manager and the starting level. A value
    /// outside every case leaves currentLevel as it was, which is 0 on first use.
    /// </summary>
    public void Activate()
    {
        manager = Singleton<PowerUpManager>.Instance;

        switch (type)
        {
            case Type.SniperSlowdown:
                currentLevel = manager.GetPowerUpData(PowerUp.SniperSlowdown).index;
                break;

            case Type.CarsSlowdown:
                currentLevel = manager.GetPowerUpData(PowerUp.CarsSlowdown).index;
                break;
            
            case Type.BarrelSlowdown:
                currentLevel = manager.GetPowerUpData(PowerUp.BarrelSlowdown).index;
                break;
            
            case Type.BombMalfunction:
                currentLevel = manager.GetPowerUpData(PowerUp.BombMalfunction).index;
                break;
            
            case Type.FasterDefus:
                currentLevel = manager.GetPowerUpData(PowerUp.FasterDefus).index;
                break;
            
            case Type.MoreMoneyCoins:
                currentLevel = manager.GetPowerUpData(PowerUp.MoreMoneyCoins).index;
                break;
            
            case Type.MoreTimeCoins:
                currentLevel = manager.GetPowerUpData(PowerUp.MoreTimeCoins).index;
                break;
            
            case Type.Magnet:
                currentLevel = manager.GetPowerUpData(PowerUp.Magnet).index;
                break;
            
            case Type.GrenadierSlowdown:
                currentLevel = manager.GetPowerUpData(PowerUp.GrenadierSlowdown).index;
                break;
            
            case Type.FuseTimeBonus:
                currentLevel = manager.GetPowerUpData(PowerUp.FuseTimeBonus).index;
                break;
            
            case Type.SniperShorterRange:
                currentLevel = manager.GetPowerUpData(PowerUp.SniperShorterRange).index;
                break;

            default:
                break;
        }

        levelText.text = currentLevel.ToString();
        // Arrow states follow the loaded level, so an index already at an end of the range starts
        // with that arrow disabled.
        SetArrow();
    }


    /// <summary>
    /// Asks for one level down; at level 0 ChangeValue rejects -1 and SetArrow keeps the left arrow
    /// disabled.
    /// </summary>
    public void ExecuteButtonLeft()
    {
        ChangeValue(currentLevel - 1);
        SetArrow();
    }

    public void ExecuteButtonRight()
    {
        ChangeValue(currentLevel + 1);
        SetArrow();
    }

    /// <summary>
    /// Accepts newLevel only when 0 &lt;= newLevel &lt; Count of the matching settings list. With 5
    /// settings at level 4, a right tap asks for 5, which fails 5 &lt; 5, so nothing is written and
    /// the level stays 4.
    /// </summary>
    private void ChangeValue(int newLevel)
    {
        switch (type)
        {
            case Type.SniperSlowdown:
                if (newLevel < Singleton<PowerUpManager>.Instance.SniperSlowdownSettings.Count && newLevel >= 0)
                {
                    SetPowerUpLevel(PowerUp.SniperSlowdown, newLevel);
                    // currentLevel follows the request even when SetPowerUpLevel finds no matching
                    // entry to write.
                    currentLevel = newLevel;
                }
                break;

            case Type.CarsSlowdown:
                if (newLevel < Singleton<PowerUpManager>.Instance.CarsSlowdownSettings.Count && newLevel >= 0)
                {
                    SetPowerUpLevel(PowerUp.CarsSlowdown, newLevel);
                    currentLevel = newLevel;
                }
                break;
            
            case Type.BarrelSlowdown:
                if (newLevel < Singleton<PowerUpManager>.Instance.BarrelSlowdownSettings.Count && newLevel >= 0)
                {
                    SetPowerUpLevel(PowerUp.BarrelSlowdown, newLevel);
                    currentLevel = newLevel;
                }
                break;
            
            case Type.BombMalfunction:
                if (newLevel < Singleton<PowerUpManager>.Instance.BombMalfunctionSettings.Count && newLevel >= 0)
                {
                    SetPowerUpLevel(PowerUp.BombMalfunction, newLevel);
                    currentLevel = newLevel;
                }
                break;
            
            case Type.FasterDefus:
                if (newLevel < Singleton<PowerUpManager>.Instance.FasterDefusSettings.Count && newLevel >= 0)
                {
                    SetPowerUpLevel(PowerUp.FasterDefus, newLevel);
                    currentLevel = newLevel;
                }
                break;
            
            case Type.MoreMoneyCoins:
                if (newLevel < Singleton<PowerUpManager>.Instance.MoreMoneyCoinsSettings.Count && newLevel >= 0)
                {
                    SetPowerUpLevel(PowerUp.MoreMoneyCoins, newLevel);
                    currentLevel = newLevel;
                }
                break;
            
            case Type.MoreTimeCoins:
                if (newLevel < Singleton<PowerUpManager>.Instance.MoreTimeCoinsSettings.Count && newLevel >= 0)
                {
                    SetPowerUpLevel(PowerUp.MoreTimeCoins, newLevel);
                    currentLevel = newLevel;
                }
                break;
            
            case Type.Magnet:
                if (newLevel < Singleton<PowerUpManager>.Instance.MagnetSettings.Count && newLevel >= 0)
                {
                    SetPowerUpLevel(PowerUp.Magnet, newLevel);
                    currentLevel = newLevel;
                }
                break;
            
            case Type.GrenadierSlowdown:
                if (newLevel < Singleton<PowerUpManager>.Instance.GrenadierSlowdownSettings.Count && newLevel >= 0)
                {
                    SetPowerUpLevel(PowerUp.GrenadierSlowdown, newLevel);
                    currentLevel = newLevel;
                }
                break;
            
            case Type.FuseTimeBonus:
                if (newLevel < Singleton<PowerUpManager>.Instance.FuseTimeBonusSettings.Count && newLevel >= 0)
                {
                    SetPowerUpLevel(PowerUp.FuseTimeBonus, newLevel);
                    currentLevel = newLevel;
                }
                break;
            
            case Type.SniperShorterRange:
                if (newLevel < Singleton<PowerUpManager>.Instance.SniperShorterRangeSettings.Count && newLevel >= 0)
                {
                    SetPowerUpLevel(PowerUp.SniperShorterRange, newLevel);
                    currentLevel = newLevel;
                }
                break;
        }

        // Runs for rejected requests too, rewriting the label with the unchanged level.
        levelText.text = currentLevel.ToString();
    }

    /// <summary>
    /// Right is enabled while one more level still fits in the settings list, and left while the
    /// level is above 0. With 5 settings at level 4 the right arrow turns off and the left stays
    /// on; with an empty list at level 0 both are off.
    /// </summary>
    private void SetArrow()
    {
        switch (type)
        {
            case Type.SniperSlowdown:
                buttonRight.interactable = (currentLevel + 1 < Singleton<PowerUpManager>.Instance.SniperSlowdownSettings.Count);
                buttonLeft.interactable = (currentLevel - 1 >= 0);
                break;

            case Type.CarsSlowdown:
                buttonRight.interactable = (currentLevel + 1 < Singleton<PowerUpManager>.Instance.CarsSlowdownSettings.Count);
                buttonLeft.interactable = (currentLevel - 1 >= 0);
                break;
            
            case Type.BarrelSlowdown:
                buttonRight.interactable = (currentLevel + 1 < Singleton<PowerUpManager>.Instance.BarrelSlowdownSettings.Count);
                buttonLeft.interactable = (currentLevel - 1 >= 0);
                break;
            
            case Type.BombMalfunction:
                buttonRight.interactable = (currentLevel + 1 < Singleton<PowerUpManager>.Instance.BombMalfunctionSettings.Count);
                buttonLeft.interactable = (currentLevel - 1 >= 0);
                break;
            
            case Type.FasterDefus:
                buttonRight.interactable = (currentLevel + 1 < Singleton<PowerUpManager>.Instance.FasterDefusSettings.Count);
                buttonLeft.interactable = (currentLevel - 1 >= 0);
                break;
            
            case Type.MoreTimeCoins:
                buttonRight.interactable = (currentLevel + 1 < Singleton<PowerUpManager>.Instance.MoreTimeCoinsSettings.Count);
                buttonLeft.interactable = (currentLevel - 1 >= 0);
                break;
            
            case Type.MoreMoneyCoins:
                buttonRight.interactable = (currentLevel + 1 < Singleton<PowerUpManager>.Instance.MoreMoneyCoinsSettings.Count);
                buttonLeft.interactable = (currentLevel - 1 >= 0);
                break;
            
            case Type.Magnet:
                buttonRight.interactable = (currentLevel + 1 < Singleton<PowerUpManager>.Instance.MagnetSettings.Count);
                buttonLeft.interactable = (currentLevel - 1 >= 0);
                break;
            
            case Type.GrenadierSlowdown:
                buttonRight.interactable = (currentLevel + 1 < Singleton<PowerUpManager>.Instance.GrenadierSlowdownSettings.Count);
                buttonLeft.interactable = (currentLevel - 1 >= 0);
                break;

            case Type.FuseTimeBonus:
                buttonRight.interactable = (currentLevel + 1 < Singleton<PowerUpManager>.Instance.FuseTimeBonusSettings.Count);
                buttonLeft.interactable = (currentLevel - 1 >= 0);
                break;

            case Type.SniperShorterRange:
                buttonRight.interactable = (currentLevel + 1 < Singleton<PowerUpManager>.Instance.SniperShorterRangeSettings.Count);
                buttonLeft.interactable = (currentLevel - 1 >= 0);
                break;
        }
    }

    /// <summary>
    /// Writes the index into every GameSettings power-up entry whose powerup equals the type, so
    /// duplicate entries all change and a type with no entry changes nothing. Activate reads
    /// through PowerUpManager.GetPowerUpData rather than this array.
    /// </summary>
    private void SetPowerUpLevel(PowerUp powerUpType, int value)
    {
        for (int i = 0; i < Singleton<GameSettings>.Instance.data.powerups.Length; i++)
        {
            if (Singleton<GameSettings>.Instance.data.powerups[i].powerup.Equals(powerUpType))
                Singleton<GameSettings>.Instance.data.powerups[i].index = value;
        }
    }
}
