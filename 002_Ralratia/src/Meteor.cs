/*
 * Area-damage projectile built on Bullet: SetMeteor stores the owner, damage and range and places
 * the meteor; Start rewinds its child animations and sprites; the Event_Meteor_End animation event
 * spawns the impact, shakes the screen, deals area damage at the meteor's position and destroys
 * it. Start passes _parents to CircleEffect, so SetMeteor must run before Start, for example right
 * after Instantiate, because Unity defers Start.
 */
using UnityEngine;
using Ralratia;

public class Meteor : Bullet 
{
	public Effect CircleEffect;
    
    public override void Awake()
    {
        base.Awake();
		ObjectType = UOBJ_Type.Meteor;
    }
	// Use this for initialization
	public override void Start () 
	{
		base.Start ();
		
		Animation[] _animations = GetComponentsInChildren<Animation>();
		PackedSprite[] _packedSprites = GetComponentsInChildren<PackedSprite>();
		
		foreach(Animation a in _animations)
		{
			// Play in Stop mode followed by Sample applies the first frame at once, so each child
			// animation restarts from its beginning.
			a.Play (AnimationPlayMode.Stop);
			a.Sample ();
		}		
		
		foreach(PackedSprite p in _packedSprites)
		{
			// Sprites with no states are left untouched.
			if(p.States.Length > 0)
			{
				p.Hide (false);
				p.PlayAnim(0);
			}
		}			
		
		if(CircleEffect != null)
		{
			CircleEffect.Play(_parents, Effect.RefPosType.NoTarget, true, 1f, false);
		}
	}
	
	// Update is called once per frame
	public override void Update ()
	{
		if(GameManager.instance.GamePause)
		{
			return;
		}
	}
	
	public void SetMeteor(Unit parents, Vector3 pos, DamageType type, float damageval, float range)
	{
		_damageVal = damageval;
		_type = type;
		_parents = parents;
		_range = range;
		
		// z is derived from y through GetSortingPosZ, so draw order follows the meteor's height on
		// screen.
		pos.z = GameManager.instance.GetSortingPosZ(pos.y);		
		
		Trans.localPosition = pos;		
		Vector3 scale = Trans.localScale;
		
		if(parents.Target != null)
		{
			// The meteor faces the way its owner's target faces; a negative target x scale flips
			// the meteor's x scale.
			if(parents.Target.Trans.localScale.x < 0f)
			{
				scale.x = scale.x * -1f;	
			}
		}
		
		Trans.localScale = scale;
	}
	
	public void Event_Meteor_End()
	{
		GameObject _EffectObj = Instantiate(EffectPrefab) as GameObject;					
		Effect _Effect = _EffectObj.GetComponentInChildren<Effect>();
		_Effect.transform.parent = GameManager.instance.RootEffect;
		// The impact effect copies the meteor's facing from the sign of its x scale.
		_Effect.transform.localScale = (base.transform.localScale.x>0)?new Vector3(1f, 1f, 1f):new Vector3(-1f, 1f, 1f);
		_Effect.Play(null, Effect.RefPosType.NoTarget, false, 1f, true);
		_Effect._Trans.localPosition = base.transform.localPosition;
		
		GameManager.instance.SetScreenEffect(ScreenEffectType.ScreenEffect_Shake, 1f);
		
		// Character owners send damage through the PvP manager in PvP games and through the stage
		// manager's monster damage otherwise; any other owner uses GameManager's generic area
		// damage.
		if(_parents.ObjectType == UOBJ_Type.Character)
		{
			if(GameManager.instance._GameType == GameType.Game_Type_PvP)
			{
				PvPGameManager.instance.AddAreaDamage_PvP(_parents, base.transform.localPosition , _range, _damageVal);
			}
			else
			{
				StageGameManager.instance.AddAreaDamage_Monster(_parents, base.transform.localPosition, _range, _damageVal);
			}
		}
		else
		{
			GameManager.instance.AddAreaDamage(_parents, base.transform.localPosition , _range, _damageVal);
		}
		
		if(_type == DamageType.Skill)
		{
			_parents.Play_Sound_Skill();
			SkillEvent _SkillEvent = _parents.GetComponent<SkillEvent>();		
			// Runs SkillDispatch until it returns false, then ends the skill with
			// Event_Skill_End(0).
			while(_SkillEvent.SkillDispatch()){}
			_SkillEvent.Event_Skill_End(0);
		}
		  
		Destroy(gameObject);
	}
}
