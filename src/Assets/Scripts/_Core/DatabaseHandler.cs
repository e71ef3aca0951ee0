/*
 * Handles every exchange with one PHP endpoint: login, nickname changes, posting and fetching
 * leaderboards, redeem codes and friend syncing. Each public coroutine builds a WWWForm, adds a
 * RequestType number and identity fields through AddRequiredData, then yields until the POST
 * finishes. It then strips PHP notice lines with RemoveLogsFromPHP and splits the "key:value;"
 * reply into a dictionary with SplitDataFromRequest. Results go into GameSettings.Instance.data or
 * LeaderboardData.Instance, or to a caller's callback. Every request sends whatever pid and secret
 * are stored when the form is built, and IE_RequestStartingData is what saves them. A timer ticked
 * in Update throttles leaderboard fetches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using UnityEngine.Networking;

public class DatabaseHandler : Singleton<DatabaseHandler>
{

	// PHP addr
	private string playerDataRequestAddr = "https://game-server.example/database_main.php";

    /// <summary>
    /// Seconds since the last leaderboard fetch. Starting at 61, above the 60-second threshold in
    /// IE_RequestLeaderboard, lets the first fetch go through at once.
    /// </summary>
    private float previousleaderboardData = 61f;

    private void Awake()
    {
        previousleaderboardData = 61f;
    }

    private void Update()
    {
        // Grows by frame time every frame, so once a fetch resets it to 0, about 60 seconds must
        // pass before the next fetch is sent.
        previousleaderboardData += Time.deltaTime;
    }

    // Get starting player's data
    public IEnumerator IE_RequestStartingData()
	{
		WWWForm form = new WWWForm ();
		// The cast sends the enum's position, so RequestStartingData goes out as 0.
		AddRequiredData (ref form, (int)RequestType.RequestStartingData);

        // SERVER REQUEST
        WWW www = new WWW (playerDataRequestAddr, form);
		// Yielding the WWW object suspends the coroutine until the download completes. An empty
		// reply parses to an empty dictionary, so none of the keys below are found.
		yield return www;

        // Response handling
        string dataText = RemoveLogsFromPHP(www.text);
        Dictionary<string,string> dict = SplitDataFromRequest(dataText);

        // Both keys must be present before either is saved. int.Parse throws if pid is not
        // numeric, which ends the coroutine before ParsePlayerData runs.
        if(dict.ContainsKey("pid") && dict.ContainsKey("secret"))
        {
            // secret & pid received correctly => save them
            SaveUserPid(int.Parse(dict["pid"]));
            SaveUserSecret(dict["secret"]);

            Debug.Log(dict);
        }

        // The status only decides what is logged; player data is parsed below whatever the status
        // is.
        if(dict.ContainsKey("status"))
        {
            if (dict["status"] == "success")
            {
                // Successful login from database
                Debug.Log("Login OK. PlayerID: " + GetUserPid());
            }
            else if (dict["status"] == "login_failed")
            {
                Debug.Log("LOGIN FAILED");
            }
        }
            
		// Copies the playername and country values into GameSettings when the reply contains them.
		ParsePlayerData(dict);
    
        
        
		yield break;
	}

    // Request to change player's name
    public IEnumerator IE_RequestChangePlayername (string playername, Action<NicknameStatus> callback)
	{
        // Rejected locally, with no request sent: an empty name, a name longer than 15 characters,
        // or the name already stored. For example, a 16-character name reports NotOK at once.
        if(playername.Length == 0 || playername.Length > 15 || GameSettings.Instance.data.playerName.Equals(playername))
        {
            Debug.Log("CHANGE NOT VALID");
            callback(NicknameStatus.NotOK);
        }
        else
        {
            WWWForm form = new WWWForm ();
            AddRequiredData (ref form, (int)RequestType.RequestChangePlayername);
            form.AddField ("playerName", playername);

            // SERVER REQUEST
            WWW www = new WWW (playerDataRequestAddr, form);
            yield return www;

            // Response handling
            Debug.Log (www.text);

            string dataText = RemoveLogsFromPHP (www.text);
            Dictionary<string, string> dict = SplitDataFromRequest (dataText);

            // An updateNameStatus value other than success, failed or notvalid calls no callback
            // at all.
            if(dict.ContainsKey("updateNameStatus"))
            {
                // On success the stored name comes from the reply's nickname key, not from the
                // argument, so a success reply must also carry nickname.
                if(dict["updateNameStatus"] == "success")
                {
                    Debug.Log("Change OK. name: " + dict["nickname"]);

                    // rewrite name with the value returned by the server
                    GameSettings.Instance.data.playerName = dict["nickname"];

                    callback(NicknameStatus.OK);

                }else if(dict["updateNameStatus"] == "failed")
                {
                    Debug.Log("CHANGE FAILED");
                    callback(NicknameStatus.Failed);
                }else if(dict["updateNameStatus"] == "notvalid")
                {
                    Debug.Log("CHANGE NOT VALID");
                    callback(NicknameStatus.NotValid);
                }
            }
            else
            {
                callback(NicknameStatus.NotOK); // no answer (offline): the caller may send again
            }


        }

	}

	// Leaderboard

	// Post best score to leaderboards
	public IEnumerator IE_RequestUpdateLeaderboard (int score)
	{
        // A zero score is dropped without contacting the server; negative scores are still sent.
        if(score == 0)
        {
            Debug.Log("SCORE NOT VALID");

        }
        else
        {
            WWWForm form = new WWWForm ();
            AddRequiredData (ref form, (int)RequestType.RequestUpdateLeaderboard);
            form.AddField ("score", score);

            // SERVER REQUEST
            WWW www = new WWW (playerDataRequestAddr, form);
            yield return www;

            // Response handling
            Debug.Log (www.text);

            string dataText = RemoveLogsFromPHP (www.text);
            Dictionary<string, string> dict = SplitDataFromRequest (dataText);

            // The outcome is only logged; the caller receives no result.
            if (dict.ContainsKey ("updateLeaderboardStatus")) {
                if (dict ["updateLeaderboardStatus"] == "success") {
                    
                    Debug.Log ("CHANGE SCORE SUCCESSED");

                } else if (dict ["updateLeaderboardStatus"] == "failed") {
                    
                    Debug.Log ("CHANGE SCORE FAILED");
                }
            }
        }
	}

	// Leaderboard
	public IEnumerator IE_RequestLeaderboard ()
	{
        // Skips the request when under 60 seconds have passed since the last fetch and records are
        // already held, so an empty leaderboard always triggers a fetch. For example, a second
        // call 10 seconds after the first stops here.
        if (previousleaderboardData < 60 && LeaderboardData.Instance.leaderboard.Count > 0)
        {
            Debug.Log("stop-leaderboard");
            yield break;
        }

        Debug.Log("go-leaderboard");

        // Reset before the request is sent, so calls made while this one is still waiting are
        // throttled as well.
        previousleaderboardData = 0;

		WWWForm form = new WWWForm ();
		AddRequiredData (ref form, (int)RequestType.RequestLeaderboard);

		// Builds a comma-and-space list that ends with the player's own id. Friends a and b give
		// "a, b, " followed by meID; with no friends only meID is sent.
		string fbFriends = string.Empty;
		foreach ( LeaderboardData.SL_FBFriend friend in LeaderboardData.Instance.fbFriends) {
			fbFriends += friend.id + ", ";
		}

		fbFriends += FacebookController.Instance.meID;

		form.AddField ("fb_friends", fbFriends);

		// SERVER REQUEST
		WWW www = new WWW (playerDataRequestAddr, form);
		yield return www;

		// Response handling
		Debug.Log (www.text);

		string dataText = RemoveLogsFromPHP (www.text);
		Dictionary<string, string> dict = SplitDataFromRequest (dataText);

		// Replaces all three leaderboard lists with the records in the reply.
		ParseLeaderboardData (dict);
    }

	// Redeem code request
	public IEnumerator IE_RedeemCode (string code, Action<RedeemStatus> callback)
	{
        // An empty code is rejected locally with NotValid.
        if (code.Length == 0)
        {
            Debug.Log("NOT VALID");
            callback(RedeemStatus.NotValid);
        }
        else
        {
            // Codes are compared case-insensitively against those already redeemed, so "ABC" after
            // "abc" is refused without a request.
            if(GameSettings.Instance.data.usedRedeemCodes != null)
            {
                bool alreadyUsed = false; 
                foreach(string usedCode in GameSettings.Instance.data.usedRedeemCodes)
                {
                    if(usedCode.ToLower().Equals(code.ToLower()))
                    {
                        alreadyUsed = true;
                    }
                }

                if(alreadyUsed)
                {
                    Debug.Log("ALREADY USED");
                    callback(RedeemStatus.AlreadyUsed);
                    yield break;
                }
            }
            
                WWWForm form = new WWWForm ();
                AddRequiredData (ref form, (int)RequestType.RedeemCode);
                form.AddField("code", code);

                // SERVER REQUEST
                WWW www = new WWW (playerDataRequestAddr, form);
                yield return www;

                // Response handling
                Debug.Log (www.text);

                string dataText = RemoveLogsFromPHP (www.text);
                Dictionary<string, string> dict = SplitDataFromRequest (dataText);

                // Becomes true only if the reply carries a positive coin or money reward. A reply
                // with neither key, or with rewards of zero, reports NotValid, and the code is not
                // recorded.
                bool valid = false;

                // Creates the list on the first redemption so the code can be recorded below.
                if(GameSettings.Instance.data.usedRedeemCodes == null)
                    GameSettings.Instance.data.usedRedeemCodes = new List<string>();
                if(GameSettings.Instance.data.usedRedeemCodes != null)
                {
                    if(dict.ContainsKey("rewardCoins"))
                    {
                        int reward = int.Parse(dict["rewardCoins"]);
                        if(reward > 0)
                        {
                            // Both rewards apply when both are positive; each updates its own menu
                            // bar display.
                            GameSettings.Instance.data.coins += reward;
                            UiManager.Instance.menuBar.UpdateCoins(true, true);
                            valid = true;
                        }
                    }
                    if(dict.ContainsKey ("rewardMoney"))
                    {
                        int reward = int.Parse(dict["rewardMoney"]);
                        if (reward > 0)
                        {
                            GameSettings.Instance.data.money += reward;
                            UiManager.Instance.menuBar.UpdateMoney(true, true);
                            valid = true;
                        }
                    }

                    if(valid)
                    {
                        // Stored lower-cased to match the lower-cased comparison above.
                        GameSettings.Instance.data.usedRedeemCodes.Add(code.ToLower());

                        // LOG EVENT REDEEM CODE
                        Analytics.Instance.logRedeemEvent(code.ToLower());

                        callback(RedeemStatus.OK);
                    }
                    else
                    {
                        callback(RedeemStatus.NotValid);
                    }
                    
                }
                // Persists the new balances and the used-code list whether or not a reward was
                // granted.
                GameSettings.Instance.SaveAll();
        }

	}

    // Synchronize GC friends
    public IEnumerator IE_SynchronizeGCFriends(Dictionary<string,string> dict)
    {
        WWWForm form = new WWWForm();
        AddRequiredData(ref form, (int)RequestType.SynchronizeGCFriends);

        // Caller-supplied pairs are posted alongside the required fields.
        foreach(KeyValuePair<string,string> entry in dict)
        {
            form.AddField(entry.Key, entry.Value);
        }

        // SERVER REQUEST
        WWW www = new WWW(playerDataRequestAddr, form);
        yield return www;

        // Response handling
        Debug.Log(www.text);
        string dataText = RemoveLogsFromPHP(www.text);
        Dictionary<string, string> receivedDict = SplitDataFromRequest(dataText);

        // After the sync the leaderboard is requested again, still subject to its 60-second
        // throttle.
        StartCoroutine(IE_RequestLeaderboard());

    }

    // Synchronize FB friends
    public IEnumerator IE_SynchronizeFBFriends(Dictionary<string, string> dict)
    {
        WWWForm form = new WWWForm();
        AddRequiredData(ref form, (int)RequestType.RequestFBFriends);

        // Unlike the GC version, this one does not request the leaderboard afterwards.
        foreach (KeyValuePair<string, string> entry in dict)
        {
            form.AddField(entry.Key, entry.Value);
        }

        // SERVER REQUEST
        WWW www = new WWW(playerDataRequestAddr, form);
        yield return www;

        // Response handling
        Debug.Log(www.text);
        string dataText = RemoveLogsFromPHP(www.text);
        Dictionary<string, string> receivedDict = SplitDataFromRequest(dataText);

    }


    ///// PARSERS /////

    // Split the recieved data string from SQL on their pairs
    public static Dictionary<string, string> SplitDataFromRequest(string data)
	{
		Dictionary<string ,string> receivedData = new Dictionary<string, string>();

		// Splits pairs on ';' and each pair on ':'. A piece that does not yield exactly two parts
		// is dropped, so the trailing empty piece of "pid:5;secret:x;" is skipped, as is any value
		// containing ':'.
		string[] splits =  data.Split(new char[] { ';' });
		foreach (string str in splits)
		{
			string[] split = str.Split(new char[] { ':' });
			if (split.Length == 2)
			{
				// A duplicate key keeps its last value and is logged as an error.
				if (receivedData.ContainsKey(split[0]))
				{
					receivedData[split[0]] = split[1];
					Debug.LogError("Warning duplicate key " + split[0] + " ... rewriting.");
				}
				else
				{
					receivedData.Add(split[0],split[1]);
				}
			}
		}
		return receivedData;
	}

    // Add required data to all requests
	void AddRequiredData (ref WWWForm form, int requestID)
	{
		// requestID selects the server operation. The remaining fields are read from settings and
		// the device each time this runs, so they reflect any values saved since the last request.
		form.AddField ("requestID", requestID);
		form.AddField ("pid", GetUserPid ());
		form.AddField ("fbid", GetUserFBID ());
		form.AddField ("gcid", GetUserGCID ());
		form.AddField ("secret", GetUserSecret ());
		form.AddField ("udid", ReadUDID ());
        form.AddField("platform", GetPlatform());
		form.AddField ("character", GetUserCharacter ());
		form.AddField ("usd_spent", GetUSDSpent ());
	}

    // Remove debug logs from php script output
	string RemoveLogsFromPHP(string data)
	{
		// Splits on CRLF or LF and drops empty lines and any line containing Notice:, Warning: or
		// Error:. The rest is joined with no separator, so "pid:1;\nsecret:x;" becomes
		// "pid:1;secret:x;". A data line holding one of those words is lost too.
		string[] dataSplits =  data.Split(new string[] { "\r\n", "\n" } , StringSplitOptions.None);
		string returnData = string.Empty;

		for (int i = 0; i < dataSplits.Length; i++)
		{
			string str = dataSplits [i];
			if (str.Length > 0 && !str.Contains("Notice:") && !str.Contains("Warning:") && !str.Contains("Error:"))
			{
				returnData += str;
			}
		}

		return returnData;
	}

    // Parse general player data
	void ParsePlayerData(Dictionary<string, string> receivedData)
	{
		if (receivedData.ContainsKey ("coins")) {
		}

        if (receivedData.ContainsKey ("gems")) {
		}

		if (receivedData.ContainsKey ("playername")) {
			GameSettings.Instance.data.playerName = receivedData ["playername"];
		}

        if (receivedData.ContainsKey ("country")) {
			GameSettings.Instance.data.country = receivedData ["country"];
		}
	}

    ///// SAVE & LOAD FUNCTIONS /////

    // Return player secret from Game Settings  
	private string GetUserSecret()
	{
		return GameSettings.Instance.data.playerSecret;
	}

    // Return player FB ID from Game Settings
	private string GetUserFBID()
	{
		return GameSettings.Instance.data.playerFBID;
	}

    // Return player GC ID from Game Settings
	private string GetUserGCID()
	{
		return GameSettings.Instance.data.playerGCID;
	}

    // Return player ID from Game Settings
    private int GetUserPid()
	{
		return GameSettings.Instance.data.playerID;
	}

    // Save user PID to Game Settings
    private void SaveUserPid (int pid)
	{
		// SaveAll runs on each save, so a login reply carrying both pid and secret saves settings
		// twice.
		GameSettings.Instance.data.playerID = pid;
		GameSettings.Instance.SaveAll ();
	}

    // Save user Secret to GAME SETTINGS
	private void SaveUserSecret (string secret)
	{
		GameSettings.Instance.data.playerSecret = secret;
		GameSettings.Instance.SaveAll ();
	}

	/// <summary>
	/// When SkinPreferences reports an equipped skin, returns the settings id of the first skin in
	/// the list flagged isEquipped == 1. Otherwise, or if no skin carries the flag, it returns
	/// characterEquipped.
	/// </summary>
	private int GetUserCharacter ()
	{
		// DEFAULT - GC CHARACTER
		if (SkinPreferences.Instance.IsSkinEquipped ()) {
			for (int i = 0; i < GameSettings.Instance.data.skins.Count; i++) {
				if (GameSettings.Instance.data.skins [i].isEquipped == 1) {
					return SkinPreferences.Instance.GetSettings (GameSettings.Instance.data.skins [i].type).id;
				}
			}

			return GameSettings.Instance.data.characterEquipped;
		}

		return GameSettings.Instance.data.characterEquipped;
	}

	private int GetUSDSpent ()
	{
		return GameSettings.Instance.data.usdSpent;


	}

    private int GetPlatform ()
	{
		return 2;
	}


    // Read UDID
    public static string ReadUDID()
    {
        // Unity's device identifier, sent as udid with every request.
        return SystemInfo.deviceUniqueIdentifier;
    }

    ///// GAME FUNCTIONS /////

    // Parers leaderboard data
    void ParseLeaderboardData(Dictionary<string, string> receivedData)
	{
		// All three lists are cleared first, so a reply with no records leaves them empty.
		LeaderboardData.Instance.leaderboard.Clear ();
        LeaderboardData.Instance.leaderboardLocal.Clear();
        LeaderboardData.Instance.leaderboardFriend.Clear ();

        // Records are numbered key groups read from index 0 until the first index whose playerid
        // key is missing. A gap such as playerid0 followed by playerid2 ends the list after record
        // 0. If playerid is present but another key of the group is missing, the lookup throws.
        int index = 0;
		while (true) {
			string id_name = "name" + index.ToString ();
			string id_playerid = "playerid" + index.ToString ();
			string id_characterid = "characterid" + index.ToString ();
			string id_score = "score" + index.ToString ();
			string id_rank = "rank" + index.ToString ();
			string id_country = "country" + index.ToString ();

			if (receivedData.ContainsKey (id_playerid)) {
				string name = receivedData [id_name];
				int playerid = int.Parse (receivedData [id_playerid]);
				int characterid = int.Parse (receivedData [id_characterid]);
				int score = int.Parse (receivedData [id_score]);
				int rank = int.Parse (receivedData [id_rank]);
				string country = receivedData [id_country];

				LeaderboardData.LeaderboardRecord record = new LeaderboardData.LeaderboardRecord ();
				record.name = name;
				record.playerID = playerid;
				record.characterID = characterid;
				record.score = score;
                record.rank = rank;
                record.countryCode = country;
                // Flags the row belonging to the stored player id.
                record.yourScore = playerid == GetUserPid() ? true : false;

				LeaderboardData.Instance.leaderboard.Add (record);
			} else {
				break;
			}

			index++;
		}

        // Local

        index = 0;
        // Local records use the same key layout with an L prefix.
        while (true)
        {
            string id_name = "Lname" + index.ToString();
            string id_playerid = "Lplayerid" + index.ToString();
            string id_characterid = "Lcharacterid" + index.ToString();
            string id_score = "Lscore" + index.ToString();
            string id_rank = "Lrank" + index.ToString();
            string id_country = "Lcountry" + index.ToString();

            if (receivedData.ContainsKey(id_playerid))
            {
                string name = receivedData[id_name];
                int playerid = int.Parse(receivedData[id_playerid]);
                int characterid = int.Parse(receivedData[id_characterid]);
                int score = int.Parse(receivedData[id_score]);
                int rank = int.Parse(receivedData[id_rank]);
                string country = receivedData[id_country];

                LeaderboardData.LeaderboardRecord record = new LeaderboardData.LeaderboardRecord();
                record.name = name;
                record.playerID = playerid;
                record.characterID = characterid;
                record.score = score;
                record.rank = rank;
                record.countryCode = country;
                record.yourScore = playerid == GetUserPid() ? true : false;

                LeaderboardData.Instance.leaderboardLocal.Add(record);
            }
            else
            {
                break;
            }

            index++;
        }

        // Friends

        index = 0;
        // Friend records use an F prefix and add an Ffbid key, which is used to attach profile
        // pictures.
        while (true)
        {
            string id_name = "Fname" + index.ToString();
            string id_playerid = "Fplayerid" + index.ToString();
            string id_characterid = "Fcharacterid" + index.ToString();
            string id_score = "Fscore" + index.ToString();
            string id_rank = "Frank" + index.ToString();
            string id_country = "Fcountry" + index.ToString();
            string id_fbid = "Ffbid" + index.ToString();

            if (receivedData.ContainsKey(id_playerid))
            {
                string name = receivedData[id_name];
                int playerid = int.Parse(receivedData[id_playerid]);
                int characterid = int.Parse(receivedData[id_characterid]);
                int score = int.Parse(receivedData[id_score]);
                int rank = int.Parse(receivedData[id_rank]);
                string country = receivedData[id_country];
                string fbid = receivedData[id_fbid];

                LeaderboardData.LeaderboardRecord record = new LeaderboardData.LeaderboardRecord();
                record.name = name;
                record.playerID = playerid;
                record.characterID = characterid;
                record.score = score;
                record.rank = rank;
                record.countryCode = country;
                record.yourScore = playerid == GetUserPid() ? true : false;

                // The player's own picture is attached when fbid equals meID. A matching friend in
                // the loop below overwrites it, and with several matching friends the last one
                // wins.
                if((FacebookController.Instance.meID != string.Empty) && fbid.Equals(FacebookController.Instance.meID))
                {
                    record.profilePicture = FacebookController.Instance.mePicture;
                }

                foreach(LeaderboardData.SL_FBFriend friend in LeaderboardData.Instance.fbFriends)
                {
                    if(friend.id.Equals(fbid))
                    {
                        record.profilePicture = friend.profilePicture;
                    }
                }

                LeaderboardData.Instance.leaderboardFriend.Add(record);

            }
            else
            {
                break;
            }

            index++;
        }

        // Refresh?
        if(UiManager.Instance != null)
        {
            if(UiManager.Instance.currentScreen == UiManager.Screens.Leaderboards && UiManager.Instance.screenLeaderboards.leaderboard == UiScreenLeaderboards.LeaderboardType.Friends)
            {
                UiManager.Instance.screenLeaderboards.Populate(LeaderboardData.Instance.leaderboardFriend);
            }
        }
	}

    ///// ENUMS /////
    public enum RequestType
    {
        /// <summary>
        /// Sent as their positions 0 to 6, so inserting or reordering values changes the numbers
        /// the server receives.
        /// </summary>
        RequestStartingData,
        RequestChangePlayername,
        RequestUpdateLeaderboard,
        RequestLeaderboard,
        RedeemCode,
        SynchronizeGCFriends,
        RequestFBFriends
    }

    public enum LeaderboardStatus
    {
        OK,
        Empty
    }

    /// <summary>
    /// NotOK covers both a local rejection and a reply with no updateNameStatus key.
    /// </summary>
    public enum NicknameStatus
    {
        OK,
        Failed,
        NotValid,
        NotOK
    }

    public enum RedeemStatus
    {
        OK,
        AlreadyUsed,
        NotValid
    }
}
