/// <summary>
/// Serializable reward record: its PowerUp, its reward type and an int amount.
/// </summary>
[System.Serializable]
public struct SL_RankReward
{
    public PowerUp powerUpType;
    public RankPreferences.RewardType rewardType;
    public int rewardAmount;
}
