/*
 * A drop target for the fuses mini-game. Init sets the colorIndex and letter the socket expects
 * and shows them; a blinded socket is covered by blinder and marked occupied, so it refuses drops.
 * OnDrop takes the fuse that DragHandeler holds, shows a fuse in the socket tinted with that
 * fuse's color and hides the dragged one. When both colorIndex and letter match, the socket is
 * marked plugged, UiMiniGameFuses runs Check and a click plays; any mismatch calls Fail on the
 * current mini-game. Each socket accepts one drop until Init runs again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UiFuseSocket : MonoBehaviour, IDropHandler
{
    public GameObject fuse;
    public Image bodyImage;
    public Text letterText;
    public Color colorBlind;
    public GameObject blinder;
    public Image coloredFuseBase;
    public Image fuseBase;

    public bool isPlugged { get; private set; }
    public bool isInitiated { get; set; }

    private Color color;
    private int colorIndex;
    private string letter;
    private bool isOccupied;

    public void Init(Color color, Color textColor, int colorIndex, string letter, bool blinded)
    {
        if (blinded)
        {
            // Blinded sockets start occupied, so OnDrop ignores them and isPlugged stays false for
            // them.
            this.color = this.colorBlind;

            blinder.SetActive(true);
            fuseBase.enabled = false;

            isOccupied = true;
        }
        else
        {
            this.color = color;

            blinder.SetActive(false);
            fuseBase.enabled = true;

            isOccupied = false;
        }

        bodyImage.color = this.color;

        this.letter = letter;
        letterText.text = letter;
        letterText.color = textColor;

        this.colorIndex = colorIndex;

        isPlugged = false;

        // The plugged-in fuse image stays hidden until a drop.
        fuse.SetActive (false);

        isInitiated = true;
    }

  

    public void OnDrop(PointerEventData eventData)
    {
        if (!isOccupied)
        {
            coloredFuseBase.color = DragHandeler.itemBeingDragged.GetComponent<UiFuse>().color;

            Debug.Log("|Drop");
            fuse.SetActive(true);
     
            // The dragged fuse is deactivated whether it fits or not, so a wrong fuse cannot be
            // dragged again.
            DragHandeler.itemBeingDragged.SetActive(false);

            // Both the colorIndex and the letter must match; the Color value itself is not
            // compared, and the letters are compared with ordinal, case-sensitive string equality.
            if (
            DragHandeler.itemBeingDragged.GetComponent<UiFuse>().colorIndex == colorIndex
            &&
            DragHandeler.itemBeingDragged.GetComponent<UiFuse>().letter.Equals(letter))
            {
                Debug.Log("Right fuse");
                isPlugged = true;

                Singleton<MiniGameManager>.Instance.currentMiniGame.GetComponent<UiMiniGameFuses>().Check();

                Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.FuceClick, 0, 0);
            }
            else
            {
                Debug.Log("Wrong fuse");
                Singleton<MiniGameManager>.Instance.currentMiniGame.Fail();
            }

            // The socket is marked occupied after either outcome, so a wrong drop cannot be
            // corrected in this socket.
            isOccupied = true;
        }
    }
}
