/*
 * Settable data for one PvP skill condition: a target, a condition type, and value, range and
 * count parameters.
 */
using System;

namespace Ralratia
{
    public class PvPSkillCondition
    {
        public PvPSkillCondition()
        {
        }

        public PvPSkill_Target Target { get; set; }
        public PvPSkill_Condition_Type Condition { get; set; }
        public int Value { get; set; }
        public float Range { get; set; }
        public int Count { get; set; }
    }
}
