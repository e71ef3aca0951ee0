/*
 * A button for the code-lock mini-game. ExecuteButton acts only while the current mini-game's
 * UiMiniGameCodeLock is active: it marks the button used, shows the positive or negative sprite
 * according to CheckCode on the label text, stops the fade tween and enters the label text with
 * PutCode. ClearColor puts the result sprite on fadeImage, replays the fade tween and restores the
 * default sprite so the button can be pressed again.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiCodeButton : MonoBehaviour
{
    public Sprite spriteDefault;
    public Sprite spritePositive;
    public Sprite spriteNegative;
    public Image foregroundImage;
    public Image fadeImage;
    public Text label;
    public TweenAlpha tween;

    public bool used { get; private set; }

    private bool rightCode;

    private void Start()
    {
        foregroundImage.sprite = spriteDefault;
        used = false;

        // Snapping the alpha tween to its end pose sets the fade overlay to the tween's to value
        // before any press.
        tween.ResetToEnd();
    }

    private void ExecuteButton()
    {
        print("PutCode");
        if(Singleton<MiniGameManager>.Instance.currentMiniGame.GetComponent<UiMiniGameCodeLock>().isActive)
        {
            used = true;

            // CheckCode is run before PutCode, so the sprite shows the check made before this code
            // is entered.
            if (Singleton<MiniGameManager>.Instance.currentMiniGame.GetComponent<UiMiniGameCodeLock>().CheckCode(label.text))
            {
                foregroundImage.sprite = spritePositive;
                rightCode = true;
            }
            else
            {
                foregroundImage.sprite = spriteNegative;
                rightCode = false;
            }

            // Stopping freezes any fade from an earlier ClearColor at its current alpha.
            tween.Stop();

            Singleton<MiniGameManager>.Instance.currentMiniGame.GetComponent<UiMiniGameCodeLock>().PutCode(label.text);
        }
    }

    public void ClearColor(bool positive)
    {
        if (positive)
        {
            fadeImage.sprite = spritePositive;
        }
        else
        {
            fadeImage.sprite = spriteNegative;
        }

        tween.ResetToEnd();
        // PlayForward restarts from time 0, so the end pose set just before is overwritten by the
        // animation on the next update.
        tween.PlayForward();

        foregroundImage.sprite = spriteDefault;
        used = false;
    }
}
