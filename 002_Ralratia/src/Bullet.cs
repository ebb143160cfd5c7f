/*
 * A homing projectile. Shoot records the caster, target, damage and radius, then places and
 * rotates the sprite; each Update re-aims at the target's damage point and calls Move until it
 * returns true. On that frame the bullet spawns the hit effect and applies area or single-target
 * damage, with critical sound, soul-shot bonus and vampire heal. It then triggers the caster's
 * multi-attack or add-skill-from-attack states, finishes the caster's skill for Skill-type
 * bullets, and destroys itself. Shoot must run before the first Update, because Update reads
 * _target and _parents.
 */
using UnityEngine;

public class Bullet : UObject_Movable
{
    public GameObject EffectPrefab;
    public float            Accel;
    
    /// <summary>
    /// Radius of area damage; zero or less means single-target damage with soul shot and vampire
    /// handling.
    /// </summary>
    public float        _range;
    public Unit         _parents;
    public Unit         _target;
    public float        _damageVal;
    public Ralratia.DamageType      _type;

    public override void Awake()
    {
        base.Awake();
        ObjectType = Ralratia.UOBJ_Type.Bullet;
    }

    public override void Start()
    {
        base.Start();
        Animation[] anims = GetComponentsInChildren<Animation>();
        PackedSprite[] sprs = GetComponentsInChildren<PackedSprite>();

        foreach (Animation ani in anims)
        {
            ani.Play();
            ani.Sample();
        }
        foreach (PackedSprite spr in sprs)
        {
            if (spr.States.Length > 0)
            {
                spr.Hide(false);
                spr.PlayAnim(0);
            }
        }
    }
    
    public virtual void Update()
    {
        if (GameManager.instance.GamePause)
        {
            return;
        }
        // A destroyed Unity target compares equal to null. For Skill bullets, SkillDispatch is
        // called until it returns false and the skill is ended, the same steps a landed skill hit
        // takes.
        if( _target == null )
        {
            if( _type == Ralratia.DamageType.Skill )
            {
                SkillEvent skillEvent = _parents.GetComponent<SkillEvent>();
                while( skillEvent.SkillDispatch() );
                skillEvent.Event_Skill_End(0);
            }
            Destroy(this.gameObject);
            return;
        }
        SetTargetMoveDestPos();


        if( Move() )
        {
            // Keeps the original type: the soul-shot branches below may rewrite _type to
            // Soul_Shot, but the skill-end check at the bottom must still see Skill.
            Ralratia.DamageType type = _type;
			Effect effect = ( Instantiate( EffectPrefab ) as GameObject ).GetComponentInChildren<Effect>();
            effect.transform.parent = GameManager.instance.RootEffect;
            effect.transform.localScale = ((transform.localScale.x > 0) ? new Vector3(1,1,1) : new Vector3(-1,1,1) );
            effect.Play( _target , Effect.RefPosType.TargetDamage , false );
            // Area hits are routed by the target's object type and skip soul shot, vampire heal
            // and attack sounds.
            if( _range > 0 )
            {
                if (_target.ObjectType == Ralratia.UOBJ_Type.Monster)
                {
                    StageGameManager.instance.AddAreaDamage_Monster(_parents, _target.transform.localPosition, _range, _damageVal);
                }
                else if (_target.ObjectType == Ralratia.UOBJ_Type.PvP)
                {
                    PvPGameManager.instance.AddAreaDamage_PvP(_parents, _target.transform.localPosition, _range, _damageVal);
                }
                else
                {
                    GameManager.instance.AddAreaDamage(_parents, _target.transform.localPosition, _range, _damageVal);
                }
            }
            else
            {
                Ralratia.ItemGradeType itemGrade = Ralratia.ItemGradeType.Normal;
                if( _type == Ralratia.DamageType.Critical )
                {
                    _parents.Play_Sound_Attack_Critical();
                    if (_parents.ObjectType == Ralratia.UOBJ_Type.Character)
                    {
                        // Soul shot adds a percentage: damage 100 with soulShotDMG 20 becomes 100
                        // + 100*20/100 = 120. When IsSoulShotDMG reports false, the button and the
                        // UseSoulShot flag are switched off, but this shot still gets the bonus.
                        if (GameManager.instance.UseSoulShot)
                        {
                            int soulShotDMG = MyInfo.instance.GetSoulShotDMG(itemGrade);
                            if (soulShotDMG > 0)
                            {
                                if (!MyInfo.instance.IsSoulShotDMG())
                                {
                                    GameManager.instance.SoulShotBtn.gameObject.SetActiveRecursively(false);
                                    GameManager.instance.UseSoulShot = false;
                                }
                                _type = Ralratia.DamageType.Soul_Shot;
                                _damageVal += _damageVal * soulShotDMG / 100f;
                                _parents.ActiveSoulShotEffect(_target, (int)itemGrade);
                            }
                        }
                    }
                }
                else
                {
                    // Same soul-shot bonus as the critical branch; Skill bullets play no normal
                    // attack sound.
                    if (_type != Ralratia.DamageType.Skill) { _parents.Play_Sound_Attack(); }
                    if (_parents.ObjectType == Ralratia.UOBJ_Type.Character)
                    {
                        if (GameManager.instance.UseSoulShot)
                        {
                            int soulShotDMG = MyInfo.instance.GetSoulShotDMG(itemGrade);
                            if (soulShotDMG > 0)
                            {
                                if (!MyInfo.instance.IsSoulShotDMG())
                                {
                                    GameManager.instance.SoulShotBtn.gameObject.SetActiveRecursively(false);
                                    GameManager.instance.UseSoulShot = false;
                                }
                                _type = Ralratia.DamageType.Soul_Shot;
                                _damageVal += _damageVal * soulShotDMG / 100f;
                                _parents.ActiveSoulShotEffect(_target, (int)itemGrade);
                            }
                        }
                    }
                }
                _target.AddDamage( _parents , _damageVal , _type );
                // Vampire heal is applied once per single-target hit, and HP is capped at MaxHP
                // afterwards.
                _parents.HP +=  _parents.VampireVal;
                _parents.HealthUI.HealthPower = _parents.HP;
                if( _parents.HealthIcon != null )
                {
                    _parents.HealthIcon.HealthPower = _parents.HP;
                }
                if( _parents.HP >= _parents.MaxHP )
                {
                    _parents.HP =  _parents.MaxHP;
                }
            }
            
            // While the caster is in MultiAttack, every such state is invoked; otherwise each
            // Buff_AddSkillFromAttack state receives the hit target.
            if( _parents.CurrentState == Ralratia.StateMachine.USType.MultiAttack )
            {
                var list = _parents.SearchState(Ralratia.StateMachine.USType.MultiAttack);
                foreach (Ralratia.StateMachine.IState<Ralratia.StateMachine.USType> st in list)
                {
                    Ralratia.StateMachine.UnitMultiAttack state = (Ralratia.StateMachine.UnitMultiAttack)st;
                    state.Invoke();
                }
            }
            else
            {
                var list = _parents.SearchState(Ralratia.StateMachine.USType.Buff_AddSkillFromAttack);
                foreach (Ralratia.StateMachine.IState<Ralratia.StateMachine.USType> st in list)
                {
                    Ralratia.StateMachine.UnitBuff_AddSkillFromAttack state = (Ralratia.StateMachine.UnitBuff_AddSkillFromAttack)st;
                    state.Invoke(_target);
                }
            }

            // Uses the type saved before soul-shot handling; a Skill bullet drains SkillDispatch
            // and ends the caster's skill once it lands.
            if( type == Ralratia.DamageType.Skill )
            {
                VibraterManager.instance.Play();
                _parents.Play_Sound_Skill();
                var list = _parents.SearchState(Ralratia.StateMachine.USType.OneShotDeadAttack);
                SkillEvent skillEvent = _parents.GetComponent<SkillEvent>();
                while( skillEvent.SkillDispatch() );
                skillEvent.Event_Skill_End(0);
            }

            Destroy(this.gameObject);
        }
    }

