/*
 * Drives the enchant button through open and close animations. The button is shown but not
 * clickable while opening, and becomes clickable in the open-end event. Closing disables it at
 * once and hides it in the close-end event. Awake expects a child named Button_Enchant that
 * carries a UIButton.
 */
using UnityEngine;

public class PartySkillSlot : MonoBehaviour {
	
	private UIButton Button_Enchant;
	// Use this for initialization
	void Awake () {
		Button_Enchant = transform.FindChild("Button_Enchant").gameObject.GetComponent<UIButton>();
		Button_Enchant.gameObject.active = false;
	}
	
	public void SetOpenButtonAni()
	{
		gameObject.animation.Play("ani_open_button");
		Button_Enchant.gameObject.active = true;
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
