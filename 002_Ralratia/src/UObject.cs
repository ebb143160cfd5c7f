/*
 * Serves as a base MonoBehaviour for game objects: it caches its transform in Trans during Awake
 * and declares shared enums for animation names, battle range, slot positions and target-search
 * rules.
 */
using UnityEngine;

public class UObject : MonoBehaviour
{
	public Ralratia.UOBJ_Type ObjectType;
	
	public enum UOBJ_ANI
	{
		ani_idle, 
		ani_attack, 
		ani_move, 
		ani_die, 
		ani_damage_blending, 
		ani_standup, 
		ani_select, 
		ani_skill_casting, 
		ani_skill_lv1_casting, 
		ani_skill_lv1, 
		ani_skill_lv1_end, 
		ani_skill_lv2_casting, 
		ani_skill_lv2, 
		ani_skill_lv2_end, 
		ani_skill_lv3_casting, 
		ani_skill_lv3, 
		ani_skill_lv3_end, 
		ani_skill_lv4_casting, 
		ani_skill_lv4, 
		ani_skill_lv4_end, 
		ani_skill_lv5_casting, 
		ani_skill_lv5, 
		ani_skill_lv5_end, 
	}

	public enum UOBJ_BATTLE_TYPE
	{
		NEAR,
		FAR,
		MAX
	}
	
	// Character Slot위치
	public enum UOBJ_SLOT_TYPE
	{
		LEFT_CENTER = 0,
		LEFT_UP,
		LEFT_DOWN,
		RIGHT_CENTER,
		RIGHT_UP,
		RIGHT_DOWN,
		/// <summary>
		/// MAX follows the last slot, so its value 6 equals the number of slots.
		/// </summary>
		MAX
	}
	
	/// <summary>
	/// 타겟 찾는 공식
	/// </summary>
	public enum UOBJ_TARGET_SEARCH_TYPE
	{
		NONE,				// 없음
		RANDOM,				// 무작위
		RANDOM_EXCEPTHEALER,// 랜덤(힐러배제)
		RANDOM_EXCEPTTANKER,// 랜덤(탱커배제)	
		NEAR,				// 근접적인
		FAR,				// 원거리적인	
		MAX
	}

	public Transform Trans { get; private set; }

	
	/// <summary>
	/// Subclasses that override Awake must call this base version, or Trans stays null.
	/// </summary>
	public virtual void Awake()
	{
		Trans = transform;
	}

	public virtual void Start() { }
}
