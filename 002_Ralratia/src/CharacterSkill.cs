/*
 * Lays out and drives the row of skill buttons for one party character, found by this GameObject's
 * name. Init looks the character up through MyInfo.instance and CharacterSkillManager.instance,
 * keeps the usable active skills, places them right to left and hides the row. The other methods
 * pass cooldown start, refill, extension and reduction on to each button's SkillIcon, matching a
 * button by its name as a skill number.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterSkill : MonoBehaviour {
	public List<UIButton> SkillIcons;
	public float StepX = 100;

	void OnDestroy()
	{
	}
	public bool EnableControls
	{ 
		set
		{
			foreach(UIButton skillIcon in SkillIcons)
			{
				// Buttons still cooling down keep their current state, so enabling the controls
				// does not make them clickable before their cooldown ends.
				if(skillIcon.GetComponent<SkillIcon>().IsCoolTime==false)
				{
					if(skillIcon.controlIsEnabled != value)
						skillIcon.controlIsEnabled = value;
				}
			}
		} 
	}
	public bool Hidden
	{
		set
		{
			// Scaling to zero hides the row while its objects stay active.
			if(value) transform.localScale = new Vector3(0, 0, 1);
			else transform.localScale = new Vector3(1, 1, 1);
		}
	}
	public void Init()
	{
		int partyIndex = MyInfo.instance.GetPartyIndexFromID(name);
		// A character not in the party has this object and all its children deactivated.
		if(partyIndex==-1) gameObject.SetActiveRecursively(false);
		else
		{
			Ralratia.Character character = MyInfo.instance.GetPartyCharacter(partyIndex);
			float stepX = 0;
			// Walking backwards puts the last usable icon at x=0 and each earlier one StepX
			// further left. With StepX 100 and three usable skills, icons 2, 1 and 0 sit at 0,
			// -100 and -200. Passive skills are neither moved nor deactivated.
			for(int i=SkillIcons.Count-1; i>=0; i--)
			{
				// Each button's name must parse as an integer; otherwise Convert.ToInt32 throws.
				int skillNum = System.Convert.ToInt32(SkillIcons[i].name);
				Ralratia.CharacterSkillInfo charSkillInfo =  CharacterSkillManager.instance.GetCharacterSkill(character.ID, skillNum);
				if(charSkillInfo.Type==Ralratia.CharacterSkillInfo.SkillType.Active)
				{
					if(character.IsUseableSkill(skillNum))
					{
						SkillIcons[i].GetComponent<SkillIcon>().CoolTime = CharacterSkillManager.instance.GetCharacterSkill(character.ID, skillNum).CoolTime;
						SkillIcons[i].transform.localPosition = new Vector3(stepX, 0, 0);
						stepX -= StepX;
					}
					else
					{
						SkillIcons[i].gameObject.SetActiveRecursively(false);
					}
				}
			}
			Hidden = true;
		}
	}
	public void BeFullCoolTime()
	{
		foreach(UIButton skillIcon in SkillIcons)
		{
			// Only active icons are refilled and re-enabled.
			if(skillIcon.gameObject.active)
 			{
				skillIcon.GetComponent<SkillIcon>().BeFullCoolTime();
				skillIcon.controlIsEnabled = true;
			}
		}
	}
	public void ResetCoolTime(int index)
	{
		string strIndex = index.ToString();
		foreach(UIButton skillIcon in SkillIcons)
		{
			// Only the first button whose name matches is handled; if none matches, nothing
			// happens.
			if(skillIcon.name==strIndex)
			{
				if(skillIcon.gameObject.active)
				{
					skillIcon.GetComponent<SkillIcon>().ResetCoolTime();
					skillIcon.controlIsEnabled = false;
				}
				return;
			}
		}
	}
	public void SetCoolTime(int index, float val)
	{
		string strIndex = index.ToString();
		foreach(UIButton skillIcon in SkillIcons)
		{
			if(skillIcon.name==strIndex)
			{
				// Adds val to the duration instead of replacing it, so a negative val shortens the
				// cooldown.
				skillIcon.GetComponent<SkillIcon>().CoolTime += val;
				return;
			}
		}
	}
	public void ReduceCoolTimerAll(float val)
	{
		foreach(UIButton skillIcon in SkillIcons)
			skillIcon.GetComponent<SkillIcon>().ReduceCoolTimer(val);
	}
	public bool RayCast(Ray ray)
	{
		RaycastHit hit;
		foreach(UIButton skillIcon in SkillIcons)
		{
			// Returns true on the first icon collider the ray hits within 2000 units.
			if(skillIcon.collider.Raycast(ray, out hit, 2000)) return true;
		}
		return false;
	}
}
