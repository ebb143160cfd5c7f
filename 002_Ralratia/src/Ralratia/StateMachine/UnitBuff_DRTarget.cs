/*
 * Changes a unit's DR by a percentage of its current value while a parent unit targets it, and
 * shows the unit's DR debuff effect. The factory builds UnitBuff_DRTarget when
 * unit.StateTypes.buff_DRTargetType selects it and returns null otherwise. Enter and Refresh
 * compute the applied amount and store it. Update asks the unit to stop the state once the
 * parent's Target changes. Exit subtracts the stored amount and hides the effect.
 */
using UnityEngine;
using Ralratia.StateMachine;
using System.Collections.Generic;

namespace Ralratia.StateMachine
{
    public static class UnitBuff_DRTargetFactory
    {
        public static IState<USType> CreateBuff_DRTarget(Unit unit, params object[] parameters)
        {
            UnitBuff_DRTargetType stateType = unit.StateTypes.buff_DRTargetType;

            switch (stateType)
            {
                case UnitBuff_DRTargetType.Buff_DRTarget:
                    {
                        return new UnitBuff_DRTarget(unit, parameters);
                    }
            }
            return null;
        }
    }

    public class UnitBuff_DRTarget : IState<USType>
    {
        private Unit _Unit;

        private int _AddValue;

        private Unit _Parent;

        private int _OldCritical;

        private float _OldCriticalDmg;

        private int _AppliedDR;

        public UnitBuff_DRTarget(Unit unit, params object[] parameters)
        {

            _Unit = unit;
            _AddValue = (int)parameters[0];
            _Parent = (Unit)parameters[1];
        }

        public USType StateType
        {
            get
            {
                return USType.Buff_DRTarget;
            }
        }

        public void Enter()
        {
            List<IState<USType>> findList = _Unit.SearchState(USType.DeBuff_DR);

            // The effect is switched on only when at most one DeBuff_DR state is found. With
            // several such states on the unit, this state leaves the effect alone.
            if( findList.Count <= 1 )
            {
                _Unit.DRDebuffEffect.SetActiveRecursively(true);
                _Unit.DRDebuffEffect.GetComponent<Effect>().Play( null,  Effect.RefPosType.NoTarget, true);
            }

            _OldCritical = _Unit.DR;
            // Example: DR 40 at 25 percent gives 10, so DR becomes 50. The cast truncates toward
            // zero.
            float Dr = (float)_Unit.DR * (float)_AddValue / 100.0f;
            _AppliedDR = (int)Dr;
            _Unit.DR += _AppliedDR;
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
            List<IState<USType>> findList = _Unit.SearchState(USType.DeBuff_DR);

            if( findList.Count <= 1 )
            {
                _Unit.DRDebuffEffect.SetActiveRecursively(false);
            }

            // Only the amount this buff applied is removed, so other DR changes made while this buff
            // was active are kept.
            _Unit.DR -= _AppliedDR;
            // Zeroing the stored amount means a second Exit subtracts nothing.
            _AppliedDR = 0;
        }


        public void Refresh(params object[] parameters)
        {
            // Exit first removes the old amount, so the new percentage is taken of the restored
            // DR. Refresh also plays the DR sound, which Enter does not.
            Exit();
            
            _AddValue = (int)parameters[0];
            _Parent = (Unit)parameters[1];

            _OldCritical = _Unit.DR;

            float Dr = (float)_Unit.DR * (float)_AddValue / 100.0f;
            _AppliedDR = (int)Dr;
            _Unit.DR += _AppliedDR;

            List<IState<USType>> findList = _Unit.SearchState(USType.DeBuff_DR);
            
            if( findList.Count <= 1 )
            {
                _Unit.DRDebuffEffect.SetActiveRecursively(true);
                _Unit.DRDebuffEffect.GetComponent<Effect>().Play(null, Effect.RefPosType.NoTarget, true);
            }

            SFXManager.instance.Play((int)SFXList.SFX_Buff_DR, false);
        }
    }
}
