/*
 * Animation-event relay: each end event moves the linked Result to its next gold state.
 */
using UnityEngine;

public class Result_Ani : MonoBehaviour {
	
	public Result _Result;
	
	public void Event_End_Ani_GetIn()
	{
		_Result.SetState(Result.Result_State.GetGoldAdd);
	}
	
	public void Event_End_Ani_BonusIn()
	{
		_Result.SetState(Result.Result_State.BonusGoldAdd);
	}
}
