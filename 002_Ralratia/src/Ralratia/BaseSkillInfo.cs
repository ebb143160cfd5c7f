using System.Collections.Generic;

namespace Ralratia
{
	/// <summary>
	/// Shared skill data. The constructor always creates an empty SkillEffects list, so it is never
	/// null unless it is reassigned.
	/// </summary>
	public abstract class BaseSkillInfo
	{
		public BaseSkillInfo()
		{
			SkillEffects = new List<SkillEffect>();
			SkillLV = 0;
		}

		public int SkillLV							{ get; set; }									// 스킬레벨
		public int ConnectNo						{ get; set; }									// 5. 연계 스킬 번호
		public int No								{ get; set; }									// 6. 스킬 Number
		public string Name							{ get; set; }									// 7. 스킬 이름
		public int EffectID							{ get; set; }									// 8. 이펙트 ID
		public bool NeedTarget						{ get; set; }									// 9. 타겟팅 필요여부
		public int CastingRange						{ get; set; }									// 10. 스킬 시전 범위
		public int RepeatCount						{ get; set; }									// 11. 반복 횟수
		public int CurrentRepeatCount				{ get; set; }									// 스킬을 몇 번 반복 사용했는가
		public float RepeatDelaytime				{ get; set; }									// 12. 반복 Delaytime
		public List<SkillEffect> SkillEffects		{ get; set; }

		/// <summary>
		/// Must return a new instance of the concrete type.
		/// </summary>
		abstract public BaseSkillInfo Copy();
	}
}
