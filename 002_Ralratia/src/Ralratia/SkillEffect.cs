/*
 * Describes one skill effect as enum settings plus numbers, filled in from text. Each Set method
 * matches an exact, case-sensitive string to one enum member and writes the matching property.
 * Null or unrecognized text falls back to that enum's Null member. The setters do not depend on
 * each other and can run in any order. The numeric properties and Name are assigned directly by
 * callers, and DebugString dumps every property for logging.
 */
using UnityEngine;
using System;
using LitJson;

namespace Ralratia
{
	/// <summary>
	/// Every enum property of a new instance holds its Null member (value 0) until the matching
	/// setter runs or a caller assigns it.
	/// </summary>
	public class SkillEffect
	{
		/// <summary>
		/// After Null = 0, members are numbered in declaration order, so inserting or reordering a
		/// member changes the numeric value of every member after it. SetSkillEffect's text keys
		/// mostly equal these names, with the exceptions noted there.
		/// </summary>
		public enum EffectType
		{
			Null = 0,
			AddTargetDMG,
			AddTargetDR,
			AddPoisonFromAttack,
			AddSkillFromAllSkillEnd,
			AddSkillFromAttack,
			AddSkillFromDamage,
			AddSkillFromSkillStart,
			AddSkillFromSkillEnd,
			Aggro,
			AggroInit,
			AggroUp,
			AggroIncrease,
			ArmourOfFaith,
			Assassination,
			Attack,
			AttackinHide,
			AttTime,
			AttSPD,
			BackStep,
			Bleed,
			BlizzardAttack,
			BreathAttack,
			Brilliance,
			BulletAttack,
			ChargeAttack,
			CriticalDMG,
			CriticalDMGOnce,
			CriticalRate,
			CriticalRateOnce,
			DashAttack,
			Damage,
			DisableAttack,
			DMG,
			DoubleAttack,
			DownAttack,
			MultiAttack,
			DR,
			Evasion,			
			Flame,
			FlameArea,
			FlameCircle,
			Heal,
			HealIncrease,
			HellFire,
			HealFromDamage,
			Hide,
			HP,
			HPMax,
			IceFlowerAttack,
			InvokeSkill,
			Invincible,
			JumpAttack,
			Knockback,
			Knockdown,			
			MoveSPD,
			MeteorAttack,
			OneShotDeadAttack,
			PoisonArea,
			PoisonSword,
			PoisonArrow,
			Poisonus,
			PoisonCloud,
			RemoveDebuff,
			Regeneration,
			Shield,
			SkillRange,
			SkillCoolTime,
			SkillTime,
			SkillTimer,
			Stun,
			Summon,
			TargetDMG,
			Teleport,
			TransferAggro,
			TransferDR,
			TransferScale,
			Vampire,
			WideAttack,
		};

		/// <summary>
		/// None is what the literal text "Null" maps to, and Null is what unmatched text maps to,
		/// so a caller can tell an explicit empty entry from an unrecognized one.
		/// </summary>
		public enum ParamRefType
		{
			Null = 0,
			None,
			Sender,
			Receiver,
			Object
		};

		/// <summary>
		/// Same Null/None split as ParamRefType, but None is declared last here, so its numeric
		/// value is 3 rather than 1.
		/// </summary>
		public enum ParamTypeType
		{
			Null = 0,
			Percentage,
			Value,
			None
		};

		/// <summary>
		/// Same Null/None split: Null is 0 and comes from unmatched text, while None is 1 and comes
		/// from the text "Null".
		/// </summary>
		public enum ParamPropertyType
		{
			Null = 0,
			None,
			DR,
			DMG,
			HP,
			HPMax,
			CriticalDMG,
			CriticalRate,
			Evasion,
			MoveSPD,
			Aggro,
			AttTime,
			AttSPD,
			Scale,
			Rate,
			Skill,
			Damage,
			Phase,
			PrevValue,
		};

