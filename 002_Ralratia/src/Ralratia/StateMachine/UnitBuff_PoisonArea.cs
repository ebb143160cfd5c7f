/*
 * Runs a timed poison zone at a world position. The constructor places and plays a sub-effect,
 * each Update deals zone damage once per cycle until the duration ends, and Exit hides the effect
 * again.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	//Estado de area de veneno.
	public static class UnitBuff_PoisonAreaFactory
	{
		/// <summary>
		/// Returns null when the unit's poison area type is anything other than Buff_PoisonArea.
		/// </summary>
		public static IState<USType> CreateBuff_PoisonArea(Unit unit, params object[] parameters)
		{
			switch(unit.StateTypes.buff_PoisonAreaType)
			{
			case UnitBuff_PoisonAreaType.Buff_PoisonArea:
				return new UnitBuff_PoisonArea(unit, parameters);
			}	
			return null;
		}
	}

	//Estado de area de veneno.
	public class UnitBuff_PoisonArea : IState<USType>
	{
		#region Declaracao de variaveis
		private Unit			_Unit;					//Ponteiro da unidade
		private Vector3 _Pos;
		private float _Range;
		private int _Damage;
		private float			_Time;					//Tempo de duracao do efeito
		private float _Cycle;
		private int _SubEffectID ;
		private Timer			_Timer;					//Contador de tempo do efeito
		private float _CycleTime ;
		#endregion
		
		#region Construtores
		/// <summary>
		/// Parameters, in order: Vector3 position, float range, int damage, float duration, float
		/// cycle, int sub-effect index. Any other boxed type makes the cast throw.
		/// </summary>
		public UnitBuff_PoisonArea (Unit unit, params object[] parameters)
		{
			_Unit = unit;
			_Pos = (Vector3)parameters[0];
			_Range = (float)parameters[1];
			_Damage = (int)parameters[2];
			_Time = (float)parameters[3];
			_Cycle = (float)parameters[4];
			_SubEffectID = (int)parameters[5];
			
			Effect effect = _Unit.SubSkillEffects[_SubEffectID].GetComponent<Effect>() ;
			
			effect.gameObject.SetActiveRecursively(true) ;
			
			_Pos.z = 100.0f ;
			
			effect.transform.localPosition = _Pos ;
			
			effect.Play(null, Effect.RefPosType.NoTarget, false,  1.0f, false );
			
			// Created whatever the duration, because Update reads the timer on every call.
			_Timer = new Timer();
		}
		#endregion
		
		#region Propriedades
		public USType StateType
		{
			get{return USType.Buff_PoisonArea;}
		}
		#endregion
		
		#region Metodos
		public void Enter ()
		{			
			_Timer.Start();	
		}
		
		public void Update ()
		{
			//Se o tempo for dirente de zero e o tempo alcan輊do maior que o tempo de estado, sai do estado.
			if(_Time > 0 && _Timer.CurrentTime >= _Time )
			{
				_Unit.StopState(this);	
			}
			else if(_Timer.CurrentTime >= _CycleTime)
			{
				_CycleTime += _Cycle;
				Effect effect = _Unit.SubSkillEffects[_SubEffectID].GetComponent<Effect>() ;
				GameObject area = effect.transform.GetChild(0).gameObject ;
				// The damaged region is the skinned mesh bounds of the effect's first child.
				Bounds bounds = area.GetComponent<SkinnedMeshRenderer>().bounds ;
				// A Character deals damage through the PvP manager in PvP games and through the
				// stage manager otherwise. Other object types go through GameManager.
				if ( _Unit.ObjectType == UOBJ_Type.Character )
				{
					if ( GameManager.instance._GameType == GameType.Game_Type_PvP )
						PvPGameManager.instance.AddRegionPoisonDamage_PvP( _Unit, _Pos, bounds, _Damage ) ;
					else
						StageGameManager.instance.AddRegionPoisonDamage_Monster( _Unit, _Pos, bounds, _Damage ) ;	
				}
				else
				{
					GameManager.instance.AddRegionPoisonDamage( _Unit, _Pos, bounds, _Damage ) ;
				}
				
			}
		}
		
		
		public void Exit ()
		{	
			Effect effect = _Unit.SubSkillEffects[_SubEffectID].GetComponent<Effect>() ;
			
			effect.gameObject.SetActiveRecursively(false) ;
			
			if(_Time > 0)
			{
				_Timer.Stop();
			}
		}
		
		public void Refresh(params object[] parameters)
		{
			Exit();
			_Pos = (Vector3)parameters[0];
			_Range = (float)parameters[1];
			_Damage = (int)parameters[2];
			_Time = (float)parameters[3];
			_Cycle = (float)parameters[4];
			_SubEffectID = (int)parameters[5];
			
			// Zeroing _CycleTime makes the next Update tick at once.
			_Timer.Restart();	
			_CycleTime = 0 ;
		}
		#endregion
		
	}
}
