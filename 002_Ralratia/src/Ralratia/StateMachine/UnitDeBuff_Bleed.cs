/*
 * Damages a unit at a fixed interval for a set duration, flashing its color on ticks. It ends
 * early if the unit is dead or disappearing.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	//Estado para tirar vida a cada tempo determinado.
	public static class UnitDeBuff_BleedFactory
	{
		public static IState<USType> CreateDeBuff_Bleed(Unit unit, params object[] parameters)
		{
			switch(unit.StateTypes.deBuff_BleedType)
			{
			case UnitDeBuff_BleedType.DeBuff_Bleed:
				return new UnitDeBuff_Bleed(unit, parameters);
			}	
			return null;
		}
	}

	
	//Estado para tirar vida a cada tempo determinado.
	public class UnitDeBuff_Bleed : IState<USType>
	{
		#region Declaracao de variaveis
		private Unit			_Unit;					//Ponteiro da unidade
		private Unit _Attacker;
		private float _CycleTime ;
		private int _Damage;
		private float _Time;
		private float _Cycle;
		/// <summary>
		/// Created with the field, so the timer exists even with zero duration. The bleed then
		/// lasts until the unit dies or disappears.
		/// </summary>
		private Timer _Timer = new Timer() ;
		#endregion
		
		#region Construtores
		public UnitDeBuff_Bleed (Unit unit, params object[] parameters)
		{
			_Unit = unit;
			_Attacker = (Unit)parameters[0];
			_Damage = (int)parameters[1];
			_Time = (float)parameters[2];
			_Cycle = (float)parameters[3];
		}
		#endregion
		
		#region Propriedades
		public USType StateType
		{
			// Reports the bleed debuff state type.
			get{return USType.DeBuff_Bleed;}
		}
		#endregion
		
		#region Metodos
		public void Enter ()
		{			
			_Timer.Start();
		}
		
		public void Update ()
		{
			// The strict greater-than lets a tick landing exactly on the duration still run.
			if (( _Time > 0 && _Timer.CurrentTime > _Time) || _Unit.CurrentState == USType.Dead || _Unit.CurrentState == USType.Disappear)
			{
				_Unit.Event_Color_Normal() ;
				_Unit.StopState(this);	
			}
			else if(_Timer.CurrentTime >= _CycleTime)
			{
				_CycleTime += _Cycle;
				_Unit.AddBleedDamage( _Attacker, _Damage ) ;
				// The damage color shows only in the first 0.1 s of each 0.3 s window. For
				// example, 0.65 s gives 0.05 and flashes, while 0.5 s gives 0.2 and stays normal.
				if( _Timer.CurrentTime % 0.3f  < 0.1f)
				{
					_Unit.Event_Color_Damage() ;
				}
				else
				{
					_Unit.Event_Color_Normal() ;
				}
			}
		}
		
		
		
		public void Exit ()
		{	
			_Timer.Stop() ;
		}
		
		public void Refresh(params object[] parameters)
		{
			Exit();
			
			_Attacker = (Unit)parameters[0];
			_Damage = (int)parameters[1];
			_Time = (float)parameters[2];
			_Cycle = (float)parameters[3];
			
			_Timer.Restart() ;
			// A zeroed cycle time makes the next Update tick at once with the new damage.
			_CycleTime = 0 ;
		}
		#endregion
		
	}
}