		/// <summary>
		/// There is no None member, and SetEffectTarget has no "Null" case, so the text "Null"
		/// yields TargetType.Null like any unknown text.
		/// </summary>
		public enum TargetType
		{
			Null = 0,
			AllEnemy,
			Aggro1,
			Aggro2,
			Aggro3,
			Aggro4,
			Attacker,
			FarFromTargetEnemy,
			Self,
			SelfPos,
			WeakestAlly,
			WeakestEnemy,
			Party,
			RandomEnemy,
			RandomEnemyPos,
			RandomNoneTargetEnemy,
			RandomPos,
			RandomEnemyExceptHealer,
			RandomEnemyExceptTanker,
			Target,
			TargetPos,
			PrevTarget,
			PrevTargetPos,
			PrevPos,
		};

		/// <summary>
		/// None of this class's setters touch Name; callers assign it directly.
		/// </summary>
		public string Name { set; get; }
		public EffectType Type { set; get; }
		public ParamRefType ParamRef { set; get; }
		public ParamPropertyType ParamProperty { set; get; }
		public ParamTypeType ParamType { set; get; }
		public TargetType Target { set; get; }

		/// <summary>
		/// The Basic/LvUp pairs and Cycle are stored as given. This class does no arithmetic on
		/// them and only reports them in DebugString.
		/// </summary>
		public int RangeBasic { set; get; }
		public int RangeLvUp { set; get; }
		public int ValueBasic { set; get; }
		public int ValueLvUp { set; get; }
		public float Cycle { set; get; }
		public float TimeBasic { set; get; }
		public float TimeLvUp { set; get; }

