using UnityEngine;

namespace Ralratia.StateMachine
{
	//Estado de renascimento.
	public static class UnitBuff_RebirthFactory
	{
		public static IState<USType> CreateBuff_Rebirth(Unit unit, params object[] parameters)
		{
			switch(unit.StateTypes.buff_RebirthType)
			{
			case UnitBuff_RebirthType.Buff_Rebirth:
				return new UnitBuff_Rebirth(unit, parameters);
			}	
			return null;
		}
	}

	//Estado de renascimento.
	public class UnitBuff_Rebirth : IState<USType>
	{
		#region Declaracao de variaveis
		private Unit			_Unit;					//Ponteiro da unidade
		private float			_Time;					//Tempo de duracao do efeito
		private Timer			_Timer;					//Contador de tempo do efeito
		#endregion
		
		#region Construtores
		/// <summary>
		/// The only parameter is a float duration.
		/// </summary>
		public UnitBuff_Rebirth (Unit unit, params object[] parameters)
		{
			_Unit = unit;
			_Time = (float)parameters[0];
			
			if(_Time > 0)
				_Timer = new Timer();
		}
		#endregion
		
		#region Propriedades
		public USType StateType
		{
			get{return USType.Buff_Rebirth;}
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
			if(_Time > 0 &&_Timer.CurrentTime > _Time)
			{
				_Unit.StopState(this);	
			}
			else if(_Timer.CurrentTime % 0.3f  < 0.1f)
			{
				_Unit.HideColor = 0.2f ;
				_Unit.Event_Color_Normal() ;
			}
			else
			{
				_Unit.HideColor = 0.5f ;
				_Unit.Event_Color_Normal() ;
			}
		}
		
		public void Exit ()
		{	
			_Unit.HideColor = 0.5f ;
			_Unit.Event_Color_Normal() ;
			// Exit clears Unbeatable and resets scale to 1, so whatever set those before this
			// state is undone here.
			_Unit.Unbeatable = false ;
			_Unit.Trans.localScale = new Vector3(1,1,1) ;
			if(_Time > 0)
			{
				_Timer.Stop();
			}
		}
		
		
		public void Refresh(params object[] parameters)
		{
			//Sai do estado e reinicia com os novos parametros
			Exit();
			_Time = (float)parameters[0];
			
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
