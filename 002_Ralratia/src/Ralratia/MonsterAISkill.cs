/*
 * Chooses a monster's next command from weighted AI groups. Each group has a condition check time
 * and a list of items that pair a command with a probability. GetAI rolls 1 to 100 and walks the
 * items, adding up probabilities until the sum reaches the roll. For any command other than KEEP
 * it then fetches the skill info from MonsterSkillInfos and may reject the pick by HP ratio. It
 * returns null on a rejection, and also when the probabilities add up to less than the roll.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ralratia
{
    public class MonsterAISkill
    {
        public MonsterAISkill()
        {
            AIItemGroups = new List<MonsterAISkill.AIItemGroup>();
        }

        public string MonsterID
        {
            get;
            set;
        }

        public int AIItemGroupsCount
        {
            get
            {
                return this.AIItemGroups.Count;
            }
        }

        public List<MonsterAISkill.AIItemGroup> AIItemGroups
        {
            get;
            set;
        }

        public Dictionary<CommandType, MonsterSkillManager.SkillGroup> MonsterSkillInfos;

        /// <summary>
        /// aiGroup indexes AIItemGroups directly, so it must lie in the range 0 to
        /// AIItemGroupsCount - 1.
        /// </summary>
        public float GetConditionCheckTime(int aiGroup)
        {
            return this.AIItemGroups[aiGroup].ConditionCheckTime;
        }

        public MonsterAIResult GetAI(int aiGroup, float hpRatio)
        {
            MonsterAIResult result = new MonsterAIResult();
            MonsterAISkill.AIItemGroup group = this.AIItemGroups[aiGroup];
            // The integer Random.Range excludes its maximum, so the roll is 1 to 100.
            int randomValue = UnityEngine.Random.Range(0, 100) + 1;
            int num = 0;
            MonsterAISkill.AIItem aiitem = null;
            // Example: probabilities 30, 50 and 20 with a roll of 65 give sums of 30, then 80, so
            // the second item is picked. If the probabilities add up to only 90, rolls of 91 to
            // 100 pick nothing.
            foreach (MonsterAISkill.AIItem item in group.AIItems)
            {
                num += item.CommandProbability;
                if (num >= randomValue)
                {
                    aiitem = item;
                    break;
                }
            }
            if (aiitem == null)
            {
                return null;
            }
            result.Command = aiitem.Command;
            if (result.Command != CommandType.KEEP)
            {
                // The dictionary indexer throws if the command has no entry.
                result.MonsterSkillInfo = this.MonsterSkillInfos[result.Command].MonsterSkillInfo;
                // A non-negative HpTiming is a threshold: the skill is refused while hpRatio is
                // above it, for example timing 0.5 with hpRatio 0.7.
                if (result.MonsterSkillInfo.HpTiming >= 0f)
                {
                    if (result.MonsterSkillInfo.HpTiming < hpRatio)
                    {
                        return null;
                    }
                }
                else
                {
                    // A negative HpTiming is a step: the skill is allowed only once hpRatio drops
                    // below LastHpTiming + HpTiming. For example, last 0.8 and timing -0.2 allow
                    // it below 0.6.
                    if (result.MonsterSkillInfo.LastHpTiming + result.MonsterSkillInfo.HpTiming <= hpRatio)
                    {
                        return null;
                    }
                    // The info is copied out, updated with the current ratio and assigned back, so
                    // result.MonsterSkillInfo holds the new LastHpTiming.
                    MonsterSkillInfo monsterSkillInfo = result.MonsterSkillInfo;
                    monsterSkillInfo.LastHpTiming = hpRatio;
                    result.MonsterSkillInfo = monsterSkillInfo;
                }
            }
            return result;
        }

        public class AIItemGroup
        {
            public AIItemGroup()
            {
                AIItems = new List<MonsterAISkill.AIItem>();
            }

            public float ConditionCheckTime
            {
                get;
                set;
            }

            public List<MonsterAISkill.AIItem> AIItems
            {
                get;
                set;
            }

            public int AIItemCount
            {
                get
                {
                    return this.AIItems.Count;
                }
            }
        }

        public class AIItem
        {
            public AIItem()
            {
            }

            public int CommandProbability
            {
                get;
                set;
            }

            public CommandType Command
            {
                get;
                set;
            }
        }
    }
}