		#region Set_Skill_Member_Method
		/// <summary>
		/// Null or unmatched text, including "Null", sets Type to EffectType.Null and overwrites
		/// any earlier value, so a bad key silently clears a previously parsed type.
		/// </summary>
		public void SetSkillEffect(string skillname)
		{
			switch (skillname)
			{
				case "AddTargetDMG":
					this.Type = EffectType.AddTargetDMG;
					break;
				case "AddTargetDR":
					this.Type = EffectType.AddTargetDR;
					break;
				case "AddPoisonFromAttack":
					this.Type = EffectType.AddPoisonFromAttack;
					break;
				case "AddSkillFromAllSkillEnd":
					this.Type = EffectType.AddSkillFromAllSkillEnd;
					break;
				case "AddSkillFromAttack":
					this.Type = EffectType.AddSkillFromAttack;
					break;
				case "AddSkillFromDamage":
					this.Type = EffectType.AddSkillFromDamage;
					break;
				case "AddSkillFromSkillStart":
					this.Type = EffectType.AddSkillFromSkillStart;
					break;
				case "AddSkillFromSkillEnd":
					this.Type = EffectType.AddSkillFromSkillEnd;
					break;
				case "AggroInit":
					this.Type = EffectType.AggroInit;
					break;
				case "Aggro":
					this.Type = EffectType.Aggro;
					break;
				case "AggroUp":
					this.Type = EffectType.AggroUp;
					break;
				case "AggroIncrease":
					this.Type = EffectType.AggroIncrease;
					break;
				case "Assassination":
					this.Type = EffectType.Assassination;
					break;
				case "ArmourOfFaith":
					this.Type = EffectType.ArmourOfFaith;
					break;
				case "Attack":
					this.Type = EffectType.Attack;
					break;
				// The key has a capital I ("AttackInHide") while the member is AttackinHide. The
				// member's own spelling, "AttackinHide", does not match and gives Null.
				case "AttackInHide": 
					this.Type = EffectType.AttackinHide; 
					break;
				case "AttTime": 
					this.Type = EffectType.AttTime; 
					break;
				case "AttSPD": 
					this.Type = EffectType.AttSPD; 
					break;
				case "BackStep": 
					this.Type = EffectType.BackStep; 
					break;
				case "Bleed": 
					this.Type = EffectType.Bleed; 
					break;
				// The key is "Blizzard", not the member name; the text "BlizzardAttack" is not a
				// key and would give EffectType.Null.
				case "Blizzard": 
					this.Type = EffectType.BlizzardAttack;
					break;
				case "BreathAttack":
					this.Type = EffectType.BreathAttack;
					break;
				case "Brilliance":
					this.Type = EffectType.Brilliance;
					break;
				case "BulletAttack":
					this.Type = EffectType.BulletAttack;
					break;
				case "ChargeAttack":
					this.Type = EffectType.ChargeAttack;
					break;
				case "CriticalDMG":
					this.Type = EffectType.CriticalDMG;
					break;
				case "CriticalDMGOnce":
					this.Type = EffectType.CriticalDMGOnce; 
					break;
				case "CriticalRate": 
					this.Type = EffectType.CriticalRate; 
					break;
				case "CriticalRateOnce": 
					this.Type = EffectType.CriticalRateOnce; 
					break;
				case "Damage": 
					this.Type = EffectType.Damage; 
					break;
				case "DashAttack": 
					this.Type = EffectType.DashAttack; 
					break;
				case "DisableAttack":
					this.Type = EffectType.DisableAttack;
					break;
				case "DMG": 
					this.Type = EffectType.DMG; 
					break;
				case "DoubleAttack": 
					this.Type = EffectType.DoubleAttack; 
					break;
				case "DownAttack":
					this.Type = EffectType.DownAttack;
					break;
				case "DR":
					this.Type = EffectType.DR;
					break;
				case "Evasion":
					this.Type = EffectType.Evasion;
					break;
				case "Flame":
					this.Type = EffectType.Flame;
					break;
				case "FlameArea": 
					this.Type = EffectType.FlameArea; 
					break;
				case "FlameCircle":
					this.Type = EffectType.FlameCircle;
					break;
				case "Heal": 
					this.Type = EffectType.Heal; 
					break;
				case "HealFromDamage": 
					this.Type = EffectType.HealFromDamage; 
					break;
				case "HealIncrease": 
					this.Type = EffectType.HealIncrease; 
					break;
				case "HellFire": 
					this.Type = EffectType.HellFire; 
					break;
				case "Hide": 
					this.Type = EffectType.Hide; 
					break;
				case "HP": 
					this.Type = EffectType.HP; 
					break;
				case "HPMax": 
					this.Type = EffectType.HPMax; 
					break;
				// The key is "IceFlower"; the text "IceFlowerAttack" would fall through to Null.
				case "IceFlower":
					this.Type = EffectType.IceFlowerAttack;
					break;
				case "InvokeSkill": 
					this.Type = EffectType.InvokeSkill; 
					break;
				case "Invincible": 
					this.Type = EffectType.Invincible; 
					break;
				case "JumpAttack": 
					this.Type = EffectType.JumpAttack; 
					break;
				case "Knockback": 
					this.Type = EffectType.Knockback; 
					break;
				case "Knockdown": 
					this.Type = EffectType.Knockdown; 
					break;
				// The key is "Meteor"; the text "MeteorAttack" would fall through to Null.
				case "Meteor": 
					this.Type = EffectType.MeteorAttack; 
					break;
				case "MoveSPD":
					this.Type = EffectType.MoveSPD;
					break;
				case "MultiAttack":
					this.Type = EffectType.MultiAttack;
					break;
				// The key is "OneShotDead"; the text "OneShotDeadAttack" would fall through to
				// Null.
				case "OneShotDead": 
					this.Type = EffectType.OneShotDeadAttack; 
					break;
				case "PoisonArea": 
					this.Type = EffectType.PoisonArea; 
					break;
				case "PoisonArrow": 
					this.Type = EffectType.PoisonArrow; 
					break;
				case "PoisonSword": 
					this.Type = EffectType.PoisonSword; 
					break;
				case "Poisonus": 
					this.Type = EffectType.Poisonus; 
					break;
				case "PoisonCloud": 
					this.Type = EffectType.PoisonCloud; 
					break;
				case "Regeneration": 
					this.Type = EffectType.Regeneration; 
					break;
				case "RemoveDebuff": 
					this.Type = EffectType.RemoveDebuff; 
					break;
				case "Shield":
					this.Type = EffectType.Shield;
					break;
				case "SkillCoolTime": 
					this.Type = EffectType.SkillCoolTime; 
					break;
				case "SkillTime": 
					this.Type = EffectType.SkillTime; 
					break;
				case "SkillTimer": 
					this.Type = EffectType.SkillTimer; 
					break;
				case "SkillRange": 
					this.Type = EffectType.SkillRange; 
					break;
				case "Stun": 
					this.Type = EffectType.Stun; 
					break;
				case "Summon": 
					this.Type = EffectType.Summon; 
					break;
				case "TargetDMG": 
					this.Type = EffectType.TargetDMG; 
					break;
				case "Teleport": 
					this.Type = EffectType.Teleport; 
					break;
				case "TransferAggro":
					this.Type = EffectType.TransferAggro;
					break;
				case "TransferDR":
					this.Type = EffectType.TransferDR;
					break;
				case "TransferScale":
					this.Type = EffectType.TransferScale;
					break;
				case "Vampire":
					this.Type = EffectType.Vampire;
					break;
				case "WideAttack":
					this.Type = EffectType.WideAttack;
					break;
				default:
					this.Type = EffectType.Null;
					break;
			}
		}

