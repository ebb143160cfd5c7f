using UnityEngine;

namespace Ralratia.StateMachine
{
	//Estado de esconder-se.
	public static class UnitBuff_HideFactory
	{
		/// <summary>
		/// Returns null for any hide type other than Buff_Hide.
		/// </summary>
		public static IState<USType> CreateBuff_Hide(Unit unit, params object[] parameters)
		{
			switch(unit.StateTypes.buff_HideType)
			{
			case UnitBuff_HideType.Buff_Hide:
				return new UnitBuff_Hide(unit, parameters);
			}	
			return null;
		}
	}
}
