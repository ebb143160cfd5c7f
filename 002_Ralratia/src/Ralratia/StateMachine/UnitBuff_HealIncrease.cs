using UnityEngine;

namespace Ralratia.StateMachine
{
	//Estado de aumento da recupera癟o de vida.
	public static class UnitBuff_HealIncreaseFactory
	{
		public static IState<USType> CreateBuff_HealIncrease(Unit unit, params object[] parameters)
		{
			switch(unit.StateTypes.buff_HealIncreaseType)
			{
			case UnitBuff_HealIncreaseType.Buff_HealIncrease:
				return new UnitBuff_HealIncrease(unit, parameters);
			}	
			return null;
		}
	}

	//Estado de aumento da recupera癟o de vida.
	public class UnitBuff_HealIncrease : IState<USType>
	{
		#region Declaracao de variaveis
		private Unit			_Unit;					//Ponteiro da unidade
		private float			_Time;					//Tempo de duracao do efeito
		private float			_Percentage;			//Percentual de aumento da recuperacao de vida;
		private Timer			_Timer;					//Contador de tempo do efeito
		#endregion
		
		#region Construtores
		/// <summary>
		/// The percentage is stored as a factor, so 30 becomes 0.3.
		/// </summary>
		public UnitBuff_HealIncrease (Unit unit, params object[] parameters)
		{
			_Unit = unit;
			_Percentage = (int)parameters[0] * 0.01f;
			_Time = (float)parameters[1];
			
			if(_Time > 0)
				_Timer = new Timer();
		}
		#endregion
		
		#region Propriedades
		public USType StateType
		{
			get{return USType.Buff_HealIncrease;}
		}
		#endregion
		
		#region Metodos
		public void Enter ()
		{			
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
		
		
		/// <summary>
		/// Returns only the extra amount, not the boosted total. A heal of 50 at 30% returns 15,
		/// and the caller adds it.
		/// </summary>
		public float Invoke(float heal)
		{
			return heal * _Percentage;
		}
		
		public void Exit ()
		{	
			if(_Time > 0)
			{
				_Timer.Stop();
			}
		}
		
		
		public void Refresh(params object[] parameters)
		{
			//Sai do estado e reinicia com os novos parametros
			Exit();
			
			// Refresh only replaces values, because this effect changes no unit stat on entry.
			_Percentage = (int)parameters[0] * 0.01f;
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
