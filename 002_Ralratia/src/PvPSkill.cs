/*
 * Drives the skill-icon row for one party member in PvP, matched by this GameObject's name. Init
 * hides the whole row if no party member has that ID. Otherwise it sets cool times for usable
 * active skills and hides unusable ones. The other methods pass cool-time changes to every icon or
 * to the icon whose name is the skill index.
 */
using UnityEngine;
using System.Collections.Generic;
using Ralratia;

public class PvPSkill : MonoBehaviour 
{
	public List<SkillIcon> SkillIcons;
	
	// Use this for initialization	
	public void Init()
	{
		int index = UserInfo.instance.GetPartyIndexFromID(name);
		if(index == -1)
		{
			gameObject.SetActiveRecursively(false); 
		}
		else
		{
			Character character = UserInfo.instance.GetPartyCharacter(index);

			for(int i = SkillIcons.Count - 1; i >= 0; i--)
			{
				CharacterSkillInfo skill = CharacterSkillManager.instance.GetCharacterSkill(character.ID, SkillIcons[i].SkillNum);
				// Only Active skills are handled here; other icons are left untouched.
				if(skill.Type == CharacterSkillInfo.SkillType.Active)
				{
					if(character.IsUseableSkill(SkillIcons[i].SkillNum))
					{
						SkillIcons[i].CoolTime = CharacterSkillManager.instance.GetCharacterSkill(character.ID, SkillIcons[i].SkillNum).CoolTime;
					}
					else
					{
						SkillIcons[i].gameObject.SetActiveRecursively(false);
					}
				}
			}
		}
	}
	
	public void BeFullCoolTime()
	{
		foreach(SkillIcon skill in SkillIcons)
		{
			skill.BeFullCoolTime();
		}
	}
	
	public void ResetCoolTime(int index)
	{
		string skillNum = index.ToString();
		foreach(SkillIcon skill in SkillIcons)
		{
			// Icons are found by GameObject name, so skill index 2 targets the icon named "2".
			// Only the first match changes, and no match does nothing.
			if(skill.name == skillNum)
			{
				skill.ResetCoolTime();
				break; 
			}
		}
	}
	
	public void SetCoolTime(int index, float val)
	{
		string skillNum = index.ToString();
		foreach(SkillIcon skill in SkillIcons)
		{
			if(skill.name == skillNum)
			{
				// Adds to the current cool time rather than replacing it.
				skill.CoolTime += val;
				break; 
			}
		}
	}
	
	public void ReduceCoolTimerAll(float val)
	{
		foreach(SkillIcon skill in SkillIcons)
		{
			skill.ReduceCoolTimer(val);
		}
	}
}
