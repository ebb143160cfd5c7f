/*
 * Data record for one monster type. Instance gets the UnitMonster component of MonsterManager's
 * object for Type on every read; nothing is cached, so each read repeats the lookup.
 */
using UnityEngine;

namespace Ralratia
{
	public class Monster
	{
		public enum GradeType
		{
			None = 0,
			Normal = 1,
			SemiBoss = 2,
			Boss = 3,
		}
		
		public string ID {get;set;}
		public GradeType Grade {get;set;}
		public RoleType Role {get;set;}
		public string Type {get;set;}
		public AttackType AttType {get;set;}
		public string AITargeting {get;set;}
		public MonsterLevelInfo LevelInfo {get;set;}
		
		public UnitMonster Instance
		{
			get
			{ 
				return MonsterManager.instance.GetMonsterInstance(Type).GetComponent<UnitMonster>();
			}
		}
	}
}
