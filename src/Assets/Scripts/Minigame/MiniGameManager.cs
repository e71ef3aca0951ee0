/*
 * Starts a minigame for a given bomb. The bomb's miniGameType selects one of five instances held
 * by the minigames screen, that instance generates its puzzle, and the UI then shows the minigames
 * screen. Deactivate returns to the game screen.
 */
using UnityEngine;

public class MiniGameManager : Singleton<MiniGameManager>
{
    public int currentDifficulty { get; set; }
    public MiniGame currentMiniGame { get; set; }
    public BaseBomb currentBomb { get; set; }

    public void Activate(BaseBomb baseBomb)
    {
        currentBomb = baseBomb;

        // A type outside these cases leaves currentMiniGame as the previous call set it, or null
        // on the first call.
        switch (baseBomb.miniGameType)
        {
            case MiniGameType.Fuses:
                currentMiniGame = Singleton<UiManager>.Instance.screenMiniGames.miniGameFuses;
                break;
            case MiniGameType.CodeLock:
                currentMiniGame = Singleton<UiManager>.Instance.screenMiniGames.miniGameCodeLock;
                break;
            case MiniGameType.DestroyChip:
                currentMiniGame = Singleton<UiManager>.Instance.screenMiniGames.miniGameDestroyChip;
                break;
            case MiniGameType.VoltageStabilization:
                currentMiniGame = Singleton<UiManager>.Instance.screenMiniGames.miniGameVoltageStabilization;
                break;
            case MiniGameType.CutWire:
                currentMiniGame = Singleton<UiManager>.Instance.screenMiniGames.miniGameCutWire;
                break;
        }

        currentMiniGame.Generate();

        // When the minigames screen is already showing, it is reactivated directly rather than
        // transitioned to.
        if (Singleton<UiManager>.Instance.currentScreen == UiManager.Screens.MiniGames)
        {
            Singleton<UiManager>.Instance.screenMiniGames.DebugActivate();
        }
        else
            Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.MiniGames, 0.3f);

    }

    public void Deactivate()
    {
        Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Game, 0.3f);
    }
}
