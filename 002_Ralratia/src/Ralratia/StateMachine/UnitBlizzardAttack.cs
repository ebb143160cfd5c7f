/*
 * A timed area skill that, once per cycle, picks a random point around the unit, wraps it back
 * inside the play area and calls ShootBlizzard at it. Enter starts the timer. Update first checks
 * the total duration and, while time remains, fires at most one shot per frame whenever the timer
 * passes the next cycle mark. The state reports itself as BulletAttack.
 */
using UnityEngine;

namespace Ralratia.StateMachine
{
	public class UnitBlizzardAttack : IState<USType>
	{
		private Unit _Unit;
		private Timer _Timer = new Timer();
        
		private float _Damage;
		private float _Range;
		private int _Speed;
		private float _SpeedTime;
		private float _DamageRange;
		private float _Time;
		private float _Cycle;

        private float dgree;
        private float _CycleTime;

		/// <summary>
		/// Parameters are unboxed in the order damage, range, damage range, speed (int), speed
		/// time, duration, cycle; a value boxed as another numeric type throws
		/// InvalidCastException.
		/// </summary>
		public UnitBlizzardAttack( Unit unit, params object[] parameters )
		{
			_Unit = unit;
			_Damage = (float)parameters[0];
			_Range = (float)parameters[1];
			_DamageRange = (float)parameters[2];
			_Speed = (int)parameters[3];
			_SpeedTime = (float)parameters[4];
			_Time = (float)parameters[5];
			_Cycle = (float)parameters[6];
		}

		public USType StateType
		{
			get
			{
				return USType.BulletAttack;
			}
		}

		public void Enter()
		{
			_Timer.Start();
		}

		public void Update()
		{
			// A duration of zero or less never ends the state here. _CycleTime starts at 0 and
			// grows by _Cycle per shot, so a cycle of 0.5 fires at 0, 0.5, 1.0 seconds.
			if(_Time > 0 && _Timer.CurrentTime > _Time)
			{
				_Unit.StateTransition(USType.Idle, Unit.TransitionType.Change);
			}
			else if(_Timer.CurrentTime >= _CycleTime)
			{
				_CycleTime += _Cycle;
                
                // Unity's integer Random.Range excludes its maximum, so the angle runs 0 to 358
                // degrees.
                dgree = UnityEngine.Random.Range(0, 359);
                float rad = dgree * Mathf.Deg2Rad;
                Vector3 destPos = new Vector3();

                float halfWidth = MultiResolution.instance.Width/2;
                float range = UnityEngine.Random.Range(_Range, halfWidth);
                destPos.x = _Unit.CurPos2D.x + range * Mathf.Cos(rad);
                if(destPos.x < -MultiResolution.instance.Width/2)
                {
                    // An overshoot wraps to the other side: with a width of 800, x = -500 becomes
                    // 400 + (-100) = 300.
                    destPos.x = +MultiResolution.instance.Width/2 + (destPos.x+MultiResolution.instance.Width/2);
                }
                else if(destPos.x > MultiResolution.instance.Width/2)
                {
                    destPos.x = -MultiResolution.instance.Width/2 + (destPos.x-MultiResolution.instance.Width/2);
                }

                float halfHeight = (GameManager.instance.LimitPosMaxY - GameManager.instance.LimitPosMinY)/2;
                // The bounds are ordered so the smaller one is passed first.
                if(halfHeight < _Range)
                    range = UnityEngine.Random.Range(halfHeight, _Range);
                else
                    range = UnityEngine.Random.Range(_Range, halfHeight);
                destPos.y = _Unit.CurPos2D.y + range * Mathf.Sin(rad);
                if(destPos.y < GameManager.instance.LimitPosMinY)
                {
                    // Same wrap vertically: with limits -300 and 100, y = -350 becomes 100 + (-50)
                    // = 50.
                    destPos.y = GameManager.instance.LimitPosMaxY + (destPos.y - GameManager.instance.LimitPosMinY);
                }
                else if(destPos.y > GameManager.instance.LimitPosMaxY)
                {
                    destPos.y = GameManager.instance.LimitPosMinY + (destPos.y - GameManager.instance.LimitPosMaxY);
                }
                destPos.z = 0;
				_Unit.ShootBlizzard(_Unit.SkillNum+1, destPos, DamageType.Skill, _Damage, _DamageRange, _Speed, _SpeedTime);
			}
		}

		public void Invoke( Vector3 pos )
		{
		}

		public void Exit()
		{
            _Unit.StopSound(13);
        }

		public void Refresh( params object[] parameters )
		{
		}

	}
}
