/*
 * Data holder for a monster's aggro-based targeting settings: a type string, starting aggro per
 * role, and aggro added per role for attacked units, attacking healers or buffers, and healer
 * targets. It also holds near, trigger, subtract and reset-time values. It has no logic, and its
 * dictionaries stay null until they are assigned.
 */
using System;
using System.Collections.Generic;

namespace Ralratia
{
    public class MonsterAITargeting
    {
        public MonsterAITargeting()
        {
        }

        public string Type
        {
            get;
            set;
        }

        public Dictionary<RoleType, int> InitAggro
        {
            get;
            set;
        }

        public int Near
        {
            get;
            set;
        }

        public Dictionary<RoleType, int> AddAggroToAttackedUnit
        {
            get;
            set;
        }

        public Dictionary<RoleType, int> AddAggroToAttackingHealerOrBuffer
        {
            get;
            set;
        }

        public Dictionary<RoleType, int> AddAggroToTargetHeler
        {
            get;
            set;
        }

        public int TriggerValue
        {
            get;
            set;
        }

        public int SubtractValue
        {
            get;
            set;
        }

        public int ResetTime
        {
            get;
            set;
        }
    }
}
