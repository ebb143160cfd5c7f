using UnityEngine;

namespace Ralratia.StateMachine
{
	//Estado de tempo de Skill.
	public static class UnitBuff_SkillTimerFactory
	{
		public static IState<USType> CreateBuff_SkillTimer(Unit unit, params object[] parameters)
		{
			switch(unit.StateTypes.buff_SkillTimerType)
			{
			case UnitBuff_SkillTimerType.Buff_SkillTimer:
				return new UnitBuff_SkillTimer(unit, parameters);
			}	
			return null;
		}
	}

	//Estado de tempo de Skill.
	public class UnitBuff_SkillTimer : IState<USType>
	{
		#region Declaracao de variaveis
		private Unit			_Unit;					//Ponteiro da unidade
		private float  _Range ;
		private float			_Time;					//Tempo de duracao do efeito
		#endregion
		
		#region Construtores
		/// <summary>
		/// Parameters are (float range, int time). The constructor and Refresh both divide
		/// the time by 100, so the same input gives the same amount.
		/// </summary>
		public UnitBuff_SkillTimer (Unit unit, params object[] parameters)
		{
			_Unit = unit;
			_Range = (float)parameters[0];
			_Time = (int)parameters[1];
			_Time /= 100.0f ;
		}
		#endregion
		
		#region Propriedades
		public USType StateType
		{
			get{return USType.Buff_SkillTimer;}
		}
		#endregion
		
		#region Metodos
		public void Enter ()
		{			
		}
		
		/// <summary>
		/// Runs every update with no duration limit, so this effect ends only when stopped from
		/// outside. Units that are neither Hero nor PvP do nothing.
		/// </summary>
		public void Update ()
		{
			
			if ( _Unit.ObjectType == UOBJ_Type.Character )
				GameManager.instance.SetAreaSkillTimer( _Unit.CurPos, _Range, -_Time  ) ;
			else if ( _Unit.ObjectType == UOBJ_Type.PvP )
				PvPGameManager.instance.SetAreaSkillTimer_PvP ( _Unit.CurPos, _Range, -_Time  ) ;
		}
		
		
		public void Exit ()
		{	
		}
		
		
		public void Refresh(params object[] parameters)
		{
			Exit();
			_Range = (float)parameters[0];
			_Time = (int)parameters[1];
			_Time /= 100.0f ;
		}
		#endregion
		
	}
}
