/*
 * When the enchant animation ends, tells the enchant popup or party-skill popup to finish,
 * otherwise hides itself.
 */
using UnityEngine;

public class Enchant_Effect : MonoBehaviour {
	
	public Popup_Enchant		Popup;
	public Popup_PartySkill_Enchant			PatyPopup;
	
	public void Event_Enchant_End()
	{
		if(Popup != null)
			Popup.Enchant_End();
		else if(PatyPopup != null)
			PatyPopup.Enchant_End();
		else
			gameObject.SetActiveRecursively(false);
	}
}
