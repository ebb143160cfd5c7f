/*
 * Raises a unit's damage for a duration. The factory builds UnitBuff_DMG when
 * unit.StateTypes.buff_DMGType selects it and returns null otherwise. Enter adds one flat int to
 * both DMG and CriticalDMG and plays a visual effect and a sound. Exit takes the same amount off
 * both stats.
 */
using UnityEngine;
using Ralratia.StateMachine;

namespace Ralratia.StateMachine
{
    public static class UnitBuff_DMGFactory
    {
        public static IState<USType> CreateBuff_DMG(Unit unit, params object[] parameters)
        {
            UnitBuff_DMGType stateType = unit.StateTypes.buff_DMGType;

            switch (stateType)
            {
                case UnitBuff_DMGType.Buff_DMG:
                    {
                        return new UnitBuff_DMG(unit, parameters);
                    }
            }
            return null;
        }
    }

    public class UnitBuff_DMG : IState<USType>
    {
        private Unit _Unit;
        private float _Time;
        private int _AddValue;
        private Timer _Timer;


        public UnitBuff_DMG(Unit unit, params object[] parameters)
        {

            _Unit = unit;
            _AddValue = (int)parameters[0];
            _Time = (float)parameters[1];

            // A duration of zero or less creates no timer, which leaves the buff without a time
            // limit.
            if (_Time > 0.0f)
                _Timer = new Timer();
        }

        public USType StateType
        {
            get
            {
                return USType.Buff_DMG;
            }
        }


        public void Enter()
        {
            _Unit.DMG += _AddValue;
            // The same flat bonus goes to CriticalDMG, so Exit must subtract it from both stats to
            // restore them. Example: DMG 100 with a bonus of 20 gives 120, and CriticalDMG also
            // rises by 20.
            _Unit.CriticalDMG += _AddValue;

            _Unit.GetComponent<AnimationEvent>().Event_DMG_Effect();

            SFXManager.instance.Play((int)SFXList.SFX_Buff_DMG, false);

            if (_Time > 0.0f)
                _Timer.Start();
            
        }

        public void Update()
        {
            if (_Time > 0.0f && _Timer.CurrentTime >= _Time)
            {
                _Unit.StopState(this);
            }        
        }

        public void Exit()
        {
            _Unit.DMG -= _AddValue;
            _Unit.CriticalDMG -= _AddValue;

            if (_Time > 0.0f)
                _Timer.Stop();
        }


        public void Refresh(params object[] parameters)
        {
            // Refresh reapplies the stats but does not replay the effect or the sound; only Enter
            // shows them.
            Exit();
            
            _AddValue = (int)parameters[0];
            _Time = (float)parameters[1];

            _Unit.DMG += _AddValue;
            _Unit.CriticalDMG += _AddValue;

            if (_Time > 0.0f)
            {
                if (_Timer == null)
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
    }
}
