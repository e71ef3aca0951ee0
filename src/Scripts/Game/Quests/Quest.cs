/*
 * Pairs one quest's attributes with runtime flags for activity, completion and unlock state; a new
 * quest starts with all flags false and unlockTime -1.
 */
using System;
using UnityEngine;

public class Quest
{
	[System.Serializable]
	public enum Type{
		None = -1,
		Moves = 0,
		MovesOneGame,
		DefuseOneGame,
		MetSnipers,
		MetGrenadiers,
		Highscore,
		CarHit,
		WaterHit,
		SniperHit,
		ExplosionHit,
		MinigameSuccess,
		BuyEMP,
		SaveOrBuyMoney,
		UseFlash
	}
	public Quest(QuestAttributes questAttributes)
	{
		this.QuestAttributes = questAttributes;
		this.IsCompleted = false;
		this.IsActive = false;
		this.IsDone = false;
		this.unlockTime = -1;
	}

	public QuestAttributes QuestAttributes { get; set; }
	public bool IsDone { get; set; }
	public bool IsCompleted { get; set; }
	public bool IsActive { get; set; }
	public bool IsUnlocked { get {
			// Only exactly 0 counts as unlocked, so the initial -1 and any positive value read as
			// locked.
			if(unlockTime == 0){
				return true;
			}
			return false;
		} 
	}
	public long unlockTime { get; set; }
	/// <summary>
	/// Hides object.GetType and returns the quest kind from its attributes.
	/// </summary>
	public Type GetType(){
		return QuestAttributes.type;
	}
}
