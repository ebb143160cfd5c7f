using UnityEngine;

namespace Ralratia.StateMachine
{
	//Estado para Recuperar a vida a partir do dano causado.
	public static class UnitBuff_HealFromDamageFactory
	{
		public static IState<USType> CreateBuff_HealFromDamage(Unit unit, params object[] parameters)
		{
			switch(unit.StateTypes.buff_HealFromDamageType)
			{
			case UnitBuff_HealFromDamageType.Buff_HealFromDamage:
				return new UnitBuff_HealFromDamage(unit, parameters);
			}	
			return null;
		}
	}

	
	//Estado para Recuperar a vida a partir do dano causado.
	public class UnitBuff_HealFromDamage : IState<USType>
	{
		#region Declaracao de variaveis
		private Unit _Unit;					//Ponteiro da unidade
		private float _Time;
		public float  _RateValue;
		private Timer _Timer;
		#endregion
		
		#region Construtores
		/// <summary>
		/// The first parameter is an integer percentage; 25 becomes a rate of 0.25.
		/// </summary>
		public UnitBuff_HealFromDamage (Unit unit, params object[] parameters)
		{
			_Unit = unit;
			int value = (int)parameters[0] ;

            _RateValue = value / 100.0f ;
			_Time = (float)parameters[1];

            if(_Time > 0)
				_Timer = new Timer();
		}
		#endregion
		
		#region Propriedades
		public USType StateType
		{
			get{return USType.Buff_HealFromDamage;}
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
		/// Heals by a share of the damage dealt, truncated toward zero. With 25% and 37 damage the
		/// heal is (int)9.25 = 9. The unit's object type picks the manager: Hero, PvP, or anything
		/// else as a monster.
		/// </summary>
		public void Invoke ( float damage )
		{
		
			if ( _Unit.ObjectType == UOBJ_Type.Character )
				GameManager.instance.AddAllHeal( _Unit, (int)(damage * _RateValue ) ) ;
			else if ( _Unit.ObjectType == UOBJ_Type.PvP  )
				PvPGameManager.instance.AddAllHeal_PvP ( _Unit, (int)(damage * _RateValue ) ) ;
			else
				StageGameManager.instance.AddAllHeal_Monster ( _Unit, (int)(damage * _RateValue ) ) ;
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
			
			// Same conversion as the constructor, so refresh values keep the integer percent form.
			_RateValue = (int)parameters[0] / 100.0f ;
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
