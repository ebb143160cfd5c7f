using UnityEngine;

namespace Ralratia.StateMachine
{
	//Estado de alteracao temporaria da taxa de critico.
	public static class UnitDeBuff_CriticalRateFactory
	{
		public static IState<USType> CreateDeBuff_CriticalRate(Unit unit, params object[] parameters)
		{
			switch(unit.StateTypes.deBuff_CriticalRateType)
			{
			case UnitDeBuff_CriticalRateType.DeBuff_CriticalRate:
				return new UnitDeBuff_CriticalRate(unit, parameters);
			}	
			return null;
		}
	}

	//Estado de alteracao temporaria da taxa de critico.
	public class UnitDeBuff_CriticalRate : IState<USType>
	{
		#region Declaracao de variaveis
		private Unit			_Unit;					//Ponteiro da unidade
		private float			_Time;					//Tempo de duracao do efeito
		private int			_Percentage;					//Diferenca da taxa de critico
		private int 		   _OldPercentage;
		private Timer			_Timer;					//Contador de tempo do efeito
		#endregion
		
		#region Construtores
		public UnitDeBuff_CriticalRate (Unit unit, params object[] parameters)
		{
			_Unit = unit;
			_Percentage = (int)parameters[0];
			_Time = (float)parameters[1];
			
			if(_Time > 0)
				_Timer = new Timer();
		}
		#endregion
		
		#region Propriedades
		public USType StateType
		{
			get{return USType.DeBuff_CriticalRate;}
		}
		#endregion
		
		#region Metodos
		public void Enter ()
		{			
			// Snapshot of the rate before this effect is applied.
			_OldPercentage = _Unit.CriticalRate ;
			_Unit.CriticalRate += _Percentage;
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
			//Retorna a taxa de critico da unidade.
			_Unit.CriticalRate -= _Percentage ;
			
			if(_Time > 0)
			{
				_Timer.Stop();
			}
		}
		
		public void Refresh(params object[] parameters)
		{
			//Sai do estado e reinicia com os novos parametros
			Exit();
			_Percentage = (int)parameters[0];
			_Time = (float)parameters[1];
			// Exit removed the previous difference, so the new one is applied here.
			_Unit.CriticalRate += _Percentage ;
			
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
