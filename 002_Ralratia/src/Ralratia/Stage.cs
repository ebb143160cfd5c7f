/*
 * Describes one stage: difficulty, rewards, entry condition, background, tip text and an ordered
 * list of phases, each holding monster entries. Phases are reached by 0-based index, and the
 * special reward is looked up in AreaManager's Reward list through Item_Spacial.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ralratia
{
public class Stage
{
	/// <summary>
	/// Of these values, AreaManager's table loader produces only Normal, Hard, Extra and
	/// Extra_Hard.
	/// </summary>
	public enum DifficultyType
	{ 
		Closed = 0,
		Easy = 1,
		Normal = 2, 
		Hard = 3,	
		Nightmare = 4,
		Hell = 5,
		Inferno = 6,
		Extra = 7,
		Extra_Hard = 8,
	}

	private int _item_spacial;
	
	private List<Phase> _phases = new List<Phase>();
	
	public Stage() {}	

	///////////////////////////////////////////////////////////////////////
	//Property
	///////////////////////////////////////////////////////////////////////
	public int AreaNumber { get; set; }

	public DifficultyType Difficulty { get; set; }

	public int StandardLevel { get; set; }

	public int Exp { get; set; }

	public int Gold { get; set; }

	public int Exp_Repeat { get; set; }

	public int Gold_Repeat { get; set; }

	public int CashRewardIndex { get; set; }

	public StageCondition Condition { get; set; }

	public int KillNum { get; set; }	

	public string BG_Name { get; set; }
	
	public int Item_Normal { get; set; }

	public int Item_Normal_Count { get; set; }
	
	public int Item_Competition { get; set; }

	public int Item_Competition_Count { get; set; }
		
	public int Item_Spacial { 
		get { return _item_spacial; } 
		set { _item_spacial = value; }
	}
	
	/// <summary>
	/// Item_Spacial is a position in AreaManager.instance.Reward, so the reward table must be
	/// loaded and the index must be in range, or the list throws.
	/// </summary>
	public Item GetSpacialReward(bool clear)
	{
		Item item = AreaManager.instance.Reward[Item_Spacial].GetExtraReward(clear);		
		return item;
	}
	
	public List<Phase> PhaseList { get { return _phases; } }

	public int PhaseCount { get { return _phases.Count; } }

	/// <summary>
	/// Counts monster entries across all phases, not SpawnLimit values: phases with 3 and 2 entries
	/// give 5.
	/// </summary>
	public int GetTotalMonsterCount()
	{
		int count = 0;				
		foreach(Phase phase in _phases)
		{
			count += phase.MonsterInfoCount;			
		}
		return count;
	}

	public Phase this[int index] { get { return _phases[index]; } }
	

	public string Tip { get; set; }
	
	public string DebugString
	{
		get
		{			
			return "\nDifficulty = " + Difficulty + "\n" +
						 "StandardLevel = " + StandardLevel + "\n" +
						 "Exp = " + Exp + "\n" +
						 "Gold = " + Gold + "\n" +
						 "Cash RewardIndex = " + CashRewardIndex + "\n" +
						 "Condition = " + Condition + "\n" +
						 "KillNum = " + KillNum + "\n" +
						 "Normal Item = " + Item_Normal + "\n"+
						 "Normal Item Count = " + Item_Normal_Count + "\n"+
						 "Compotition Item = " + Item_Competition + "\n"+
						 "Compotition Item Count = " + Item_Competition_Count + "\n"+						 
						 "Spacial Item = " + Item_Spacial	 + "\n" +
						 "Tip = " + Tip + "\n";
		}
	}
}
}
