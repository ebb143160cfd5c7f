/*
 * Receives animation events from a box-opening animation and passes them on to a Result screen or
 * an Inventory, then hides its own object when the effect animation ends.
 */
using UnityEngine;

public class BoxOpen_Ani : MonoBehaviour
{
	public Result _Result = null;
	public Inventory _Inven = null;
	
	public void Event_End_Ani_GetIn()
	{
		_Result.SetState(Result.Result_State.GetGoldAdd);
	}
	
	public void Event_End_Ani_BonusIn()
	{
		_Result.SetState(Result.Result_State.BonusGoldAdd);
	}

	public void Event_Inven_Box_Open()
	{
		// If both references are set, Result takes priority.
		if (_Result != null)
		{
			_Result.BoxOpen();
		}
		else if (_Inven != null)
		{
			_Inven.BoxOpen();
		}
	}

	public void Event_Inven_End_Ani_Effect()
	{
		this.gameObject.SetActiveRecursively(false);
	}
	
}//end public class BoxOpen_Ani : MonoBehaviour
