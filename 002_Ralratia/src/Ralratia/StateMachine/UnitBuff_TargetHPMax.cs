using UnityEngine;

namespace Ralratia.StateMachine
{
	//Estado de aumento da vida maxima.
	public class UnitBuff_TargetHPMax : IState<USType>
	{
		#region Declaracao de variaveis
		private Unit			_Unit;					//Ponteiro da unidade
		private float			_Time;					//Tempo de duracao do efeito
		private int				_AddValue;				//Quantidade de aumento da vida maxima;
		private Timer			_Timer;					//Contador de tempo do efeito
		#endregion
		
		#region Construtores
		/// <summary>
		/// Same parameters as the HP maximum effect, but only the maximum changes and current HP is
		/// left alone.
		/// </summary>
		public UnitBuff_TargetHPMax (Unit unit, params object[] parameters)
		{
			_Unit = unit;
			_AddValue = (int)parameters[0];
			_Time = (float)parameters[1];
			
			if(_Time > 0)
				_Timer = new Timer();
		}
		#endregion
		
		#region Propriedades
		public USType StateType
		{
			// Reports the same state type as UnitBuff_HPMax, so anything keyed on the state type
			// treats both as one effect.
			get{return USType.Buff_HPMax;}
		}
		#endregion
		
		#region Metodos
		public void Enter ()
		{	
			_Unit.MaxHP += _AddValue;
			_Unit.HealthUI.MaxHealthPower += _AddValue;
			if(_Unit.HealthIcon != null)
			{
				_Unit.HealthIcon.MaxHealthPower = _Unit.HealthUI.MaxHealthPower;
			}
			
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
			//Retorna a vida maxima da unidade.
			_Unit.MaxHP -= _AddValue;
			_Unit.HealthUI.MaxHealthPower -= _AddValue;
			if(_Unit.HealthIcon != null)
			{
				_Unit.HealthIcon.MaxHealthPower = _Unit.HealthUI.MaxHealthPower;
			}
			
			if(_Time > 0)
			{
				_Timer.Stop();
			}
		}
		
		
		/// <summary>
		/// The new amount is applied again after Exit, replacing the previous bonus on the
		/// maximum.
		/// </summary>
		public void Refresh(params object[] parameters)
		{
			//Sai do estado e reinicia com os novos parametros
			Exit();
			_AddValue = (int)parameters[0];
			_Time = (float)parameters[1];
			
			_Unit.MaxHP += _AddValue;
			_Unit.HealthUI.MaxHealthPower += _AddValue;
			if(_Unit.HealthIcon != null)
			{
				_Unit.HealthIcon.MaxHealthPower = _Unit.HealthUI.MaxHealthPower;
			}
			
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