		/// <summary>
		/// "Sender", "Receiver" and "Object" map to members of the same name, and "Null" maps to
		/// None. Any other text, including null and the word "None", gives ParamRefType.Null.
		/// </summary>
		public void SetParamRef(string paramref)
		{
			switch (paramref)
			{
				case "Sender":
					this.ParamRef = ParamRefType.Sender;
					break;
				case "Receiver":
					this.ParamRef = ParamRefType.Receiver;
					break;
				case "Object":
					this.ParamRef = ParamRefType.Object;
					break;
				case "Null":
					this.ParamRef = ParamRefType.None;
					break;
				default:
					this.ParamRef = ParamRefType.Null;
					break;
			}
		}

		/// <summary>
		/// For example, "Percentage" gives Percentage (1) and "Null" gives None (3). "percentage"
		/// gives Null (0), because matching is case-sensitive.
		/// </summary>
		public void SetParamType(string paramtype)
		{
			switch (paramtype)
			{
				case "Percentage":
					this.ParamType = ParamTypeType.Percentage;
					break;
				case "Value":
					this.ParamType = ParamTypeType.Value;
					break;
				case "Null":
					this.ParamType = ParamTypeType.None;
					break;
				default:
					this.ParamType = ParamTypeType.Null;
					break;
			}
		}

		/// <summary>
		/// Unmatched or null text sets ParamProperty to Null.
		/// </summary>
		public void SetParamProperty(string param)
		{
			// Every ParamPropertyType member other than Null has exactly one key here, and that
			// key equals its name, except that None is reached by the text "Null".
			switch(param)
			{
				case "DR":
					this.ParamProperty = ParamPropertyType.DR;
					break;
				case "DMG":
					this.ParamProperty = ParamPropertyType.DMG;
					break;
				case "CriticalDMG":
					this.ParamProperty = ParamPropertyType.CriticalDMG;
					break;
				case "CriticalRate":
					this.ParamProperty = ParamPropertyType.CriticalRate;
					break;
				case "HP":
					this.ParamProperty = ParamPropertyType.HP;
					break;
				case "HPMax":
					this.ParamProperty = ParamPropertyType.HPMax;
					break;
				case "MoveSPD":
					this.ParamProperty = ParamPropertyType.MoveSPD;
					break;
				case "Evasion":
					this.ParamProperty = ParamPropertyType.Evasion;
					break;
				case "Aggro":
					this.ParamProperty = ParamPropertyType.Aggro;
					break;
				case "AttTime":
					this.ParamProperty = ParamPropertyType.AttTime;
					break;
				case "AttSPD":
					this.ParamProperty = ParamPropertyType.AttSPD;
					break;
				case "Phase":
					this.ParamProperty = ParamPropertyType.Phase;
					break;
				case "PrevValue":
					this.ParamProperty = ParamPropertyType.PrevValue;
					break;
				case "Rate":
					this.ParamProperty = ParamPropertyType.Rate;
					break;
				case "Scale":
					this.ParamProperty = ParamPropertyType.Scale;
					break;
				case "Skill":
					this.ParamProperty = ParamPropertyType.Skill;
					break;
				case "Damage":
					this.ParamProperty = ParamPropertyType.Damage;
					break;
				// The text "Null" means None (value 1), not Null (value 0), which is reserved for
				// unrecognized input.
				case "Null":
					this.ParamProperty = ParamPropertyType.None;
					break;
				default:
					this.ParamProperty = ParamPropertyType.Null;
					break;
			}
		}

