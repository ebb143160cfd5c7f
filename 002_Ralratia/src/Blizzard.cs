/*
 * Blizzard is a bullet that stays in place and hits an area. SetBlizzard places it and copies the
 * damage, radius and slow values onto the inherited Bullet fields. Event_Blizzard_End then applies
 * area damage and an area cold slow at its position, spawns the end effect and destroys the
 * object. Its Update override replaces Bullet's homing and hit logic, so nothing moves it or hits
 * a single target.
 */
using UnityEngine;

public class Blizzard : Bullet
{
    /// <summary>
    /// Slow amount and duration are kept between SetBlizzard and Event_Blizzard_End and passed
    /// unchanged to the AddAreaColdSlow calls.
    /// </summary>
    private int _speedpercentage;
    private float _time;

    public override void Awake()
    {
        base.Awake();
        ObjectType = Ralratia.UOBJ_Type.Blizzard;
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

    public override void Update()
    {
        if (GameManager.instance.GamePause)
        {
            return;
        }        
    }

    public void SetBlizzard(Unit parents, Vector3 pos, Ralratia.DamageType type, float damageval, float range, int speedpercentage, float time)
    {
        _damageVal = damageval;
        _type = type;
        _parents = parents;
        _range = range;
        _speedpercentage = speedpercentage;
        _time = time;
        // Depth is derived from y by GetSortingPosZ, so any z the caller puts in pos is replaced.
        pos.z = GameManager.instance.GetSortingPosZ(pos.y);
        Trans.localPosition = pos;

        Vector3 localScale = Trans.localScale;
        // The blizzard is mirrored only when the caster has a target that faces left (negative x
        // scale); with no target the prefab's scale is kept.
        if( parents.Target != null )
        {
            if (parents.Target.Trans.localScale.x < 0)
            {
                localScale.x *= -1;
            }
        }
        Trans.localScale = localScale;
    }

    public void Event_Blizzard_End()
    {
        Effect effect = (Instantiate(EffectPrefab) as GameObject).GetComponentInChildren<Effect>();
        effect.transform.parent = GameManager.instance.RootEffect;
        effect.transform.localScale = ((transform.localScale.x > 0) ? new Vector3(1, 1, 1) : new Vector3(-1, 1, 1));
        effect.Play(null, Effect.RefPosType.NoTarget, false);
        effect._Trans.localPosition = transform.localPosition;
        
        // Player characters send damage and slow to the PvP manager or the stage manager, chosen
        // by game type; any other caster uses GameManager's generic area calls.
        if (_parents.ObjectType == Ralratia.UOBJ_Type.Character)
        {
            if (GameManager.instance._GameType == Ralratia.GameType.Game_Type_PvP)
            {
                PvPGameManager.instance.AddAreaDamage_PvP(_parents, transform.localPosition, _range, _damageVal);
                PvPGameManager.instance.AddAreaColdSlow_PvP(transform.localPosition, _range, _speedpercentage, _time);
            }
            else
            {
                StageGameManager.instance.AddAreaDamage_Monster(_parents, transform.localPosition, _range, _damageVal);
                StageGameManager.instance.AddAreaColdSlow_Monster(transform.localPosition, _range, _speedpercentage, _time);
            }
        }
        else
        {
            GameManager.instance.AddAreaDamage(_parents, transform.localPosition, _range, _damageVal);
            GameManager.instance.AddAreaColdSlow(transform.localPosition, _range, _speedpercentage, _time);
        }            
        Destroy(this.gameObject);
    }
}
