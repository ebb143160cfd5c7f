using UnityEngine;

namespace Ralratia.StateMachine
{
	//Estado de aumento de vida m醲.
	public class UnitBuff_HPMax : IState<USType>
	{
		#region Declaracao de variaveis
		private Unit			_Unit;					//Ponteiro da unidade
		private float			_Time;					//Tempo de duracao do efeito
		private int				_AddValue;				//Quantidade de aumento da vida maxima;
		private Timer			_Timer;					//Contador de tempo do efeito
		#endregion
		
		#region Construtores
		/// <summary>
		/// Parameters are expected as (int amount, float duration); casts throw if the boxed types
		/// differ. A duration of zero or less makes the effect last until stopped from outside.
		/// </summary>
		public UnitBuff_HPMax (Unit unit, params object[] parameters)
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
			get{return USType.Buff_HPMax;}
		}
		#endregion
		
		#region Metodos
		public void Enter ()
		{	
			// Current HP rises with the maximum, so a unit at 80/100 with an amount of 20 becomes
			// 100/120.
			_Unit.MaxHP += _AddValue;
			_Unit.HP += _AddValue;
			_Unit.HealthUI.MaxHealthPower += _AddValue;
			_Unit.HealthUI.HealthPower += _AddValue;
			if(_Unit.HealthIcon != null)
			{
				_Unit.HealthIcon.MaxHealthPower = _Unit.HealthUI.MaxHealthPower;
				// The icon copies the bar's maximum but adds to its own health, so it stays in
				// step only if it already matched.
				_Unit.HealthIcon.HealthPower += _AddValue;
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
			// Only the maximum is taken back, not the HP gained on entry; HP is clamped so it
			// never exceeds the lowered maximum.
			if(_Unit.HP > _Unit.MaxHP)
				_Unit.HP = _Unit.MaxHP;
			_Unit.HealthUI.MaxHealthPower -= _AddValue;
			_Unit.HealthUI.HealthPower = _Unit.HP;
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
		/// Exit removes the old amount and the new amount is then added here, as on entry.
		/// </summary>
		public void Refresh(params object[] parameters)
		{
			//Sai do estado e reinicia com os novos parametros
			Exit();
			_AddValue = (int)parameters[0];
			_Time = (float)parameters[1];
			_Unit.MaxHP += _AddValue;
			_Unit.HP += _AddValue;
			_Unit.HealthUI.MaxHealthPower += _AddValue;
			_Unit.HealthUI.HealthPower += _AddValue;
			if(_Unit.HealthIcon != null)
			{
				_Unit.HealthIcon.MaxHealthPower = _Unit.HealthUI.MaxHealthPower;
				_Unit.HealthIcon.HealthPower += _AddValue;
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
