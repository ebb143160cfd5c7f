/*
 * Implements a healing projectile. Shoot takes its heal target from the manager that matches the
 * caster's object type, places the projectile at the caster's current target and rotates it toward
 * the heal target. Update then moves it each frame and applies the heal on arrival. If the caster
 * has no target, the heal is applied at once and the projectile is destroyed.
 */
using UnityEngine;

public class LifeSteal : Bullet {

	// Use this for initialization
	public override void Awake () {
	
		base.Awake ();
		
		ObjectType = Ralratia.UOBJ_Type.LifeSteal;
	}
	
	// Update is called once per frame
	public override void Update () {
		
		if(GameManager.instance.GamePause)
		{
			// Pause returns before the null check, so a paused projectile is kept even if its
			// target is gone.
			return;
		}
		
		if(_target == null)
		{
			Destroy(this.gameObject);
			return;
		}
		
		SetTargetMoveDestPos();
		
		if(Move())
		{
			_parents.Play_Sound_Skill();			
			// The stored damage value is passed as the heal amount, and the caster is passed as
			// the source.
			_target.AddHeal(_parents, _damageVal);
			Destroy(this.gameObject);	
		}	
	}	
	
	public override  void Shoot(Unit parents, Ralratia.DamageType type, float damageval, float range)
	{
		_damageVal = damageval;
		_type = type;
		_parents = parents;
		_range = range;
		
		if(parents.ObjectType == Ralratia.UOBJ_Type.Character)
		{
			_target = GameManager.instance.LowestCharacter;
		}
		else if(parents.ObjectType == Ralratia.UOBJ_Type.PvP)
		{
			_target = PvPGameManager.instance.LowestPvP;	
		}
		else
		{
			_target = StageGameManager.instance.LowestMonster;
		}
		
		//타겟 없으면  걍 적용 시켜주고 사라지게
		if(parents.Target == null)
		{
			_parents.Play_Sound_Skill();
			
			_target.AddHeal(_parents, _damageVal);
			Destroy(this.gameObject);
			return;
		}
		
		Vector3 pos = parents.Target.DummyPositionForDamage;
		// The z value is set one unit below the heal target's local z.
		pos.z = _target.Trans.localPosition.z - 1f;
		
		Trans.localPosition = pos;
		
		Vector3 tempScale = Trans.localScale;
		if(parents.Target.Trans.localScale.x < 0)
		{
			tempScale.x *= -1;
		}
		Trans.localScale = tempScale;
		
		SetTargetMoveDestPos();
		
		Vector3 v1 = new Vector3(1,0,0);
		Vector3 v2 = MoveDir;
		
		float anlge = Vector3.Angle(v1, v2);
		// Vector3.Angle gives an unsigned angle from 0 to 180 degrees, so the sign is set here.
		// Starting at or above the target makes the angle negative: a 45 degree direction becomes
		// -45.
		if(pos.y >= _target.DummyPositionForDamage.y)
		{
			anlge *= -1;
		}
		
		Trans.localRotation = Quaternion.Euler(new Vector3(0,0,anlge));
	}	
}//end public class LifeSteal
