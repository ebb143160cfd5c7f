using Ralratia.StateMachine.Enum;

namespace Ralratia.StateMachine
{
	//Estado de decremento de dano de ataque e dano de skill.
	public static class UnitDeBuff_DMGFactory
	{
		/// <summary>
		/// Returns null for any damage debuff type other than Normal.
		/// </summary>
		public static IState<USType> CreateDeBuff_DMG(Unit unit, params object[] parameters)
		{
			switch(unit.StateTypes.deBuff_DMGType)
			{
			case UnitDeBuff_DMGType.Normal:
				return new UnitDeBuff_DMG(unit, parameters);
			}	
			return null;
		}
	}
}
