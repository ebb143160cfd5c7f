/*
 * One skill slot. It shows a lock when it holds no skill, highlights its skill icon on selection,
 * and runs the same enchant-button open and close animation flow as PartySkillSlot. Awake expects
 * children named Button_Enchant and Lock.
 */
using UnityEngine;

public class SkillSlot : MonoBehaviour 
{	
	/// <summary>
	/// Selecting this slot unselects GroupSlot; the link is one-way, so each slot of a pair needs
	/// its own GroupSlot set for the two to exclude each other.
	/// </summary>
	public SkillSlot GroupSlot;
	public int GroupSlotNum;
	
	private UIButton Button_Enchant;
	private GameObject Lock;
	private GameObject Icon;
	
	// Use this for initialization
	void Awake () 
	{
		Button_Enchant = transform.FindChild("Button_Enchant").gameObject.GetComponent<UIButton>();
		Button_Enchant.gameObject.active = false;
		Lock = transform.FindChild("Lock").gameObject;
	}
	
	public void SetSkill(GameObject skill)
	{
		Icon = skill;
		
		// A null skill shows the lock; a real skill hides the lock and starts unselected.
		if(Icon == null)
		{
			Lock.SetActiveRecursively(true);
		}
		else
		{
			Lock.SetActiveRecursively(false);
			Icon.GetComponent<SkillInfo>().UnSelectSkill();
		}
	}
	
	public void SelectSkill()
	{
		// Requires an Icon with SkillInfo, so call it only after SetSkill was given a non-null
		// skill.
		Icon.GetComponent<SkillInfo>().SelectSkill();		
		
		if(GroupSlot != null)
			GroupSlot.UnSelectSkill();
	}
	
	public void UnSelectSkill()
	{
		Icon.GetComponent<SkillInfo>().UnSelectSkill();				
	}
	
	public void SetOpenButtonAni()
	{
		gameObject.animation.Play("ani_open_button");
		Button_Enchant.gameObject.active = true;
		// The button stays visible but unclickable until Event_End_OpenButtonAni fires.
		Button_Enchant.controlIsEnabled = false;
	}
	
	public void Event_End_OpenButtonAni()
	{
		Button_Enchant.controlIsEnabled = true;
	}
	
	public void SetCloseButtonAni()
	{
		gameObject.animation.Play("ani_close_button");
		Button_Enchant.controlIsEnabled = false;
	}
	
	public void Event_End_CloseButtonAni()
	{
		Button_Enchant.gameObject.active = false;
	}
}
