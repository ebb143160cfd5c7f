
namespace Ralratia.StateMachine
{
	//Estado de decremento de dano de ataque e dano de skill.
	public static class UnitDeBuff_DMGFactory
	{
		/// <summary>
		/// Returns null for any damage debuff type other than DeBuff_DMG.
		/// </summary>
		public static IState<USType> CreateDeBuff_DMG(Unit unit, params object[] parameters)
		{
			switch(unit.StateTypes.deBuff_DMGType)
			{
			case UnitDeBuff_DMGType.DeBuff_DMG:
				return new UnitDeBuff_DMG(unit, parameters);
			}	
			return null;
		}
	}
}
