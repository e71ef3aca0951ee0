/*
 * Holds the widgets of one leaderboard row; isVisible toggles the content object only when the
 * value changes, and starts true without touching content.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiLeaderboardLine : MonoBehaviour {
	public GameObject background;
	public GameObject background2;

	public Text highscore;
	public Text name;
	public Text rank;
	public GameObject content;
    public Transform currentTransform;
    public Image character;
    public Image flag;
    public Image profilePicture;

    private bool mIsVisible = true;

    public bool isVisible
	{
        get { return mIsVisible; }
        set
		{
			if(mIsVisible != value)
			{
				content.SetActive(value);
				mIsVisible = value;
			}
		}
	}
}
