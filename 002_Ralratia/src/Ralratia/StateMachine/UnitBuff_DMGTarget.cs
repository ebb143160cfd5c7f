/*
 * Raises a unit's damage by a percentage while another unit targets it. The factory builds
 * UnitBuff_DMGTarget when unit.StateTypes.buff_DMGTargetType selects it and returns null
 * otherwise. Enter snapshots DMG and CriticalDMG and adds the truncated percentage of each. Update
 * asks the unit to stop the state once the parent unit targets something else. Exit recomputes the
 * same amounts from the snapshots and takes them back.
 */
using UnityEngine;
using Ralratia.StateMachine;

namespace Ralratia.StateMachine
{
    public static class UnitBuff_DMGTargetFactory
    {
        public static IState<USType> CreateBuff_DMGTarget(Unit unit, params object[] parameters)
        {
            UnitBuff_DMGTargetType stateType = unit.StateTypes.buff_DMGTargetType;

            switch (stateType)
            {
                case UnitBuff_DMGTargetType.Buff_DMGTarget:
                    {
                        return new UnitBuff_DMGTarget(unit, parameters);
                    }
            }
            return null;
        }
    }

    public class UnitBuff_DMGTarget : IState<USType>
    {
        private Unit _Unit;

        private int _AddValue;

        private Unit _Parent;

        private int _OldDmg;

        private float _OldCriticalDmg;

        public UnitBuff_DMGTarget(Unit unit, params object[] parameters)
        {

            _Unit = unit;
            _AddValue = (int)parameters[0];
            // parameters[1] is the Unit whose Target is watched in Update. This state has no
            // timer.
            _Parent = (Unit)parameters[1];
        }

        public USType StateType
        {
            get
            {
                return USType.Buff_DMGTarget;
            }
        }


        public void Enter()
        {

            _OldDmg = _Unit.DMG;
            // Example: DMG 200 at 15 percent gives 30, so DMG becomes 230. The cast to int
            // truncates, so 199 at 15 percent adds 29.
            float Dmg = (float)_Unit.DMG * (float)_AddValue / 100.0f;
            _Unit.DMG += (int)Dmg;

            _OldCriticalDmg = _Unit.CriticalDMG;
            Dmg = _Unit.CriticalDMG * _AddValue / 100.0f;
            _Unit.CriticalDMG += (int)Dmg;
        }

        public void Update()
        {
            if (_Parent.Target != _Unit)
            {
                _Unit.StopState(this);
            }
        }

        public void Exit()
        {
            // The amounts added from the snapshots are taken off again, so other changes made
            // while this buff was active are kept.
            _Unit.DMG -= (int)((float)_OldDmg * (float)_AddValue / 100.0f);
            _Unit.CriticalDMG -= (int)(_OldCriticalDmg * _AddValue / 100.0f);
        }


        public void Refresh(params object[] parameters)
        {
            // Exit runs first with the old percentage and snapshots, and the new amounts are then
            // taken from the restored stats. Unlike Enter, Refresh plays the damage effect and
            // sound.
            Exit();
            
            _AddValue = (int)parameters[0];
            _Parent = (Unit)parameters[1];

            _OldDmg = _Unit.DMG;
            float Dmg = (float)_Unit.DMG * (float)_AddValue / 100.0f;
            _Unit.DMG += (int)Dmg;

            _Unit.GetComponent<AnimationEvent>().Event_DMG_Effect();

            SFXManager.instance.Play((int)SFXList.SFX_Buff_DMG, false);

            _OldCriticalDmg = _Unit.CriticalDMG;
            Dmg = _Unit.CriticalDMG * _AddValue / 100.0f;
            _Unit.CriticalDMG += (int)Dmg;

        }
    }
}
