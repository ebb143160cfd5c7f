/*
 * Skill definition for monsters. It adds the owning monster's id, the command group the skill
 * belongs to, HP timing values and an unbeatable flag to the shared skill fields. DebugString
 * formats the fields as text.
 */
namespace Ralratia
{
	public class MonsterSkillInfo : BaseSkillInfo
	{
        public string MonsterID { get; set; }							// 0. 몬스터 아이디
        public CommandType SkillGroup { get; set; }                      // 1. 스킬그룹
        public float HpTiming { get; set; }
        public float LastHpTiming { get; set; }
		public bool Unbeatable { get; set; }						// 2. 무적 설정

        public override BaseSkillInfo Copy()
        {
            MonsterSkillInfo info = new MonsterSkillInfo();
            return info;
        }

        /// <summary>
        /// Produces one "Name = value" line per field after a leading blank line, followed by each
        /// effect's DebugString. Unbeatable and LastHpTiming are not printed.
        /// </summary>
        public string DebugString
        {
            get
            {
                string str = string.Empty;
                str += "\n";
                str += "MonsterID = " + MonsterID + "\n";
                str += "SkillGroup = " + SkillGroup + "\n";
                str += "Name = " + Name + "\n";
                str += "EffectID = " + EffectID + "\n";
                str += "SkillLV = " + SkillLV + "\n";
                str += "HpTiming = " + HpTiming + "\n";
                str += "CastingRange = " + CastingRange + "\n";
                str += "RepeatCount = " + RepeatCount + "\n";
                str += "RepeatDelaytime = " + RepeatDelaytime + "\n";
                foreach (SkillEffect effect in SkillEffects)
                {
                    str += effect.DebugString + "\n";
                }

                return str;
            }
        }
	}
}
