using UnityEngine;

namespace Ralratia.StateMachine
{
	//Estado de escudo.
	public static class UnitBuff_ShieldFactory
	{
		public static IState<USType> CreateBuff_Shield(Unit unit, params object[] parameters)
		{
			switch(unit.StateTypes.buff_ShieldType)
			{
			case UnitBuff_ShieldType.Buff_Shield:
				return new UnitBuff_Shield(unit, parameters);
			}	
			return null;
		}
	}

	//Estado de escudo.
	public class UnitBuff_Shield : IState<USType>
	{
		#region Declaracao de variaveis
		private Unit			_Unit;					//Ponteiro da unidade
		private float			_Time;					//Tempo de duracao do efeito
		private float			_HP;					//Vida restante do escudo
		private Timer			_Timer;					//Contador de tempo do efeito
		#endregion
		
		#region Construtores
		public UnitBuff_Shield (Unit unit, params object[] parameters)
		{
			_Unit = unit;
			// The shield's HP is cast from an int parameter and then stored as a float.
			_HP = (int)parameters[0];
			_Time = (float)parameters[1];
			
			if(_Time > 0)
				_Timer = new Timer();
		}
		#endregion
		
		#region Propriedades
		public USType StateType
		{
			get{return USType.Buff_Shield;}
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
		
		//Aplica o dano ao escudo e sai do estado quando ele se esgota.
		public void AddDamage(float damage)
		{
			_HP += damage;
			if(_HP < 0)
			{
				_Unit.StopState(this);
			}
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
			_HP = (int)parameters[0];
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
