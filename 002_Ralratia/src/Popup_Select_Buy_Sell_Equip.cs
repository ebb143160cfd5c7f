/*
 * Extends Popup_Select_Buy_Sell with an Equip flag that starts at 1 and is toggled between 1 and 0
 * by CheckButton, with a sound.
 */
using UnityEngine;

public class Popup_Select_Buy_Sell_Equip : Popup_Select_Buy_Sell {
	
	public SpriteText Text_Equip;
	public UIStateToggleBtn Check_Equip;
	public int Equip;
	
	public override void Awake()
	{
		base.Awake();
		
		Equip = 1;
	}
	
	public void SetEquipText(string str)
	{
		Text_Equip.Text = str;
		Vector3 pos = Text_Equip.transform.localPosition;
		pos.x = -25;
		Text_Equip.transform.localPosition = pos;
       
		// The checkbox sits 25 past half the text width: text 100 wide puts it at x = 75.
		int Width = (int)(Text_Equip.GetWidth(str)/2);
		pos = Check_Equip.transform.localPosition;
		pos.x = Width + 25;
		Check_Equip.transform.localPosition = pos;
	}
	
	public void CheckButton()
	{
		SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
		if (Equip == 0)
				Equip = 1;
		else
				Equip = 0;
	}
}
