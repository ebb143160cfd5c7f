using UnityEngine;

namespace Ralratia.StateMachine
{
	//Estado de invencibilidade.
	public static class UnitBuff_InvincibleFactory
	{
		public static IState<USType> CreateBuff_Invincible(Unit unit, params object[] parameters)
		{
			switch(unit.StateTypes.buff_InvincibleType)
			{
			case UnitBuff_InvincibleType.Buff_Invincible:
				return new UnitBuff_Invincible(unit, parameters);
			}	
			return null;
		}
	}
		
	public class UnitBuff_Invincible : IState<USType>
	{
		#region Declaracao de variaveis
		private Unit			_Unit;					//Ponteiro da unidade
		private int _SubSkillNum;
		private float			_Time;					//Tempo de duracao do efeito
		private Timer			_Timer;					//Contador de tempo do efeito
		#endregion
		
		#region Construtores
		/// <summary>
		/// Parameters are (int sub-effect index, float duration); the index selects an entry in
		/// SubSkillEffects.
		/// </summary>
		public UnitBuff_Invincible (Unit unit, params object[] parameters)
		{
			_Unit = unit;
			_SubSkillNum = (int)parameters[0];
			_Time = (float)parameters[1];
			
			if(_Time > 0)
				_Timer = new Timer();
		}
		#endregion
		
		#region Propriedades
		public USType StateType
		{
			get{return USType.Buff_Invincible;}
		}
		#endregion
		
		#region Metodos
		public void Enter ()
		{	
			_Unit.ActiveSubEffect( _Unit, _SubSkillNum);
			// Invincibility is modelled as +100 evasion, and Exit subtracts the same amount.
			_Unit.EvasionRate += 100 ;
			if(_Time > 0)
			{
				_Timer.Start();	
			}
		}
		
		public void Update ()
		{
			//Se o tempo for dirente de zero e o tempo alcan輊do maior que o tempo de estado, sai do estado.
			if(_Time > 0 && _Timer.CurrentTime >= _Time)
			{
				_Unit.StopState(this);	
			}
		}
		
		public void Exit ()
		{	
			// Uses the index current at exit, so if a refresh changed it, a different effect from
			// the one activated is hidden.
			_Unit.SubSkillEffects[_SubSkillNum].SetActiveRecursively(false);
			_Unit.EvasionRate -= 100 ;
			if(_Time > 0)
			{
				_Timer.Stop();
			}
		}
		
		
		/// <summary>
		/// Refresh does not call Exit, so the evasion bonus is not stacked a second time.
		/// </summary>
		public void Refresh(params object[] parameters)
		{
			_SubSkillNum = (int)parameters[0];
			_Time = (float)parameters[1];
			
			//Caso o tempo seja dirente de 0, comeca a contar o tempo.
			if(_Time > 0)
			{
				if(_Timer == null)
				{
					_Timer = new Timer();
					_Timer.Start();
				}
				else
				{
					_Timer.Restart();	
				}
			}
		}
		#endregion
	}
}
