/*
 * Builds the spawn state a unit starts in, chosen by unit.StateTypes.spawnType, and returns null
 * for other types. Normal plays the spawn effect and leaves on its first Update. Drop moves the
 * unit down until it reaches a height set in Enter. Walk and Teleport never leave the state on
 * their own, so their exit is driven from outside these classes.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
    public static class UnitSpawnFactory
	{
		public static IState<USType> CreateSpawn(Unit unit, params object[] parameters)
		{
			UnitSpawnType spawnType = unit.StateTypes.spawnType;

			switch (spawnType)
			{
				case UnitSpawnType.Normal:
					{
						return new UnitSpawnNormal(unit, parameters);
					}

				case UnitSpawnType.Walk:
					{
						return new UnitSpawnWalk(unit, parameters);
					}

				case UnitSpawnType.Teleport:
					{
						return new UnitSpawnTeleport(unit, parameters);
					}

				case UnitSpawnType.Drop:
					{
						return new UnitSpawnDrop(unit, parameters);
					}
			}

			return null;
		}
    }

    public class UnitSpawnNormal : IState<USType>
    {
        private Unit _unit = null;

        public UnitSpawnNormal(Unit unit, params object[] parameters)
        {
            _unit = unit;
        }

        public USType StateType
        {
            get
            {
                return USType.Spawn;
            }
        }

        public void Enter()
        {
            // A unit without a SpawnEffect spawns with no effect.
            if (_unit.SpawnEffect != null)
            {
                _unit.SpawnEffect.SetActiveRecursively(true);
                _unit.SpawnEffect.GetComponent<Effect>().Play(_unit, Effect.RefPosType.TargetPos, true, 1.0f);
            }
        }

        public void Update()
        {
            // The first Update ends the state: PvP games go on to Entrance, and all other game
            // types go to Idle.
            if (GameManager.instance._GameType == GameType.Game_Type_PvP)
            {
                _unit.StateTransition(USType.Entrance, Unit.TransitionType.Change);
            }
            else
            {
                _unit.StateTransition(USType.Idle, Unit.TransitionType.Change);
            }
        }

        public void Exit()
        {
        }

        public void Refresh(params object[] parameters)
        {

        }
    }

    /// <summary>
    /// Walk spawn does nothing in any method, so the unit stays in Spawn until changed from
    /// outside.
    /// </summary>
    public class UnitSpawnWalk : IState<USType>
    {
        private Unit _unit = null;

        public UnitSpawnWalk(Unit unit, params object[] parameters)
        {
            _unit = unit;
        }

        public USType StateType
        {
            get
            {
                return USType.Spawn;
            }
        }

        public void Enter()
        {
        }

        public void Update()
        {

        }

        public void Exit()
        {
        }

        public void Refresh(params object[] parameters)
        {

        }
    }

    public class UnitSpawnTeleport : IState<USType>
    {
        private Unit _unit = null;

        public UnitSpawnTeleport(Unit unit, params object[] parameters)
        {
            _unit = unit;
        }

        public USType StateType
        {
            get
            {
                return USType.Spawn;
            }
        }

        /// <summary>
        /// Teleport spawn only starts the move animation, and its Update is empty.
        /// </summary>
        public void Enter()
        {
            _unit.SetAnimation(UObject.UOBJ_ANI.ani_move);
        }

        public void Update()
        {

        }

        public void Exit()
        {
        }

        public void Refresh(params object[] parameters)
        {

        }
    }


    public class UnitSpawnDrop : IState<USType>
    {
        private Unit _unit = null;

        /// <summary>
        /// The y value at which the drop stops, set once in Enter.
        /// </summary>
        private float MoveY = 0.0f;

        public UnitSpawnDrop(Unit unit, params object[] parameters)
        {
            _unit = unit;
        }

        public USType StateType
        {
            get
            {
                return USType.Spawn;
            }
        }

        public void Enter()
        {
            // For example, a height of 720 and a LimitPosMaxY of 100 give -360 + 100 = -260.
            MoveY = -MultiResolution.instance.Height / 2.0f + GameManager.instance.LimitPosMaxY;
        }

        public void Update()
        {
            if (_unit.CurPos.y > MoveY)
            {
                Vector3 curPos = _unit.Trans.localPosition;
                // The unit falls at 1000 units per second, about 16.7 per frame at 60 frames per
                // second. The last step is not clamped, so the unit can end up to one step below
                // MoveY.
                curPos.y -= 1000.0f * Time.deltaTime;

                _unit.Trans.localPosition = curPos;
            }
            else
            {
                _unit.StateTransition(USType.Idle, Unit.TransitionType.Change);
            }
        }

        public void Exit()
        {
        }

        public void Refresh(params object[] parameters)
        {

        }
    }
}
