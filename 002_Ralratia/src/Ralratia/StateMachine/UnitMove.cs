/*
 * Builds and runs the move state for characters, PvP units and monsters, chosen by the unit's move
 * type, with null for other types. Each state plays the move animation and calls Move on update.
 * Characters go to Select on arrival, while PvP units and monsters return to Idle.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public static class UnitMoveFactory
	{
		public static IState<USType> CreateMove(Unit unit, params object[] parameters)
		{
			switch (unit.StateTypes.moveType)
			{
			case UnitMoveType.CharacterMove:
				return new UnitCharacterMove(unit, parameters);
			case UnitMoveType.PvPMove:
				return new UnitPvPMove(unit, parameters);
			case UnitMoveType.MonsterMove:
				return new UnitMonsterMove(unit, parameters);
			default:
				return null;
			}
		}
	}

	public class UnitCharacterMove : IState<USType>
	{
		private Unit _unit;
		
		public UnitCharacterMove(Unit unit, params object[] parameters)
		{
			_unit = unit;
		}
		
		public USType StateType
		{
			get { return USType.Move; }
		}
		
		public void Enter()
		{
			_unit.SetAnimation(UObject.UOBJ_ANI.ani_move);
		}
		
		public void Update()
		{
			// Arrival alone is not enough: while CheckCollisionCharacter_Character reports true,
			// the unit stays in Move.
			if(_unit.Move() == true)
			{
				if(GameManager.instance.CheckCollisionCharacter_Character(_unit) == false)
				{
					_unit.StateTransition(USType.Select, Unit.TransitionType.Change);
				}
			}
		}
		
		public void Exit()
		{
		}
		
		public void Refresh(params object[] parameters) {}
	}
	
	public class UnitPvPMove : IState<USType>
	{
		private UnitPvP _unit;
		
		public UnitPvPMove(Unit unit, params object[] parameters)
		{
			_unit = unit as UnitPvP;
		}
		
		public USType StateType
		{
			get { return USType.Move; }
		}
		
		public void Enter()
		{
			_unit.SetAnimation(UObject.UOBJ_ANI.ani_move);
		}
		
		public void Update()
		{
			if(GameManager.instance.IsAllDie)
				return;

			_unit.DestMovePos = _unit.DestMovePos;
			
			//스킬 우선순위 체크
			if(_unit.CheckSkillAI())
				return;

			//도망칠 필요가 없거나 도착하면 Idle로
			if(_unit.CheckEscape() == false || _unit.Move() == true)
			{
				// The || short-circuits, so when no escape is needed Move is not called that frame
				// and the unit goes straight to Idle.
				_unit.StateTransition(USType.Idle, Unit.TransitionType.Change);
			}
		}
		
		public void Exit()
		{
		}
		
		public void Refresh(params object[] parameters) {}
	}
	
	public class UnitMonsterMove : IState<USType>
	{
		private UnitMonster _unit;
		
		public UnitMonsterMove(Unit unit, params object[] parameters)
		{
			_unit = unit as UnitMonster;
		}
		
		public USType StateType
		{
			get { return USType.Move; }
		}
		
		public void Enter()
		{
			_unit.SetAnimation(UObject.UOBJ_ANI.ani_move);
		}
		
		public void Update()
		{
			// After everyone has died, only units whose name contains Dragon keep moving.
			if(GameManager.instance.IsAllDie && _unit.Name.Contains("Dragon") == false)
				return;

			// A positive ResetTime exceeded by the aggro timer reinitialises the aggro info. An
			// aggro target change then ends the update before moving.
			if(_unit.MonsterAggroInfo != null && _unit.MonsterAggroInfo.ResetTime > 0 &&
			   _unit.MonsterAggroInfo.ResetTime < _unit.AggroInitTimer.CurrentTime)
			{
				_unit.InitAggroInfo();
			}


			if(_unit.ChangeAggroTarget() == true)
				return;

			_unit.DestMovePos = _unit.DestMovePos;

			//도착하면 Idle로
			if(_unit.Move() == true)
			{
				_unit.StateTransition(USType.Idle, Unit.TransitionType.Change);
			}
		}
		
		public void Exit()
		{
		}
		
		public void Refresh(params object[] parameters) {}
	}
}
