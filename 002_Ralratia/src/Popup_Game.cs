/*
 * Message popup. Yes and No record the Result, set Delete and play a sound. The owner polls Delete
 * and Result and destroys the popup, as TitleUI.Update does.
 */
using UnityEngine;
using Ralratia;

public class Popup_Game : Popup_Global {
	

	public override void Start () 
	{
		SetButtonControlls(true);
	}

	public void SetPopup(string head, string body, Popup_Type type)
	{
		InitButton(type);
		
		Head.Text = head;
		// Color.black is prepended to the body text before it is assigned.
		Body.Text = Color.black + body;
	}
	
	public virtual void YesButton()
	{
		Result = Popup_Result.YES;
		Delete = true;
		
		SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
	}
	
	public virtual void NoButton()
	{
		Result = Popup_Result.NO;
		Delete = true;
		
		SFXManager.instance.PlaySound((int)SFXList.SFX_Cancel);
	}
}
