/// <summary>
/// Stores Leaderboard names and scores locally
/// </summary>
public class LeaderboardData : Singleton<LeaderboardData> {

	/// <summary>
	/// One leaderboard entry; the global, local and friend lists below each hold these records.
	/// </summary>
	public struct LeaderboardRecord {
		public string name;
		public int playerID;
		public int characterID;
		public int score;
		public int rank;
		public bool yourScore;
		public string countryCode;
		public UnityEngine.Sprite profilePicture;
	}

	/// <summary>
	/// Friend entry kept in fbFriends, holding an id, a name and a profile sprite.
	/// </summary>
	public struct SL_FBFriend {
		public string id;
		public string name;
		public UnityEngine.Sprite profilePicture;
	}

	// Global leaderboard
	public System.Collections.Generic.List<LeaderboardRecord> leaderboard = new System.Collections.Generic.List<LeaderboardRecord>();

	// Local leaderboard
	public System.Collections.Generic.List<LeaderboardRecord> leaderboardLocal = new System.Collections.Generic.List<LeaderboardRecord>();

	// FB Friends leaderboard
	public System.Collections.Generic.List<LeaderboardRecord> leaderboardFriend = new System.Collections.Generic.List<LeaderboardRecord>();

	// FB Friends info
	public System.Collections.Generic.List<SL_FBFriend> fbFriends = new System.Collections.Generic.List<SL_FBFriend>();

	/// <summary>
	/// Lets Print be run from the component's Inspector context menu in the editor.
	/// </summary>
	[UnityEngine.ContextMenu  ("Print")]

    public void Print() {
        // Only the global list is logged, one name per entry.
        foreach (var item in leaderboard) {
            UnityEngine.Debug.Log (item.name);
        }
    }


}
