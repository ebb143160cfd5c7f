using UnityEngine;

namespace Ralratia.StateMachine
{
	//Estado para Recuperar a vida a cada tempo  determinado.
	public static class UnitBuff_HealFactory
	{
		/// <summary>
		/// Returns null for any heal type other than Buff_Heal; callers must handle that.
		/// </summary>
		public static IState<USType> CreateBuff_Heal(Unit unit, params object[] parameters)
		{
			switch(unit.StateTypes.buff_HealType)
			{
			case UnitBuff_HealType.Buff_Heal:
				return new UnitBuff_Heal(unit, parameters);
			}	
			return null;
		}
	}

	
	//Estado para Recuperar a vida a cada tempo  determinado.
	public class UnitBuff_Heal : IState<USType>
	{
		#region Declaracao de variaveis
		private Unit			_Unit;					//Ponteiro da unidade
		private Unit _Attacker;
		private float _CycleTime ;
		private int _Heal;
		private float _Time;
		private float _Cycle;
		private Timer _Timer = new Timer() ;
		#endregion
		
		#region Construtores
		/// <summary>
		/// Parameters are (Unit attacker, int heal, float duration, float cycle), and the attacker
		/// is credited with each heal.
		/// </summary>
		public UnitBuff_Heal (Unit unit, params object[] parameters)
		{
			_Unit = unit;
			_Attacker = (Unit)parameters[0];
			_Heal = (int)parameters[1];
			_Time = (float)parameters[2];
			_Cycle = (float)parameters[3];
		}
		#endregion
		
		#region Propriedades
		public USType StateType
		{
			get{return USType.Buff_Heal;}
		}
		
		#endregion
		
		#region Metodos
		public void Enter ()
		{		
			SFXManager.instance.Play((int)SFXList.SFX_Buff_Regeneration, false) ;
			_Timer.Start();
		}
		
		public void Update ()
		{
			//Se o tempo for dirente de zero e o tempo alcan輊do maior que o tempo de estado, sai do estado.
			if (( _Time > 0 && _Timer.CurrentTime > _Time) || _Unit.CurrentState == USType.Dead || _Unit.CurrentState == USType.Disappear)
			{
				_Unit.Event_Color_Normal() ;
				_Unit.StopState(this);	
			}
			else if(_Timer.CurrentTime >= _CycleTime)
			{
				_CycleTime += _Cycle;
				_Unit.AddHeal(_Attacker, _Heal);
			}
		}
		
		public void Exit ()
		{	
			_Timer.Stop() ;
		}
		
		
		public void Refresh(params object[] parameters)
		{
			//Sai do estado e reinicia com os novos parametros
			Exit();
			
			_Attacker = (Unit)parameters[0];
			_Heal = (int)parameters[1];
			_Time = (float)parameters[2];
			_Cycle = (float)parameters[3];
			
			// The cycle counter is reset together with the timer, otherwise ticks would be skipped
			// until the new time caught up.
			_Timer.Restart() ;
			_CycleTime = 0 ;
		}
		#endregion
		
	}
}
