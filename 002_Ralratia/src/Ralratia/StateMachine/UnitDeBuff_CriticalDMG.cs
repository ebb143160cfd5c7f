using UnityEngine;

namespace Ralratia.StateMachine
{
	//Estado que aumenta o dano crital percentual.
	public static class UnitDeBuff_CriticalDMGFactory
	{
		public static IState<USType> CreateDeBuff_CriticalDMG(Unit unit, params object[] parameters)
		{
			switch(unit.StateTypes.deBuff_CriticalDMGType)
			{
			case UnitDeBuff_CriticalDMGType.DeBuff_CriticalDMG:
				return new UnitDeBuff_CriticalDMG(unit, parameters);
			}	
			return null;
		}
	}

	
	//Estado que aumenta o dano crital percentual.
	public class UnitDeBuff_CriticalDMG : IState<USType>
	{
		#region Declaracao de variaveis
		private Unit			_Unit;					//Ponteiro da unidade
		private float			_Time;					//Tempo de duracao do efeito
		private float			_AddValue;			//Quantidade de aumento do dano critico;
		private Timer			_Timer;					//Contador de tempo do efeito
		#endregion
		
		#region Construtores
		public UnitDeBuff_CriticalDMG (Unit unit, params object[] parameters)
		{
			_Unit = unit;
			// The amount is unboxed as float here and in Refresh, as Unit.AddCriticalDMGBuff boxes it.
			_AddValue = (float)parameters[0];
			_Time = (float)parameters[1];
			
			if(_Time > 0)
				_Timer = new Timer();
		}
		#endregion
		
		#region Propriedades
		public USType StateType
		{
			get{return USType.DeBuff_CriticalDMG;}
		}
		#endregion
		
		#region Metodos
		public void Enter ()
		{
			// This is an additive change, and Exit subtracts the same amount.
			_Unit.CriticalDMG += _AddValue;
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
			//Retorna o dano critico da unidade.
			_Unit.CriticalDMG -= _AddValue;
			
			if(_Time > 0)
			{
				_Timer.Stop();
			}
		}
		
		
		public void Refresh(params object[] parameters)
		{
			//Sai do estado e reinicia com os novos parametros
			Exit();
			
			_AddValue = (float)parameters[0];
			_Time = (float)parameters[1];
			_Unit.CriticalDMG += _AddValue;
			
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