		/// <summary>
		/// Each TargetType member other than Null has one key spelled exactly as its name. Anything
		/// else, including null, resets Target to Null.
		/// </summary>
		public void SetEffectTarget(string target)
		{
			switch (target)
			{
				case "AllEnemy":
					this.Target = TargetType.AllEnemy;
					break;
				case "Aggro1":
					this.Target = TargetType.Aggro1;
					break;
				case "Aggro2":
					this.Target = TargetType.Aggro2;
					break;
				case "Aggro3":
					this.Target = TargetType.Aggro3;
					break;
				case "Aggro4":
					this.Target = TargetType.Aggro4;
					break;
				case "Attacker":
					this.Target = TargetType.Attacker;
					break;
				case "FarFromTargetEnemy":
					this.Target = TargetType.FarFromTargetEnemy;
					break;
				case "Self":
					this.Target = TargetType.Self;
					break;
				case "SelfPos":
					this.Target = TargetType.SelfPos;
					break;
				case "WeakestAlly":
					this.Target = TargetType.WeakestAlly;
					break;
				case "WeakestEnemy":
					this.Target = TargetType.WeakestEnemy;
					break;
				case "Party":
					this.Target = TargetType.Party;
					break;
				case "RandomEnemy":
					this.Target = TargetType.RandomEnemy;
					break;
				case "RandomEnemyPos":
					this.Target = TargetType.RandomEnemyPos;
					break;
				case "RandomNoneTargetEnemy":
					this.Target = TargetType.RandomNoneTargetEnemy;
					break;
				case "RandomPos":
					this.Target = TargetType.RandomPos;
					break;
				case "RandomEnemyExceptHealer":
					this.Target = TargetType.RandomEnemyExceptHealer;
					break;
				case "RandomEnemyExceptTanker":
					this.Target = TargetType.RandomEnemyExceptTanker;
					break;
				case "Target":
					this.Target = TargetType.Target;
					break;
				case "TargetPos":
					this.Target = TargetType.TargetPos;
					break;
				case "PrevTarget":
					this.Target = TargetType.PrevTarget;
					break;
				case "PrevTargetPos":
					this.Target = TargetType.PrevTargetPos;
					break;
				case "PrevPos":
					this.Target = TargetType.PrevPos;
					break;
				default:
					this.Target = TargetType.Null;
					break;
			}
		}
		#endregion

		/// <summary>
		/// Builds a new string on each read. It starts with a newline and then writes one "Field =
		/// value" line per property. Enums print their member names, for example "Type =
		/// BlizzardAttack". A null Name prints as an empty value, and the float properties are
		/// formatted with the current culture.
		/// </summary>
		public string DebugString
		{
			get
			{
				string debugString = string.Empty;
				debugString += "\n";
				debugString += "Name = " + Name + "\n";
				debugString += "Type = " + Type + "\n";
				debugString += "ParamRef = " + ParamRef + "\n";
				debugString += "ParamProperty = " + ParamProperty + "\n";
				debugString += "ParamType = " + ParamType + "\n";
				debugString += "Target = " + Target + "\n";
				debugString += "RangeBasic = " + RangeBasic + "\n";
				debugString += "RangeLvUp = " + RangeLvUp + "\n";
				debugString += "ValueBasic = " + ValueBasic + "\n";
				debugString += "ValueLvUp = " + ValueLvUp + "\n";
				debugString += "Cycle = " + Cycle + "\n";
				debugString += "TimeBasic = " + TimeBasic + "\n";
				debugString += "TimeLvUp = " + TimeLvUp + "\n";
				return debugString;
			}
		}
	}
}
