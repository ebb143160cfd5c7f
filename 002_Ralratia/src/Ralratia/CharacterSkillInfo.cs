/*
 * Skill definition for player characters. It extends the shared skill fields with class, required
 * level, kind, casting and cool times, and a script string. Copy produces an independent instance
 * with a fresh SkillEffects list whose entries are newly built objects. DebugString renders the
 * fields as multi-line text.
 */
namespace Ralratia
{
	public class CharacterSkillInfo : BaseSkillInfo
	{
        public enum SkillType//액티브, 패시브, 추가
        {
            Active = 0,	//클릭시 발동
            Passive = 1,//지속발동
            Add = 2,//추가발동
        }


        public ClassType Class { get; set; }										// 0. 직업

		public int UsableLV { get; set; }										// 1. 스킬 사용 제한 레벨
		public SkillType Type{ get; set; }								// 2. 스킬종류
		public float CastingTime { get; set; }									// 3. 캐스팅시간
		public float CoolTime { get; set; }										// 4. 스킬 쿨타임

		public string Script { get; set; }

        /// <summary>
        /// Assigns every base and derived property. Because the effects are rebuilt one by one,
        /// adding to or removing from the copy's list, or reassigning fields of its effects, leaves
        /// the source untouched.
        /// </summary>
        public override BaseSkillInfo Copy()
        {
            CharacterSkillInfo info = new CharacterSkillInfo();
            info.SkillLV = SkillLV;
            info.ConnectNo = ConnectNo;
            info.No = No;
            info.Name = Name;
            info.EffectID = EffectID;
            info.NeedTarget = NeedTarget;
            info.CastingRange = CastingRange;
            info.RepeatCount = RepeatCount;
            info.CurrentRepeatCount = CurrentRepeatCount;
            info.RepeatDelaytime = RepeatDelaytime;
			
            // Each SkillEffect is recreated rather than shared by reference. A property added to
            // SkillEffect must also be copied here, or copies will carry its default value.
            for (int i = 0; i < SkillEffects.Count; ++i)
            {
                SkillEffect effect = new SkillEffect();
                effect.Cycle = SkillEffects[i].Cycle;
                effect.Name = SkillEffects[i].Name;
                effect.ParamProperty = SkillEffects[i].ParamProperty;
                effect.ParamRef = SkillEffects[i].ParamRef;
                effect.ParamType = SkillEffects[i].ParamType;
                effect.RangeBasic = SkillEffects[i].RangeBasic;
                effect.RangeLvUp = SkillEffects[i].RangeLvUp;
                effect.Target = SkillEffects[i].Target;
                effect.TimeBasic = SkillEffects[i].TimeBasic;
                effect.TimeLvUp = SkillEffects[i].TimeLvUp;
                effect.Type = SkillEffects[i].Type;
                effect.ValueBasic = SkillEffects[i].ValueBasic;
                effect.ValueLvUp = SkillEffects[i].ValueLvUp;

                info.SkillEffects.Add(effect);
            }
            
            info.Class = Class;
            info.UsableLV = UsableLV;
            info.Type = Type;
            info.CastingTime = CastingTime;
            info.CoolTime = CoolTime;
            info.Script = Script;

            return info;
        }

		/// <summary>
		/// Produces one "Name = value" line per field after a leading blank line, with each
		/// effect's own DebugString placed between RepeatDelaytime and CastingTime. SkillLV,
		/// EffectID, NeedTarget and CurrentRepeatCount are not printed.
		/// </summary>
		public string DebugString
		{
			get
			{
				string str = string.Empty;
				str += "\n";
				str += "Class = " + Class + "\n";
				str += "No = " + No + "\n";
				str += "ConnectNo = " + ConnectNo + "\n";
				str += "Name = " + Name + "\n";
				str += "UsableLV = " + UsableLV + "\n";
				str += "Type = " + Type + "\n";
				str += "CastingRange = " + CastingRange + "\n";
				str += "RepeatCount = " + RepeatCount + "\n";
				str += "RepeatDelaytime = " + RepeatDelaytime + "\n";
				foreach( SkillEffect effect in SkillEffects )
				{
					str += effect.DebugString + "\n";
				}
				str += "CastingTime = " + CastingTime + "\n";
				str += "CoolTime = " + CoolTime + "\n";
				str += "Script = " + Script + "\n";

				return str;
			}
		}
	}
}
