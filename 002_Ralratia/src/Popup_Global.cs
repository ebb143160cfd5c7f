/*
 * Runs a modal popup with a heading, body text and yes/no buttons. SetPopup sets which buttons
 * appear and locks their controls. Start then plays the opening animation, or skips it when time
 * is paused, and Event_Create_End unlocks the buttons and sets Create. A yes or no press records
 * Result only while Create is true, then closes through the delete animation or directly, and
 * Event_Delete_End raises Delete.
 */
using UnityEngine;

using Ralratia;

public class Popup_Global : MonoBehaviour {
	//---------------------------------------------------------------------------------------------
	public SpriteText Head;
	public SpriteText Body;
	
	public GameObject Button_Yes;
	public GameObject Button_No;
	public GameObject Button_Empty;
	//---------------------------------------------------------------------------------------------
	public Popup_Result Result { get; set; }
	public bool Create { get; set; }
	public bool Delete { get; set; }
	//---------------------------------------------------------------------------------------------
	public virtual void Awake() {
		Result		= Popup_Result.NULL;
		Create		= false;
		Delete		= false;
	}
	
	/// <summary>
	/// When timeScale is zero the animation would not advance, so creation is finished at once;
	/// otherwise Sample applies the animation's first frame immediately.
	/// </summary>
	public virtual void Start() {
		if(Time.timeScale == 0.0F)
			Event_Create_End();
		else {
			animation.Play("ani_create");
			animation.Sample();
		}
	}
	//---------------------------------------------------------------------------------------------
	public void SetPopup(string head, string body, Popup_Type type) {
		InitButton(type);
		Head.Text = head;
		Body.Text = Color.black + body;
	}
	//---------------------------------------------------------------------------------------------
	public void InitButton(Popup_Type type) {
		// A single-button type hides the unused button and shows Button_Empty in its place; any
		// other type keeps both buttons and hides Button_Empty.
		switch(type) {
		case Popup_Type.Yes:
			Button_No.active = false;
			Button_Empty.active = true;
			break;
		case Popup_Type.No:
			Button_Yes.active = false;
			Button_Empty.active = true;
			break;
		default:
			Button_Empty.active = false;
			break;
		}
		
		SetButtonControlls(false);
	}
	//---------------------------------------------------------------------------------------------
	public void SetButtonControlls(bool val) {
		Button_Yes.GetComponent<UIButton>().controlIsEnabled = val;
		Button_No.GetComponent<UIButton>().controlIsEnabled = val;
	}
	//---------------------------------------------------------------------------------------------
	public virtual void YesButton() {
		// Ignores presses before the popup has finished opening; clearing Create here makes later
		// yes presses no-ops.
		if(!Create) return;
		
		Create = false;
		Result = Popup_Result.YES;
		
		if(Time.timeScale == 0.0F)
			Event_Delete_End();
		else
			animation.Play("ani_delete");
		
		if(SFXManager.instance != null) SFXManager.instance.PlaySound((int)SFXList.SFX_Select);
	}
	
	public virtual void NoButton() {
		if(!Create) return;
		
		Result = Popup_Result.NO;
		if(Time.timeScale == 0.0F)
			Event_Delete_End();
		else
			animation.Play("ani_delete");
		
		if(SFXManager.instance != null) SFXManager.instance.PlaySound((int)SFXList.SFX_Cancel);
	}
	//---------------------------------------------------------------------------------------------
	public void Event_Create_End() {
		SetButtonControlls(true);
		Create = true;
	}
	
	public void Event_Delete_End() {
		Delete = true;
	}
}