    public void Play()
    {            
        // Uses the legacy Animation component on this object; Sample applies the current frame
        // immediately.
        this.animation.Play();
        this.animation.Sample();
    }

    public virtual void Shoot(Unit parents, Ralratia.DamageType type , float damageval , float range )
    {
        _damageVal = damageval;
        _type = type;
        _parents = parents;
        _range = range;
        // The target is the caster's current Target, and the caster must have one, because its
        // position is read on the next line.
        _target = _parents.Target;
        Vector3 dummyPos = parents.DummyPositionForShoot;
        // Z is set one unit below the target's z rather than from y sorting.
        dummyPos.z = _target.Trans.localPosition.z - 1;
        Trans.localPosition = dummyPos;
        
        Vector3 localScale = Trans.localScale;
        // Mirrors the bullet when the caster faces left (negative x scale).
        if( parents.Trans.localScale.x < 0 )
        {
            localScale.x *= -1;
        }
        Trans.localScale = localScale;

        SetTargetMoveDestPos();
        Vector3 forward = new Vector3(1, 0, 0);
        // Vector3.Angle is unsigned, from 0 to 180. An angle of 0 or above 90 is shifted by -180,
        // so 150 becomes -30. The sign is then flipped when the shooter is at or above the
        // target's damage point, so 30 becomes -30.
        float angle = Vector3.Angle(MoveDir, forward);
        if( 0f >= angle || angle > 90f )
        {
            angle = -180f + angle;
        }
        if (dummyPos.y >= _target.DummyPositionForDamage.y)
        {
            angle *= -1f;
        }
        Trans.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));
    }

    public void SetTargetMoveDestPos()
    {
        // Called at fire time and every frame in Update, so the bullet follows a moving target's
        // damage point.
        DestMovePos = _target.DummyPositionForDamage;
    }
}
