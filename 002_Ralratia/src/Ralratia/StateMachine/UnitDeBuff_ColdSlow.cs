using UnityEngine;

namespace Ralratia.StateMachine
{
	//Estado de slow temporario.
	public static class UnitDeBuff_ColdSlowFactory
	{
		public static IState<USType> CreateDeBuff_ColdSlow(Unit unit, params object[] parameters)
		{
			switch(unit.StateTypes.deBuff_ColdSlowType)
			{
			case UnitDeBuff_ColdSlowType.DeBuff_ColdSlow:
				return new UnitDeBuff_ColdSlow(unit, parameters);
			}	
			return null;
		}
	}

	//Estado de slow temporario.
	public class UnitDeBuff_ColdSlow : IState<USType>
	{
		#region Declaracao de variaveis
		private Unit			_Unit;					//Ponteiro da unidade
		private Timer			_Timer;					//Contador de tempo do efeito
		private float			_Time;					//Tempo de duracao do efeito
		private float			_Speed;					//Diferen蓷 de velocidade de movimento
		private float 		   _OrgSpeed;
		#endregion
		
		#region Construtores
		/// <summary>
		/// Parameters are (int percent, float duration). The percent is a share of current speed,
		/// not a reduction.
		/// </summary>
		public UnitDeBuff_ColdSlow (Unit unit, params object[] parameters)
		{
			_Unit = unit;
			_Speed = (int)parameters[0];
			_Time = (float)parameters[1];
			
			if(_Time > 0)
				_Timer = new Timer();
		}
		#endregion
		
		#region Propriedades
		public USType StateType
		{
			get{return USType.DeBuff_ColdSlow;}
		}
		#endregion
		
		#region Metodos
		public void Enter ()
		{			
			// With speed 4 and 50, the new speed is 2. The original speed is saved after the call
			// for Exit to restore.
			_Speed = (_Unit.Speed ) * (_Speed / 100.0f);	
			_OrgSpeed = _Unit.Speed ;
			_Unit.InitMoveAniSpeed(_Speed) ;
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
				// Exit restores the speed again, so the restore here repeats it.
				_Unit.InitMoveAniSpeed(_OrgSpeed) ;
				_Unit.StopState(this);	
			}
		}
		
		public void Exit ()
		{	
			//Retorna a velocidade de movimento da unidade.
			_Unit.InitMoveAniSpeed(_OrgSpeed) ;
			
			if(_Time > 0)
			{
				_Timer.Stop();
			}
		}
		
		public void Refresh(params object[] parameters)
		{
			//Sai do estado e reinicia com os novos parametros
			Exit();
			_Speed = (int)parameters[0];
			_Speed = (_Unit.Speed ) * (_Speed / 100.0f);	
			_Time = (float)parameters[1];
			
			_OrgSpeed = _Unit.Speed ;
			_Unit.InitMoveAniSpeed(_Speed) ;
			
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
