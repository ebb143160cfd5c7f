/*
 * Outcome of one monster AI roll: the chosen command and, unless the command is KEEP, the skill
 * info GetAI looked up for it.
 */
namespace Ralratia
{
    public class MonsterAIResult
    {
        public CommandType Command
        {
            get;
            set;
        }

        public MonsterSkillInfo MonsterSkillInfo
        {
            get;
            set;
        }
    }
}
