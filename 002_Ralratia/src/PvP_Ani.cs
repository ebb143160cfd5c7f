/*
 * Animation-event relay that calls the linked PvP component's Play when the effect animation ends.
 */
using UnityEngine;

public class PvP_Ani : MonoBehaviour {
	
	public PvP _PvP;
	
	public void Event_End_Ani_Effect()
	{
		_PvP.Play();
	}
}
