/*
 * Runs one battle unit's combat behaviour. It holds the unit's combat stats and a list of states.
 * The entry at index 0 is the main state that CurrentState reports, and later entries are stacked
 * buffs, debuffs and damage reactions. Awake looks up components, creates reusable effect objects
 * (Start does this instead for tutorial units) and registers sounds, and Start fills the health
 * bars and enters Spawn. Commands, hits, heals and status effects all become StateTransition
 * calls. Update ticks every state and only then removes the states queued in _removeStates. Melee
 * attackers reserve one of six entries in their target's Slot array, and SortSlot repacks those
 * entries by distance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Ralratia;
using Ralratia.StateMachine;

public class Unit : UObject_Movable
{
    /// <summary>
    /// Chooses how StateTransition places a new state. Change overwrites the main state at index 0.
    /// ExclusiveAdd refreshes an existing state of the same type or else appends one. MultipleAdd
    /// always appends, so duplicates stack. ClearChange queues every stacked state after index 0
    /// for removal and then overwrites the main state.
    /// </summary>
    public enum TransitionType
	{
        Change,
		ExclusiveAdd,
        MultipleAdd,
        ClearChange,
	}

    /// <summary>
    /// Each clip is registered with PlaySFXManager in Awake. SoundNums maps its index here to the
    /// id the manager returns, so PlaySound numbers refer to positions in this array.
    /// </summary>
    public AudioClip[] Sounds;

	public StateTypes StateTypes;
	// local
	public ClassType ID;
	public string Name;
	public AttackType AttType;
	public RoleType Role;
	public int Level;

	public float BasicHP;
	public float MaxHP;
	/// <summary>
	/// Lowered by the damage methods and raised by AddHeal. Any of them calls SetDead once it
	/// reaches 0 or below, and AddHeal caps it at MaxHP.
	/// </summary>
	public float HP;
    /// <summary>
    /// The hit after DR subtraction from the last AddDamage call that passed the evasion roll, with
    /// a floor of 1.
    /// </summary>
    public float RecentDamage;

	public int BasicDR; 					// 기본방어력
	/// <summary>
	/// Subtracted as a flat amount from each hit in AddDamage. It is not applied to poison, flame,
	/// bleed or reflected damage.
	/// </summary>
	public int DR;                     		// 방어력 

	public int BasicDMG;					// 기본 공격력
	public int DMG;
	public float CriticalDMG;   			// 크리티컬 공격력 배율
    public int CriticalRate;                  // 크리티컬 확률
	/// <summary>
	/// AddDamage rolls an integer from 1 to 99 and misses when the roll is below this value. For
	/// example, 20 gives a miss on rolls 1 to 19, which is 19 of 99 outcomes.
	/// </summary>
	public int EvasionRate;                   // 회피율

	public int VampireVal;
	/// <summary>
	/// Multiplier on the damage this unit takes after DR, sent back to the attacker through
	/// AddReflectDamage with a floor of 1.
	/// </summary>
	public float ReflectVal;         // 반사 퍼센트
	public float Insight;                     // 식별력	
	public float AttRange;			// 공격 범위	
	public float DamageRange;		// 타격 범위
    /// <summary>
    /// Written by the Target setter as AttRange plus the target's DamageRange, and set to 0 when
    /// the target is cleared.
    /// </summary>
    public float TotalRange { get; set; }
	public float AttTime;


    /// <summary>
    /// Key is the index into Sounds and the value is the PlaySFXManager id. It holds no entry for
    /// tutorial units or for clips whose registration returned a negative id.
    /// </summary>
    private Dictionary<int, int> SoundNums = new Dictionary<int,int>();

	// reference
    public Unit _target;
    private Unit _target_sub;
    /// <summary>
    /// Setting this always recomputes TotalRange. For example, AttRange 50 and a target DamageRange
    /// of 30 give 80.
    /// </summary>
    public Unit Target
    {
        get { return _target; }
        set
        { 
            _target = value;

            if (Target != null)
                TotalRange = AttRange + Target.DamageRange;
            else
                TotalRange = 0;
        }
    }

    /// <summary>
    /// Keeps the previous target when a move command takes this unit off it (SetMove for ranged
    /// units, SetMove_Collision for all units). AddDamage only retaliates automatically when both
    /// this and Target are null.
    /// </summary>
    public Unit Target_Sub
    {
        get { return _target_sub; }
        set { _target_sub = value; }
    }

	/// <summary>
	/// Six positions around this unit that melee attackers occupy. UpdateDestPos_Near puts 0–2 on
	/// the negative-x side of this unit and 3–5 on the positive-x side. Within each side the first
	/// index is centre, the next is above and the last is below.
	/// </summary>
	public Unit[] Slot;
	/// <summary>
	/// Index into the target's Slot array that this unit walks to; -1 means none. When no free slot
	/// exists, GetEmptySlot falls back to 0.
	/// </summary>
	public int DestSlotNum;
	/// <summary>
	/// Angles in radians for the centre, upper and lower slot offsets. UpdateDestPos_Near reads
	/// them, and the sign of the sine decides above or below.
	/// </summary>
	public float[] SlotRotate;
	/// <summary>
	/// Scratch list that SortSlot clears and refills on every call.
	/// </summary>
	private List<Unit> SlotSort;

    // costume 
    public Costume ModelCostume { get; private set; }
    /// <summary>
    /// Dummy indices are resolved once in Awake from the costume by name. The two position
    /// properties below read the costume's current dummy positions through them.
    /// </summary>
    private int _dummyEffect;
    private int _dummyShoot;
    public Vector3 DummyPositionForDamage { get { return ModelCostume.DummyPosition(this._dummyEffect); } }
    public Vector3 DummyPositionForShoot { get { return ModelCostume.DummyPosition(this._dummyShoot); } }

    private UnitStateFactory _unitStateFactory = new UnitStateFactory();
	/// <summary>
	/// Index 0 is the main state. Every later entry was appended by ExclusiveAdd or MultipleAdd and
	/// ticks alongside it in Update.
	/// </summary>
	public List<IState<USType>> _states = new List<IState<USType>>();
	/// <summary>
	/// States that have already had Exit called and wait here until Update removes them from
	/// _states after all states have ticked. A state queued here still appears in SearchState
	/// results until then.
	/// </summary>
	private List<IState<USType>> _removeStates = new List<IState<USType>>();
	/// <summary>
	/// Returns None while the list is empty, for example after RemoveAllBuff has been cleaned up by
	/// Update.
	/// </summary>
	public USType CurrentState
    {
        get
        {   
            if (_states.Count == 0)
              return USType.None;

            return _states[0].StateType;
        }
    }

	// animation management
	public UOBJ_ANI PlayAniName { get; set; }
	public Animation Animation_Model { get; private set; }
    private Renderer[] Renderers { get; set; }
	/// <summary>
	/// Used as the normalizedSpeed for skill clips in SetAnimation and for every model clip in
	/// SetAniTimeScale.
	/// </summary>
	public float AniTimeScale;

	// health ui
	public DrawHealthUI HealthUI;
	public DrawHealthIcon HealthIcon;

    // buff
    public bool Unbeatable;

    // damage font 
    public AudioClip DamageFont;
    public AudioClip CriticalFont;
    public AudioClip SkillFont;
    private int LastDmamgeFont;

	// visual effect
    private float Top_Collider;
    // member
    public bool Draging { get; set; }
    public int SkillNum { get; set; }
    public int SubSkillNum { get; set; }

    /// <summary>
    /// Created and started in Start, so it is null until then.
    /// </summary>
    public Timer AttackTimer;

    public GameObject[] BulletPrefab;
    public GameObject DamageNormalPrefab;
    public GameObject DamageSoulShotPrefab;
    public GameObject DamageCriticalPrefab;
    public GameObject DamagePoisonDotPrefab;
    public GameObject DamageBleedDotPrefab;
    public GameObject DamageFlameDotPrefab;
    public GameObject AttackPrefab;
    public GameObject SoulShotEffectPrefab_1;
    public GameObject SoulShotEffectPrefab_2;
    public GameObject SoulShotEffectPrefab_3;
    public GameObject SoulShotEffectPrefab_4;
    public GameObject CastingPrefab;
    public GameObject HealingPrefab;
    public GameObject ShieldPrefab;
    public GameObject DMGPrefab;
    public GameObject DRPrefab;
    public GameObject PoisonPrefab;
    public GameObject FlamePrefab;
    public GameObject BleedPrefab;
    public GameObject SturnPrefab;
    public GameObject DMGDebuffPrefab;
    public GameObject DRDebuffPrefab;
    public GameObject SkillCirclePrefab;
    public GameObject SkillCastingPrefab;
    public GameObject SkillEffectPrefab_1;
    public GameObject SkillEffectPrefab_2;
    public GameObject SkillEffectPrefab_3;
    public GameObject SkillEffectPrefab_4;
    public GameObject SkillEffectPrefab_5;
    public GameObject SubSkillEffectPrefab_1;
    public GameObject SubSkillEffectPrefab_2;
    public GameObject SubSkillEffectPrefab_3;
    public GameObject SubSkillEffectPrefab_4;
    public GameObject SubSkillEffectPrefab_5;
    public GameObject SubSkillEffectPrefab_6;
    public GameObject SubSkillEffectPrefab_7;
    public GameObject SubSkillEffectPrefab_8;
    public GameObject SubSkillEffectPrefab_9;
    public GameObject SubSkillEffectPrefab_10;
    public GameObject SubSkillEffectPrefab_11;
    public GameObject SubSkillEffectPrefab_12;
    public GameObject MoveCommendPrefab;
    public GameObject AttackCommendPrefab;
    public GameObject SpawnEffectPrefab;


    public GameObject AttackEffect { get; private set; }
    public GameObject CastingEffect { get; private set; }
    public GameObject HealingEffect { get; private set; }
    public GameObject ShieldEffect { get; private set; }
    public GameObject DMGEffect { get; private set; }
    public GameObject DREffect { get; private set; }
    public GameObject PoisonEffect { get; private set; }
    public GameObject FlameEffect { get; private set; }
    public GameObject BleedEffect { get; private set; }
    public GameObject SturnEffect { get; private set; }
    public GameObject DMGDebuffEffect { get; private set; }
    public GameObject DRDebuffEffect { get; private set; }
    public GameObject SkillCircleEffect { get; private set; }
    public GameObject SkillCastingEffect { get; private set; }
	public GameObject DamageNormalEffect { get; private set; }
    public GameObject DamageSoulEffect { get; private set; }
    public GameObject DamageCriticalEffect { get; private set; }
    public GameObject DamagePoisonDotEffect { get; private set; }
    public GameObject DamageBleedDotEffect { get; private set; }
    public GameObject DamageFlameDotEffect { get; private set; }
    /// <summary>
    /// The three arrays have fixed sizes of 4, 12 and 12, indexed as prefab number minus one.
    /// Entries whose prefab is unset stay null. Only the first five SkillEffects entries have
    /// prefabs to fill them.
    /// </summary>
    public GameObject[] SoulShotEffects { get; private set; }
    public GameObject[] SkillEffects { get; private set; }
    public GameObject[] SubSkillEffects { get; private set; }
    public GameObject SpawnEffect { get; private set; }
    public GameObject MoveCommendEffect { get; private set; }
    public GameObject AttackCommendEffect { get; private set; }
    /// <summary>
    /// Play_Sound_Attack_Start checks this to choose the critical start sound over the two normal
    /// ones.
    /// </summary>
    public DamageType Damagetype = Ralratia.DamageType.Normal;

    /// <summary>
    /// These colours are written to each renderer's _TintColor by BrightEffect and the Event_Color
    /// methods, and those methods always replace the alpha with HideColor.
    /// </summary>
    public Color BrightColor = new Color(0.7f, 0.7f, 0.7f, 0.5f);
    public Color DamageColor = new Color(1f, 0.5f, 0.5f, 0.5f);
    public Color NormalColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    public float HideColor = 0.5f;


    public bool Hideable { get; set; }

    /// <summary>
    /// Order matters here. ModelCostume must be found before the model animation and dummy indices
    /// are read from it. _unitStateFactory.UnitSelf must be set before Start makes the first
    /// StateTransition.
    /// </summary>
    public override void Awake()
	{
		base.Awake();

		// Component

        ModelCostume = GetComponentInChildren<Costume>();
        Animation_Model = ModelCostume.animation;
        // Height of the collider's top above the transform pivot. For example, a bounds centre 1
        // above the pivot with a height of 2 gives 1 + 2/2 = 2. UpdateHealthUI places the bar
        // there.
        Top_Collider = base.collider.bounds.center.y - base.transform.position.y + base.collider.bounds.size.y / 2f;
        Renderers = GetComponentsInChildren<Renderer>( );
        _dummyEffect = this.ModelCostume.GetDummyIndexFromName("Dummy_effect");
        _dummyShoot = this.ModelCostume.GetDummyIndexFromName("Dummy_shoot");

        // prevent play bug in blending mode 
        if (animation["ani_damage_blending"] != null)
            animation["ani_damage_blending"].layer = 1;

        if (Animation_Model["ani_damage_blending"] != null)
                Animation_Model["ani_damage_blending"].layer = 1;


		// member initialize
		Draging = false;
		DestSlotNum = -1;
		SkillNum = -1;
		SubSkillNum = -1;
		AniTimeScale = 1f;

		// Size 6 matches the hard-coded loops to 6 in the slot methods.
		Slot = new Unit[ 6 ];
		SlotRotate = new float[ 3 ] { 0f, 0.3f, -0.3f };
		SlotSort = new List<Unit>( );

        // Tutorial units create their effect objects in Start instead.
        if (ObjectType != Ralratia.UOBJ_Type.Tutorial)
            InstantiatePrefab();

		// Set state dictionary
		_unitStateFactory.UnitSelf = this;
        // Registration is skipped for tutorial units, so their SoundNums stays empty and PlaySound
        // does nothing for them.
        for (int i = 0; i < this.Sounds.Length; i++)
        {
            if (ObjectType != Ralratia.UOBJ_Type.Tutorial)
            {
                int index = PlaySFXManager.instance.AddSFX(this.Sounds[i]);
                if (index >= 0)
                    SoundNums.Add(i, index);
            }
        }
        if (ObjectType != Ralratia.UOBJ_Type.Tutorial)
            PlaySFXManager.instance.RefreshMute();
    }

	/// <summary>
	/// The health bars start hidden and full at MaxHP. Spawn is entered last, after the attack
	/// timer exists, so states entered from here on can use AttackTimer.
	/// </summary>
	public override void Start()
    {
		base.Start();

        this.HealthUI.Enable = false;
        this.HealthUI.MaxHealthPower = this.MaxHP;
        this.HealthUI.HealthPower = this.MaxHP;
        if (this.HealthIcon != null)
        {
            this.HealthIcon.MaxHealthPower = this.MaxHP;
            this.HealthIcon.HealthPower = this.MaxHP;
        }
        if( ObjectType == Ralratia.UOBJ_Type.Tutorial )
            InstantiatePrefab();

        AttackTimer = new Timer();
        AttackTimer.Start();

        StateTypes.spawnType = Ralratia.StateMachine.UnitSpawnType.Normal;
		StateTransition( USType.Spawn, TransitionType.Change );
    }

    /// <summary>
    /// Effect objects created by SetEffectTransform are parented under GameManager's RootEffect
    /// rather than this unit, so they are destroyed explicitly here. The three array loops expect
    /// InstantiatePrefab to have run.
    /// </summary>
    public virtual void OnDestroy()
    {
        if (AttackEffect != null)
            Destroy(AttackEffect);
       if (CastingEffect != null)
           Destroy(CastingEffect);

        if (HealingEffect != null)
            Destroy(HealingEffect);
        if (ShieldEffect != null)
            Destroy(ShieldEffect);
        if (DMGEffect != null)
            Destroy(DMGEffect);
        if (DREffect != null)
            Destroy(DREffect);
        if (PoisonEffect != null)
            Destroy(PoisonEffect);
        if (FlameEffect != null)
            Destroy(FlameEffect);
        if (BleedEffect != null)
            Destroy(BleedEffect);
        if (SturnEffect != null)
            Destroy(SturnEffect);
        if (DMGDebuffEffect != null)
            Destroy(DMGDebuffEffect);
        if (DRDebuffEffect != null)
            Destroy(DRDebuffEffect);
        if (SkillCircleEffect != null)
            Destroy(SkillCircleEffect);
        if (SkillCastingEffect != null)
            Destroy(SkillCastingEffect);
        if (SpawnEffect != null)
            Destroy(SpawnEffect);

        if (DamageNormalEffect != null)
            Destroy(DamageNormalEffect);
        if (DamageSoulEffect != null)
            Destroy(DamageSoulEffect);
        if (DamageCriticalEffect != null)
            Destroy(DamageCriticalEffect);
        if (DamagePoisonDotEffect != null)
            Destroy(DamagePoisonDotEffect);
        if (DamageBleedDotEffect != null)
            Destroy(DamageBleedDotEffect);
        if (DamageFlameDotEffect != null)
            Destroy(DamageFlameDotEffect);

        foreach (GameObject key in SoulShotEffects)
        {
            if (key != null)
                Destroy(key);
        }
        foreach (GameObject key in SkillEffects)
        {
            if (key != null)
                Destroy(key);
        }
        foreach (GameObject key in SubSkillEffects)
        {
            if (key != null)
                Destroy(key);
        }
        
    }

	// Instantiate
	#region instantiate
    private void InstantiatePrefab()
    {
        // Each assigned prefab is instantiated once and left inactive. Later code reuses the same
        // object each time, activating it with SetActiveRecursively(true) and calling its
        // Effect.Play or DrawDamage.
        if (AttackPrefab != null)
        {
            AttackEffect = Instantiate(AttackPrefab) as GameObject;
            SetEffectTransform(AttackEffect);
        }
        if (CastingPrefab != null)
        {
            CastingEffect = Instantiate(CastingPrefab) as GameObject;
            SetEffectTransform(CastingEffect);
        }

        if (HealingPrefab != null)
        {
            HealingEffect = Instantiate(HealingPrefab) as GameObject;
            SetEffectTransform(HealingEffect);
        }
        if (ShieldPrefab != null)
        {
            ShieldEffect = Instantiate(ShieldPrefab) as GameObject;
            SetEffectTransform(ShieldEffect);
        }
        if (DMGPrefab != null)
        {
            DMGEffect = Instantiate(DMGPrefab) as GameObject;
            SetEffectTransform(DMGEffect);
        }
        if (DRPrefab != null)
        {
            DREffect = Instantiate(DRPrefab) as GameObject;
            SetEffectTransform(DREffect);
        }
        if (PoisonPrefab != null)
        {
            PoisonEffect = Instantiate(PoisonPrefab) as GameObject;
            SetEffectTransform(PoisonEffect);
        }
        if (FlamePrefab != null)
        {
            FlameEffect = Instantiate(FlamePrefab) as GameObject;
            SetEffectTransform(FlameEffect);
        }
        if (BleedPrefab != null)
        {
            BleedEffect = Instantiate(BleedPrefab) as GameObject;
            SetEffectTransform(BleedEffect);
        }

        if (SkillCirclePrefab != null)
        {
            SkillCircleEffect = Instantiate(SkillCirclePrefab) as GameObject;
            SetEffectTransform(SkillCircleEffect);
        }
        if (SkillCastingPrefab != null)
        {
            SkillCastingEffect = Instantiate(SkillCastingPrefab) as GameObject;
            SetEffectTransform(SkillCastingEffect);
        }

        if (DamageNormalPrefab != null)
        {
            DamageNormalEffect = Instantiate(DamageNormalPrefab) as GameObject;
            SetEffectTransform(DamageNormalEffect);
        }
        if (DamageSoulShotPrefab != null)
        {
            DamageSoulEffect = Instantiate(DamageSoulShotPrefab) as GameObject;
            SetEffectTransform(DamageSoulEffect);
        }
        if (DamageCriticalPrefab != null)
        {
            DamageCriticalEffect = Instantiate(DamageCriticalPrefab) as GameObject;
            SetEffectTransform(DamageCriticalEffect);
        }
        if (DamagePoisonDotPrefab != null)
        {
            DamagePoisonDotEffect = Instantiate(DamagePoisonDotPrefab) as GameObject;
            SetEffectTransform(DamagePoisonDotEffect);
        }
        if (DamageBleedDotPrefab != null)
        {
            DamageBleedDotEffect = Instantiate(DamageBleedDotPrefab) as GameObject;
            SetEffectTransform(DamageBleedDotEffect);
        }
        if (DamageFlameDotPrefab != null)
        {
            DamageFlameDotEffect = Instantiate(DamageFlameDotPrefab) as GameObject;
            SetEffectTransform(DamageFlameDotEffect);
        }

        // Index equals prefab number minus one. ActiveSoulShotEffect indexes this array directly
        // with its num argument.
        SoulShotEffects = new GameObject[4];
        if (SoulShotEffectPrefab_1 != null)
        {
            GameObject buffer = Instantiate(SoulShotEffectPrefab_1) as GameObject;
            SetEffectTransform(buffer);
            SoulShotEffects[0] = buffer;
        }
        if (SoulShotEffectPrefab_2 != null)
        {
            GameObject buffer = Instantiate(SoulShotEffectPrefab_2) as GameObject;
            SetEffectTransform(buffer);
            SoulShotEffects[1] = buffer;
        }
        if (SoulShotEffectPrefab_3 != null)
        {
            GameObject buffer = Instantiate(SoulShotEffectPrefab_3) as GameObject;
            SetEffectTransform(buffer);
            SoulShotEffects[2] = buffer;
        }
        if (SoulShotEffectPrefab_4 != null)
        {
            GameObject buffer = Instantiate(SoulShotEffectPrefab_4) as GameObject;
            SetEffectTransform(buffer);
            SoulShotEffects[3] = buffer;
        }

        SkillEffects = new GameObject[12];
        if (SkillEffectPrefab_1 != null)
        {
            GameObject buffer = Instantiate(SkillEffectPrefab_1) as GameObject;
            SetEffectTransform(buffer);
            SkillEffects[0] = buffer;
        }
        if (SkillEffectPrefab_2 != null)
        {
            GameObject buffer = Instantiate(SkillEffectPrefab_2) as GameObject;
            SetEffectTransform(buffer);
            SkillEffects[1] = buffer;
        }
        if (SkillEffectPrefab_3 != null)
        {
            GameObject buffer = Instantiate(SkillEffectPrefab_3) as GameObject;
            SetEffectTransform(buffer);
            SkillEffects[2] = buffer;
        }
        if (SkillEffectPrefab_4 != null)
        {
            GameObject buffer = Instantiate(SkillEffectPrefab_4) as GameObject;
            SetEffectTransform(buffer);
            SkillEffects[3] = buffer;
        }
        if (SkillEffectPrefab_5 != null)
        {
            GameObject buffer = Instantiate(SkillEffectPrefab_5) as GameObject;
            SetEffectTransform(buffer);
            SkillEffects[4] = buffer;
        }
        
        // ActiveSubEffect index n uses SubSkillEffectPrefab_(n+1); for example, index 0 uses
        // SubSkillEffectPrefab_1.
        SubSkillEffects = new GameObject[12];
        if (SubSkillEffectPrefab_1 != null)
        {
            GameObject buffer = Instantiate(SubSkillEffectPrefab_1) as GameObject;
            SetEffectTransform(buffer);
            SubSkillEffects[0] = buffer;
        }
        if (SubSkillEffectPrefab_2 != null)
        {
            GameObject buffer = Instantiate(SubSkillEffectPrefab_2) as GameObject;
            SetEffectTransform(buffer);
            SubSkillEffects[1] = buffer;
        }
        if (SubSkillEffectPrefab_3 != null)
        {
            GameObject buffer = Instantiate(SubSkillEffectPrefab_3) as GameObject;
            SetEffectTransform(buffer);
            SubSkillEffects[2] = buffer;
        }
        if (SubSkillEffectPrefab_4 != null)
        {
            GameObject buffer = Instantiate(SubSkillEffectPrefab_4) as GameObject;
            SetEffectTransform(buffer);
            SubSkillEffects[3] = buffer;
        }
        if (SubSkillEffectPrefab_5 != null)
        {
            GameObject buffer = Instantiate(SubSkillEffectPrefab_5) as GameObject;
            SetEffectTransform(buffer);
            SubSkillEffects[4] = buffer;
        }
        if (SubSkillEffectPrefab_6 != null)
        {
            GameObject buffer = Instantiate(SubSkillEffectPrefab_6) as GameObject;
            SetEffectTransform(buffer);
            SubSkillEffects[5] = buffer;
        }
        if (SubSkillEffectPrefab_7 != null)
        {
            GameObject buffer = Instantiate(SubSkillEffectPrefab_7) as GameObject;
            SetEffectTransform(buffer);
            SubSkillEffects[6] = buffer;
        }
        if (SubSkillEffectPrefab_8 != null)
        {
            GameObject buffer = Instantiate(SubSkillEffectPrefab_8) as GameObject;
            SetEffectTransform(buffer);
            SubSkillEffects[7] = buffer;
        }
        if (SubSkillEffectPrefab_9 != null)
        {
            GameObject buffer = Instantiate(SubSkillEffectPrefab_9) as GameObject;
            SetEffectTransform(buffer);
            SubSkillEffects[8] = buffer;
        }
        if (SubSkillEffectPrefab_10 != null)
        {
            GameObject buffer = Instantiate(SubSkillEffectPrefab_10) as GameObject;
            SetEffectTransform(buffer);
            SubSkillEffects[9] = buffer;
        }
        if (SubSkillEffectPrefab_11 != null)
        {
            GameObject buffer = Instantiate(SubSkillEffectPrefab_11) as GameObject;
            SetEffectTransform(buffer);
            SubSkillEffects[10] = buffer;
        }
        if (SubSkillEffectPrefab_12 != null)
        {
            GameObject buffer = Instantiate(SubSkillEffectPrefab_12) as GameObject;
            SetEffectTransform(buffer);
            SubSkillEffects[11] = buffer;
        }

        if (SpawnEffectPrefab != null)
        {
            SpawnEffect = Instantiate(SpawnEffectPrefab) as GameObject;
            SetEffectTransform(SpawnEffect);
        }

        // buff

        if (SturnPrefab != null)
        {
            // Stun and the two debuff markers use SetBuffEffectTransform, so they are parented to
            // this unit and move with it, unlike the effects above.
            SturnEffect = Instantiate(SturnPrefab) as GameObject;
            SetBuffEffectTransform(SturnEffect);
        }
        if (DMGDebuffPrefab != null)
        {
            DMGDebuffEffect = Instantiate(DMGDebuffPrefab) as GameObject;
            SetBuffEffectTransform(DMGDebuffEffect);
        }
        if (DRDebuffPrefab != null)
        {
            DRDebuffEffect = Instantiate(DRDebuffPrefab) as GameObject;
            SetBuffEffectTransform(DRDebuffEffect);
        }
    }

    /// <summary>
    /// Sets the local y to the collider's top above the pivot plus 40, and the local z to -0.6. For
    /// example, a centre 1 above the pivot and a height of 2 give 1 + 1 + 40 = 42.
    /// </summary>
    private void SetBuffEffectTransform(GameObject effect)
    {
        effect.transform.parent = Trans;
        effect.SetActiveRecursively(false);
        effect.transform.localScale = new Vector3(1f, 1f, 1f);
        effect.transform.localPosition = new Vector3(0f, base.collider.bounds.center.y - base.transform.position.y + base.collider.bounds.size.y * 0.5f + 40f, -0.6f);
    }

    /// <summary>
    /// Reparents under RootEffect before resetting the scale, so the scale of 1 is relative to the
    /// new parent. The object is then deactivated until an effect call activates it.
    /// </summary>
    private void SetEffectTransform(GameObject effect)
	{
		effect.transform.parent = GameManager.instance.RootEffect;
		effect.transform.localScale = new Vector3( 1f, 1f, 1f );
		effect.SetActiveRecursively( false );
	}
	#endregion

	/// <summary>
	/// Runs the effect cleanup in OnDestroy directly; it does not destroy this unit's own
	/// GameObject.
	/// </summary>
	public void Destroy()
    {
        OnDestroy();
    }
    

    /// <summary>
    /// While the game is paused, only the AddPoisonFromAttack, ArmourOfFaith and Hide buffs keep
    /// ticking. All other states, the removal queue and the health bar position freeze until play
    /// resumes.
    /// </summary>
    public virtual void Update( )
    {
		if( GameManager.instance.GamePause == true )
		{
			List<IState<USType>> states = SearchState( USType.Buff_AddPoisonFromAttack );
			
			if( states.Count > 0 )
			{
				foreach( IState<USType> state in states )
				{
					UnitBuff_AddPoisonFromAttack buffer = (UnitBuff_AddPoisonFromAttack)state;
					buffer.Update( );
				}
			}

			states = SearchState( USType.Buff_ArmourOfFaith );
			if( states.Count > 0 )
			{
				foreach( IState<USType> state in states )
				{
					UnitBuff_ArmourOfFaith buffer = (UnitBuff_ArmourOfFaith)state;
					buffer.Update( ); 
				}
			}

    		states = SearchState( USType.Buff_Hide );
    		if( states.Count > 0 )
			{
				foreach( IState<USType> state in states )
				{
					UnitBuff_Hide buffer = (UnitBuff_Hide)state;
					buffer.Update( );
				}
			}
			
			return;
		}

		if( GameManager.instance.IsAllDie == true && Name.Contains( "Dragon" ) == false ) //Dragon은 승리 후  생성하기 때문에 예외.					
			return;

        // Count is re-read on each pass, so a state appended during this loop (for example, by a
        // StateTransition from inside a state's Update) also ticks this frame.
        for( int i = 0; i < _states.Count; i++ )
			_states[ i ].Update( );

		// Removal happens only after every state has ticked, so no entry shifts while the loop
		// above runs. Remove drops the first matching reference and does nothing if that state has
		// already been overwritten at index 0.
		for( int i = _removeStates.Count - 1; i >= 0; i-- )
		{
			_states.Remove( _removeStates[ i ] );
			_removeStates.RemoveAt( i );
		}

		// ui
		UpdateHealthUI( );

	}
    
    /// <summary>
    /// Builds a new list, so callers can iterate it while states are added or stopped. States
    /// queued for removal this frame still match until Update's cleanup runs.
    /// </summary>
    public List<IState<USType>> SearchState( USType ustype )
    {
        List<IState<USType>> states = new List<IState<USType>>();

		foreach( IState<USType> state in _states )
		{
            if (state.StateType == ustype)
            {
                states.Add(state);
            }
        }

        return states;
    }

	/// <summary>
	/// Change and ClearChange get their state from the factory's Transition, and the two add modes
	/// use TransitionAdd. In every mode the new state's Enter runs only after it is in the list, so
	/// Enter already sees it through CurrentState or SearchState.
	/// </summary>
	public void StateTransition( USType stateType, TransitionType transType = TransitionType.Change, params object[] parameters )
	{
        switch( transType )
        {
        case TransitionType.Change:
            {
                IState<USType> state = _unitStateFactory.Transition(stateType, parameters);
                if (_states.Count == 0)
                {
                    _states.Add(state);
                }
                else
                {
					// The previous main state is overwritten here; this method does not call its
					// Exit.
					_states[ 0 ] = state;
                }

                state.Enter();
            }
            break;
        case TransitionType.ExclusiveAdd:
            {
                // 같은 상태라면 기존 상태 변경
                foreach (IState<USType> state in _states)
                {
                    // The scan includes index 0, so a main state of the same type is refreshed
                    // with the new parameters instead of gaining a second copy.
                    if (state.StateType == stateType)
                    {
                        state.Refresh(parameters);
                        return;

                    }
                }

                IState<USType> newState = _unitStateFactory.TransitionAdd(stateType, parameters);
                _states.Add(newState);
                newState.Enter();
            }
            break;
        case TransitionType.MultipleAdd:
            {
                // No duplicate check is made. For example, each surviving hit in AddDamage appends
                // another Damage state.
                IState<USType> state = _unitStateFactory.TransitionAdd(stateType, parameters);
                _states.Add(state);
                state.Enter();
            }
            break;
        case TransitionType.ClearChange:
            {
                // Walks from the end down to index 1, calling Exit on each state and queuing it.
                // The states stay in _states until Update's cleanup, and index 0 is not exited
                // here.
                for (int i = _states.Count - 1; i >= 1; i--)
                {
                    _states[i].Exit();
                    _removeStates.Add(_states[i]);
                }

                IState<USType> state = _unitStateFactory.Transition(stateType, parameters);
                
                if( _states.Count == 0 )
                {
                    _states.Add( state );
                }
                else
                {
					_states[ 0 ] = state;
                }

                state.Enter();
            }
            break;
        }
		
	}

	/// <summary>
	/// The Contains check makes repeated calls in the same frame run Exit only once. The actual
	/// removal from _states waits for Update.
	/// </summary>
	public void StopState( IState<USType> state )
	{
        if( _removeStates.Contains( state ) == false )
        {
            state.Exit();
            _removeStates.Add(state);
        }
	}
	
	public bool RayTest( Ray ray )
	{
		RaycastHit tempHit;
		
		// Only this unit's own collider is tested, up to 1000 units along the ray.
		if( collider.Raycast( ray, out tempHit, 1000f ) == true )
		{
			return true;
		}
		
		return false;
	}
	
    #region Animation
	/// <summary>
	/// The damage-blend clip does not change PlayAniName, so the base clip stays recorded. The
	/// blend is applied fully at once on the unit's own animation and over 0.1 seconds on the
	/// model.
	/// </summary>
	public void SetAnimation( UOBJ_ANI aniName )
	{
		string ani = PlayAniName.ToString( );
		string newani = aniName.ToString( );

        if (aniName == UOBJ_ANI.ani_damage_blending)
        {
            // stop before playing to cannot play 
            if (animation.IsPlaying(newani))
            {
                animation.Stop(newani);
                Animation_Model.Stop(newani);
            }

            animation.Blend(newani, 1f, 0f);
            Animation_Model.Blend(newani, 1f, 0.1f);
        }
        else
        {
		    // Stops the previously recorded clip on the unit's own animation before the new name
		    // is stored.
		    if( animation.IsPlaying( ani ) == true )
		    {
			    animation.Stop( ani );
		    }
        
		    PlayAniName = aniName;
            
            float normalizedSpeed = 1f;           

		    // Ani speed
		    if( newani.Contains( "skill" ) == true )
		    {
			    // Any clip whose name contains "skill" runs at AniTimeScale on both animations.
			    // The model uses StopSameLayer, so layer-1 clips such as the damage blend keep
			    // running.
			    normalizedSpeed = AniTimeScale;
			    animation.Play( newani );
			    animation[ newani ].normalizedSpeed = normalizedSpeed;
			    Animation_Model.Play( newani, PlayMode.StopSameLayer );
			    Animation_Model[ newani ].normalizedSpeed = normalizedSpeed;
		    }
		    else
		    {
			    // PlayAniName already holds the new clip here. Move plays at Speed / MoveSpd; for
			    // example, Speed 3 against MoveSpd 2 gives 1.5. All other clips play at 1.
			    if( PlayAniName == UOBJ_ANI.ani_move && Speed != MoveSpd )
				    normalizedSpeed = Speed / MoveSpd;

			    animation.Play( newani );
			    animation[ newani ].normalizedSpeed = normalizedSpeed;
			    
			    // crossfade
			    AnimationState buffer = Animation_Model.CrossFadeQueued( newani, 0.084f, QueueMode.PlayNow );
			    buffer.normalizedSpeed = normalizedSpeed;
		    }
        }
	}

	/// <summary>
	/// Applies the new speed at once only while the move clip is current. Otherwise the ratio takes
	/// effect the next time SetAnimation plays ani_move.
	/// </summary>
	public void InitMoveAniSpeed( float val )
	{
		Speed = val;

		if( PlayAniName == UOBJ_ANI.ani_move )
		{
			float normalizedSpeed = Speed / MoveSpd;
			string ani = UOBJ_ANI.ani_move.ToString( );
			
			animation.Play( ani, PlayMode.StopSameLayer );
			animation[ ani ].normalizedSpeed = normalizedSpeed;
			Animation_Model.CrossFade( ani );
			Animation_Model[ ani ].normalizedSpeed = normalizedSpeed;
		}
	}

	public void SetAniTimeScale( float val )
	{
		AniTimeScale = val;

		// Only the model's clips are changed; the unit's own animation keeps its current speeds.
		foreach( AnimationState state in Animation_Model )
			state.normalizedSpeed = AniTimeScale;
	}

	/// <summary>
	/// Without bFinish, the global Time.timeScale becomes 1 / val; for example, val 0.5 gives 2.
	/// With bFinish, it becomes val itself. This affects every time-scaled system, not just this
	/// unit.
	/// </summary>
	public void SetSkillTimeScale( float val, bool bFinish = false )
	{
		AniTimeScale = val;

		if( bFinish == false )
			Time.timeScale = 1f / AniTimeScale;
		else
			Time.timeScale = val;


		string ani = PlayAniName.ToString( );

		if( ani.Contains( "skill" ) == true )
		{
			animation.Play( ani );
			// Sets speed, not normalizedSpeed, on the current skill clip of the unit's own
			// animation only.
			animation[ ani ].speed = AniTimeScale;
		}
	}
	#endregion

	/// <summary>
	/// The selection flag lives on HealthUI, and IsSelected reads it back. The select animation
	/// plays only when the unit is idle.
	/// </summary>
	public void Select( bool selected )
	{
        HealthUI.Selected = selected;

		if( selected == true && CurrentState == USType.Idle )
			SetAnimation( UOBJ_ANI.ani_select );
	}

	public bool IsSelected( )
	{
		return HealthUI.Selected;
	}

	#region User Command

    public void SetTarget(Unit target)
    {
        Target = target;

        // Clearing the target sets the move destination to the current position, so any movement
        // toward the old target stops where the unit is.
        if (Target == null)
        {
            DestMovePos = Trans.localPosition;
        }
        else
        {
            if (this.Role != RoleType.Healer &&  this.ObjectType == target.ObjectType)
                TotalRange = AttRange + Target.DamageRange;
        }
    }

    /// <summary>
    /// The slot in the target's array is freed before the reference is dropped. Target_Sub is
    /// cleared even when there is no target.
    /// </summary>
    public void ReleaseTarget()
    {
        if (Target != null)
        {
            if (DestSlotNum >= 0)
                Target.ReleaseSlot(DestSlotNum);
       
            Target = null;
            DestSlotNum = -1;
        }

        Target_Sub = null;
    }

    /// <summary>
    /// Requires a non-null Target. Only its x and y are used, so z differences between the units
    /// are ignored.
    /// </summary>
    public virtual void UpdateDestPos()
    {
        Vector3 targetPos = new Vector3(Target.Trans.localPosition.x, Target.Trans.localPosition.y, 0f);

        if (AttType == AttackType.Sword)
            UpdateDestPos_Near(targetPos);
        else
            UpdateDestPos_Far(targetPos);
    }

    /// <summary>
    /// Example: AttRange 50 plus target DamageRange 30 gives a range of 80. Slot 1 uses an angle of
    /// 0.3, giving (−80·cos 0.3, 80·sin 0.3) ≈ (−76.4, 23.6) from the target. Slot 4 gives (76.4,
    /// 23.6), and slot 0 gives (−80, 0).
    /// </summary>
    private void UpdateDestPos_Near(Vector3 targetPos)
    {
        if (DestSlotNum < 0)
            return;

        float range = AttRange + Target.DamageRange;

        Vector3 slotVec;
        if (DestSlotNum < 3)
        {
            slotVec = new Vector3(range * Mathf.Cos(SlotRotate[DestSlotNum]), range * Mathf.Sin(SlotRotate[DestSlotNum]), 0f);
            slotVec.x *= -1f;
        }
        else
        {
            int num = DestSlotNum - 3;
            slotVec = new Vector3(range * Mathf.Cos(SlotRotate[num]), range * Mathf.Sin(SlotRotate[num]), 0f);
        }

        DestMovePos = targetPos + slotVec;

        // Passes the target's x to SetScaleX, the same call SetMoveVal uses for direction. The far
        // variant does only this.
        SetScaleX(targetPos.x);
    }

    private void UpdateDestPos_Far(Vector3 targetpos)
    {
        SetScaleX(targetpos.x);
    }
    #endregion
  
	#region Object Attack
    /// <summary>
    /// Melee units must keep walking while the base class's DestDistance is above zero. Ranged
    /// units never need to move to attack.
    /// </summary>
    public virtual bool IsMustMove()
    {
        if (AttType == AttackType.Sword)
        {
            return DestDistance > 0f;
        }
        else
        {   
            return false;
        }
    }

    /// <summary>
    /// Melee units compare the distance between CurPos and the target's position with z dropped
    /// against AttRange plus the target's DamageRange. For example, a range of 80 and a distance of
    /// 75 return true. Ranged units always pass.
    /// </summary>
    public bool IsAttackEnableTarget()
    {
        if (AttType == AttackType.Sword)
        {
            Vector3 targetPos = new Vector3(Target.Trans.localPosition.x, Target.Trans.localPosition.y, 0f);
            float distanceXY = Vector3.Distance(CurPos, targetPos);
            return distanceXY <= AttRange + Target.DamageRange;
        }
        else
        {
            return true;
        }
    }

    public bool IsSetTargetable()
    {
        return CurrentState == USType.Idle && Name.Contains("Saint") && Target == null;

    }

    /// <summary>
    /// A null target clears Target without freeing a slot. The method returns early and changes
    /// nothing when a non-healer picks a unit of its own ObjectType, while dragging, or when the
    /// target is unchanged. Every path returns true.
    /// </summary>
    public bool SetAttackTarget(Unit target, bool bdamage = false)
    {
        if (target == null)
        {
            Target = null;
            return true;
        }

		if( Role != RoleType.Healer && this.ObjectType == target.ObjectType )
			return true;

		// 선택된 몬스터를 다시 선택했을 때 재실행하지 않도록 한다.
		if( Draging == true || Target == target )
			return true;

        if (AttType == AttackType.Sword)
        {
            return SetAttackTarget_Near(target, bdamage);
        }
        else
        {
            SetAttackTarget_Far(target);
            Target_Sub = null;
            return true;
        }
        
		
	}

    /// <summary>
    /// fixedSlotNum records whether the new target already stands in one of this unit's own slots,
    /// meaning it is attacking this unit. In that case this unit takes the matching slot on it
    /// instead of searching for a free one. The damage path handles automatic retaliation from
    /// AddDamage. The other path handles player commands and ends in Approach.
    /// </summary>
    private bool SetAttackTarget_Near(Unit unit, bool damage)
    {
        int fixedSlotNum = -1;
        for (short i = 0; i < 6; i++)
        {
			if( GetSlot( i ) == unit )
			{
                fixedSlotNum = i;
				break;
			}
        }

        if (damage)
        {
            if (fixedSlotNum < 0) // slot X -> slot X
            {
                if (Target != null)
                {
                    if (Target.Role == RoleType.Healer)
                    {
                        // A healer target may be listed in this unit's slots through
                        // InitHealerSlot, so that entry is freed too. ReleaseSlot ignores the -1
                        // that FindSlot returns when it is absent.
                        int tarnum = FindSlot(Target);
                        ReleaseSlot(tarnum);
                    }

                    Unit buffer = Target;
                    // Frees this unit's entry in the old target's slots and repacks them, so the
                    // remaining attackers close the gap.
                    buffer.ReleaseSlot(DestSlotNum);
                    buffer.SortSlot();
                }

                GetEmptySlot(unit);
            }
            else // slot 0 ~ 5 -> slot 0 ~ 5 
            {
                if (Target != null)
                {
                    Unit buffer = Target;
                    SetTarget(null);
                    buffer.ReleaseSlot(DestSlotNum);

                    // When the old target was itself targeting this unit, its slots are left
                    // unsorted. Otherwise they are repacked, and a healer old target is also
                    // dropped from this unit's slots.
                    if (buffer.Target != this)
                    {
                        buffer.SortSlot();

                        if (buffer.Role == RoleType.Healer)
                        {
                            int tarnum = FindSlot(buffer);
                            if (tarnum >= 0)
                                ReleaseSlot(tarnum);
                        }
                    }

                    DestSlotNum = -1;

                    SetTarget(unit);
                    SortSlot();
                }
                else // no target -> slot 0 ~ 5 
                {
                    SetTarget(unit);
                    SortSlot();
                }
            }

        }
        else
        {
            if (Target != null)
            {
                Unit buffer = Target;
                SetTarget(null);
                buffer.ReleaseSlot(DestSlotNum);
                buffer.SortSlot();

                DestSlotNum = -1;
            }

            if (fixedSlotNum < 0)
            {
                GetEmptySlot(unit);
            }
            else
            {
                // The target already sits in this unit's slot fixedSlotNum, so this unit takes the
                // slot that CalculateDestSlotNum maps it to in the target's array.
                DestSlotNum = CalculateDestSlotNum((UOBJ_SLOT_TYPE)fixedSlotNum);
                SetTarget(unit);
                SortSlot();
            }

            // Only a command starts walking. Retaliation from damage keeps the current main state.
            StateTransition( USType.Approach, TransitionType.Change );
        }

        Target_Sub = null;
        // Every branch above sets Target through SetTarget or GetEmptySlot, which UpdateDestPos
        // requires.
        UpdateDestPos( );

        return true;
    }

    /// <summary>
    /// Ranged targets need no slot: the unit only turns toward the target and drops back to Idle,
    /// which ends any attack in progress.
    /// </summary>
    private void SetAttackTarget_Far(Unit unit)
    {
        SetTarget(unit);
        UpdateDestPos( );

        // 공격 중지
        StateTransition(USType.Idle, TransitionType.Change);
    }
    #endregion

	#region Slot input
    private void GetEmptySlot(Unit unit)
    {
        // GetEmptySlotNum writes this unit into the target's Slot array when it finds a free
        // entry. With no free entry, DestSlotNum falls back to 0 without any entry being written.
        int num = unit.GetEmptySlotNum(this);

        if (num >= 0)
        {
            DestSlotNum = num;
        }
        else
        {
            DestSlotNum = 0;
        }

        SetTarget(unit);
        SetScaleX(Target.Trans.localPosition.x);
    }

    /// <summary>
    /// Maps each named position to a slot index, and any other value gives -1. Callers pass a slot
    /// index cast to this enum, so the result depends on the enum's numeric values. When two melee
    /// units target each other, this mapping gives the slot each takes in the other's array.
    /// </summary>
    public int CalculateDestSlotNum(UOBJ_SLOT_TYPE slotType)
    {
        int num = -1;
        switch (slotType)
        {
            case UOBJ_SLOT_TYPE.LEFT_CENTER:
                num = 3;
                break;
            case UOBJ_SLOT_TYPE.LEFT_UP:
                num = 5;
                break;
            case UOBJ_SLOT_TYPE.LEFT_DOWN:
                num = 4;
                break;
            case UOBJ_SLOT_TYPE.RIGHT_CENTER:
                num = 0;
                break;
            case UOBJ_SLOT_TYPE.RIGHT_UP:
                num = 2;
                break;
            case UOBJ_SLOT_TYPE.RIGHT_DOWN:
                num = 1;
                break;
        }

        return num;
    }

    public bool ExistEmptySlot()
    {
        for (int i = 0; i < 6; i++)
        {
            if (Slot[i] == null)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Empties all six slots and collects the live occupants other than Target. Target is added
    /// back when this unit is not a healer and the target is targeting this unit. The units are
    /// then sorted nearest first and each is given a slot again through GetEmptySlotNum. A unit
    /// that finds no free slot keeps its old DestSlotNum but has no entry here.
    /// </summary>
    public void SortSlot()
    {
        SlotSort.Clear();
        for (int i = 0; i < 6; i++)
        {
            if (Slot[i] != null)
            {
                if (Slot[i] != Target && Slot[i].IsDie() == false)
                    SlotSort.Add(Slot[i]);

                Slot[i] = null;
            }
        }
        if (Role != RoleType.Healer && Target != null && Target.Target == this)
        {
            SlotSort.Add(Target);
        }
        SlotSort.Sort(CompareDistance);

        int emptySlotNum = -1;
        foreach (Unit unit in SlotSort)
        {
            emptySlotNum = GetEmptySlotNum(unit);
            if ( emptySlotNum< 0)
            {
                continue;
            }

            unit.DestSlotNum = emptySlotNum;

            // When the target takes a slot here, this unit's own DestSlotNum and its entry in the
            // target's array are set to the slot mapped from it, keeping the pair consistent on
            // both sides.
            if (unit == Target)
            {
				DestSlotNum = CalculateDestSlotNum( ( UOBJ_SLOT_TYPE ) emptySlotNum );
                unit.SetSlot(this, DestSlotNum);
            }

			SetSlot( unit, emptySlotNum );
		}
	}

    /// <summary>
    /// Tries the side the unit stands on first, then the other side. A unit with a larger x than
    /// this one is on the right, which means slots 3–5. For example, this unit at x 0 and the other
    /// at x 10 tries 3–5 first. A found slot is written into Slot before returning, and -1 means
    /// both sides are full.
    /// </summary>
    public int GetEmptySlotNum(Unit unit)
    {
        int emptyNum = -1;
        bool bRight = false;

        if (unit.Trans.localPosition.x > Trans.localPosition.x)
        {
            bRight = true;
        }

        emptyNum = SearchSlot( unit.Trans.localPosition.y, bRight );
        if (emptyNum < 0)
        {
            bRight = !bRight;
            emptyNum = SearchSlot( unit.Trans.localPosition.y, bRight );
        }

        if (emptyNum >= 0)
        {
            Slot[emptyNum] = unit;
        }

        return emptyNum;
    }

    /// <summary>
    /// The centre is chosen when all three slots on the side are empty. It is also chosen when only
    /// the centre is empty and the other side's centre is occupied. Otherwise a unit at or above
    /// this unit's y prefers the upper slot and a lower one prefers the lower slot, falling back to
    /// the other. If both are full the result is -1.
    /// </summary>
    private int SearchSlot( float posY, bool bRight = false )
    {
        int centerNum = bRight == true ? 3 : 0;

        int emptyNum = -1;
        if (Slot[centerNum] == null && Slot[centerNum + 1] == null && Slot[centerNum + 2] == null ||
            Slot[centerNum] == null && Slot[centerNum + 1] != null && Slot[centerNum + 2] != null && ( (bRight == true && Slot[0] != null) || ( bRight == false && Slot[3] != null) ) )
        {
            emptyNum = centerNum;
        }
        else
        {
            bool isbottom = false;
            if (posY < Trans.localPosition.y)
            {
                isbottom = true;
            }

            if (isbottom == false)
            {
                if (Slot[centerNum + 1] == null)
                {
                    emptyNum = SearchSlotUp(centerNum);
                }
                else if (Slot[centerNum + 2] == null)
                {
                    emptyNum = SearchSlotDown(centerNum);
                }
            }
            else
            {
                if (Slot[centerNum + 2] == null)
                {
                    emptyNum = SearchSlotDown(centerNum);
                }
                else if (Slot[centerNum + 1] == null)
                {
                    emptyNum = SearchSlotUp(centerNum);
                }
            }
        }

        return emptyNum;
    }

    /// <summary>
    /// Returns the upper slot. If the lower slot is free, the centre occupant is moved down to it,
    /// leaving the centre empty. For example, on the right side the occupant of 3 moves to 5 and
    /// its DestSlotNum becomes 5.
    /// </summary>
    private int SearchSlotUp(int centerNum)
    {
        int result = -1;
        result = centerNum + 1;

        if (Slot[centerNum + 2] == null)
        {
            // If the occupant being moved is this unit's own target, this unit's entry in the
            // target's array is moved as well: to 4 when the shift is on the left side and to 1 on
            // the right.
            if (Target != null && DestSlotNum >= 0 && Slot[centerNum] == Target)
            {
                Target.SetSlot(null, DestSlotNum);
                if (centerNum == 0)
                    DestSlotNum = 4;
                else
                    DestSlotNum = 1;

                Target.SetSlot(this, DestSlotNum);
            }

            Slot[centerNum].DestSlotNum = (short)(centerNum + 2);
            Slot[centerNum + 2] = Slot[centerNum];
            Slot[centerNum] = null;
        }

        return result;
    }

    /// <summary>
    /// Mirror of SearchSlotUp: returns the lower slot and, if the upper one is free, moves the
    /// centre occupant up to it. When that occupant is this unit's target, this unit's entry in the
    /// target's array becomes 5 or 2.
    /// </summary>
    private int SearchSlotDown(int centerNum)
    {
        int result = -1;
        result = centerNum + 2;

        if (Slot[centerNum + 1] == null)
        {
            if (Target != null && DestSlotNum >= 0 && (Slot[centerNum] == Target))
            {
                Target.SetSlot(null, DestSlotNum);
                if (centerNum == 0)
                    DestSlotNum = 5;
                else
                    DestSlotNum = 2;

                Target.SetSlot(this, DestSlotNum);
            }

            Slot[centerNum].DestSlotNum = (short)(centerNum + 1);
            Slot[centerNum + 1] = Slot[centerNum];
            Slot[centerNum] = null;
        }

        return result;
    }

    public void InitSlot()
    {
        for (int i = 0; i < this.Slot.Length; i++)
        {
            this.Slot[i] = null;
        }
    }

    /// <summary>
    /// Places the unit in the first free slot and sets its DestSlotNum by the slot-type mapping. It
    /// then calls SortSlot on that unit, not on this one.
    /// </summary>
    private void AddSlot(Unit unit)
    {
        for (int i = 0; i < 6; i++)
        {
            if (GetSlot(i) == null)
            {
                Slot[i] = unit;
                unit.DestSlotNum = CalculateDestSlotNum((UOBJ_SLOT_TYPE)i);
                unit.SortSlot();
                break;
            }
        }
    }

    /// <summary>
    /// Negative numbers are ignored, so callers can pass an unset DestSlotNum of -1 safely.
    /// </summary>
    public void ReleaseSlot(int num)
    {
        if (num >= 0)
            Slot[num] = null;
    }

    public void SetSlot(Unit unit, int num)
    {
        Slot[num] = unit;
    }

    public Unit GetSlot(int num)
    {
        return Slot[num];
    }

    /// <summary>
    /// Returns the first slot holding the unit, or -1.
    /// </summary>
    public int FindSlot(Unit unit)
    {
        int num = -1;

        for (short i = 0; i < 6; i++)
        {
            if (GetSlot(i) == unit)
            {
                num = i;
                break;
            }
        }

        return num;
    }
    #endregion

    /// <summary>
    /// For each melee unit in this unit's slots, it checks whether this unit is within the other
    /// unit's reach, meaning this unit's DamageRange plus the other's AttRange. For example, 30 +
    /// 50 = 80 against a distance of 70 is in reach. A unit in reach gets this unit added to its
    /// own slots at the mapped slot, if not already there. A unit out of reach has this unit
    /// removed from its slots.
    /// </summary>
    private void InitHealerSlot()
    {
        int healerSlotNum;
        float DRandAttRange;
        float distanceXY;

        for (short i = 0; i < 6; i++)
        {
            if (Slot[i] != null && Slot[i].AttType == AttackType.Sword)
            {

                DRandAttRange = this.DamageRange + Slot[i].AttRange;
                distanceXY = Vector3.Distance(CurPos, Slot[i].CurPos);
                
                if (distanceXY <= DRandAttRange)
                {
                    if (Slot[i].FindSlot(this) < 0)
                    {
                        healerSlotNum = CalculateDestSlotNum((UOBJ_SLOT_TYPE)Slot[i].DestSlotNum);
                        if (healerSlotNum >= 0)
                            Slot[i].SetSlot(this, healerSlotNum);
                    }
                }
                else
                {
                    healerSlotNum = Slot[i].FindSlot(this);
                    if ( healerSlotNum >= 0 )
                    {
                        Slot[i].ReleaseSlot(healerSlotNum);
                    }
                }
            }
        }
    }
        
	#region Health UI & State
    /// <summary>
    /// Keeps the bar at the collider top measured in Awake, in local space, so it follows the unit.
    /// Subclasses can override this placement.
    /// </summary>
    public virtual void UpdateHealthUI()
    {
        if (HealthUI == null)
        {
            return;
        }

        HealthUI.Trans.localPosition = new Vector3( 0f, Top_Collider, 0f );
    }
	#endregion

	#region command

	/// <summary>
	/// Ranged units keep their target in Target_Sub. Melee units give up their slot and target
	/// entirely, and the old target repacks its slots. Either way the Move state replaces the main
	/// state.
	/// </summary>
	public void SetMove( float x, float y, bool groupMove = false )
	{
        if (Target != null)
        {
            if (AttType != AttackType.Sword)
            {
                Target_Sub = Target;
                SetTarget(null);
            }
            else
            {
                Unit buffer = Target;
                if (DestSlotNum >= 0)
                    Target.ReleaseSlot(DestSlotNum);

                ReleaseTarget();
                buffer.SortSlot();
            }
        }

		SetMoveVal( x, y );
        StateTransition( USType.Move, TransitionType.Change );
	}

    /// <summary>
    /// Unlike SetMove, the target is kept in Target_Sub for every attack type and no slot is freed.
    /// </summary>
    public void SetMove_Collision(float x, float y)
    {
        if (Target != null)
        {
            Target_Sub = Target;
            SetTarget(null);
        }

        SetMoveVal( x, y );
        StateTransition(USType.Move, TransitionType.Change);
    }

    public void SetMoveVal(float x, float y)
    {
        DestMovePos = new Vector3(x, y, 0f);

        // dir
        SetScaleX(x);
    }

	/// <summary>
	/// SkillNum stays set for the sound methods (Play_Sound_Skill_Start, Play_Sound_Skill) and
	/// PlaySound's loop rules while SkillCasting runs.
	/// </summary>
	public virtual void SetSkill( int index )
	{

		SkillNum = index;
		StateTransition( USType.SkillCasting, TransitionType.Change );
	}
    #endregion

    #region action
    public void AddHeal(Unit unit, float heal)
    {
        if (IsDie())
            return;

        float addHeal = heal;
        // Each HealIncrease buff gets the running total and adds its return value. For example, a
        // heal of 100 with a buff returning 20 becomes 120, and a second buff sees 120.
        List<IState<USType>> states = SearchState(USType.Buff_HealIncrease);
        foreach (IState<USType> state in states)
        {
            UnitBuff_HealIncrease buffer = (UnitBuff_HealIncrease)state;
            addHeal += buffer.Invoke(addHeal);
        }

        HP += addHeal;
        HealthUI.HealthPower = HP;
        if( this.HealthIcon != null )
            this.HealthIcon.HealthPower = this.HealthUI.HealthPower;

        if ( HP >= MaxHP )
        {
            HP = MaxHP;
        }

        HealingEffect.SetActiveRecursively(true);
        HealingEffect.GetComponent<Effect>().Play(this, Effect.RefPosType.TargetPos, true);

        //SetBuffer
        if (unit != null && (int)GameManager.instance._GameType < (int)GameType.Game_Type_PvP)
        {
            StageGameManager.instance.AddBufferAggro(this, unit, heal);
        }
    }

    /// <summary>
    /// Damage over time skips evasion and DR. Unbeatable only suppresses the Damage state, not the
    /// HP loss. A fatal tick calls SetDead and shows no number. The same pattern holds for flame,
    /// bleed and reflect below.
    /// </summary>
    public void AddPoisonDamage( Unit attacker, float damage )
    {
        if (IsDie())
            return;

        HP -= damage;
        HealthUI.HealthPower = HP;
        if (this.HealthIcon != null)
            this.HealthIcon.HealthPower = this.HealthUI.HealthPower;

        if (ObjectType == UOBJ_Type.Monster && attacker != null)
        {
            (this as UnitMonster).AddAttackAggroInfo(attacker, damage);
        }

        if (HP <= 0f)
        {
            SetDead();
        }
        else
        {
            AddDamageFont(DamageType.Dot_Poison, damage);
            PoisonEffect.SetActiveRecursively(true);
            PoisonEffect.GetComponent<Effect>().Play(this, Effect.RefPosType.TargetDamage, true);
            if (Unbeatable == false)
                StateTransition(USType.Damage, TransitionType.MultipleAdd);
        }
    }
   
    public void AddFlameDamage( Unit attacker, float damage )
    {
        if (IsDie())
            return;

        HP -= damage;
        HealthUI.HealthPower = HP;
        if (this.HealthIcon != null)
            this.HealthIcon.HealthPower = this.HealthUI.HealthPower;

        if (ObjectType == UOBJ_Type.Monster && attacker != null)
        {
            (this as UnitMonster).AddAttackAggroInfo(attacker, damage);
        }

        if (HP <= 0f)
        {
            SetDead();
        }
        else
        {
            AddDamageFont(DamageType.Dot_Flame, damage);
            this.FlameEffect.SetActiveRecursively(true);
            this.FlameEffect.GetComponent<Effect>().Play(this, Effect.RefPosType.TargetDamage, true);
            if (Unbeatable == false)
                StateTransition(USType.Damage, TransitionType.MultipleAdd);
        }
    }

    public void AddBleedDamage( Unit attacker, float damage )
    {
        if (IsDie())
            return;

        HP -= damage;
        HealthUI.HealthPower = HP;
        if (this.HealthIcon != null)
            this.HealthIcon.HealthPower = this.HealthUI.HealthPower;

        if (ObjectType == UOBJ_Type.Monster && attacker != null)
        {
            (this as UnitMonster).AddAttackAggroInfo(attacker, damage);
        }

        if (HP <= 0f)
        {
            SetDead();
        }
        else
        {
            AddDamageFont(DamageType.Dot_Bleed, damage);
            this.BleedEffect.SetActiveRecursively(true);
            this.BleedEffect.GetComponent<Effect>().Play(this, Effect.RefPosType.TargetDamage, true);
            if (Unbeatable == false)
                StateTransition(USType.Damage, TransitionType.MultipleAdd);
        }
    }

    /// <summary>
    /// AddDamage calls this with a null attacker, so reflected damage adds no aggro. It also does
    /// not pass through AddDamage, so it cannot be reflected back again.
    /// </summary>
    public void AddReflectDamage(Unit attacker, float damage)
    {
        if (IsDie())
            return;

        HP -= damage;
        HealthUI.HealthPower = HP;
        if (this.HealthIcon != null)
            this.HealthIcon.HealthPower = this.HealthUI.HealthPower;

        if (ObjectType == UOBJ_Type.Monster && attacker != null)
        {
            (this as UnitMonster).AddAttackAggroInfo(attacker, damage);
        }

        if (HP <= 0f)
        {
            SetDead();
        }
        else
        {   
            AddDamageFont(DamageType.Normal, damage);

            if (Unbeatable == false)
            {
                StateTransition(USType.Damage, TransitionType.MultipleAdd);
            }
        }
    }

    /// <summary>
    /// Returns true when the unit is already dead, unbeatable, or dies from this hit, and also when
    /// the tutorial keeps a character at 1 HP. Returns false for a miss, a hit absorbed by a
    /// shield, or a hit the unit survives.
    /// </summary>
    public virtual bool AddDamage(Unit attacker, float damage, DamageType type = DamageType.Normal  )
	{
        if (IsDie() == true || Unbeatable == true)
            return true;

        if (Settings.instance.Cheat && Settings.instance.CheatData.UnHeatable && ObjectType == UOBJ_Type.Character)
            damage = 0f;

        // Miss
        int miss = UnityEngine.Random.Range(1, 100);
        if (miss < EvasionRate)
        {
            AddDamageFont(DamageType.Normal, 0f);
            return false;
        }

        // damage 상태 이전에 실행해야함.
        List<IState<USType>> states = SearchState(USType.Buff_AddSkillFromDamage);
        foreach (IState<USType> state in states)
        {
            UnitBuff_AddSkillFromDamage buffer = (UnitBuff_AddSkillFromDamage)state;
            buffer.Invoke(attacker);
        }

        // HealFromDamage
        states = SearchState(USType.Buff_HealFromDamage);
        foreach (IState<USType> state in states)
        {
            UnitBuff_HealFromDamage buffer = (UnitBuff_HealFromDamage)state;
            buffer.Invoke(damage);
        }

		// Example: damage 100 against DR 30 leaves 70. Damage 20 against DR 30 becomes 1, so every
		// hit that lands costs at least 1.
		float resultDamage = damage - DR;
        if (resultDamage <= 0)
            resultDamage = 1;

        this.RecentDamage = resultDamage;

		// HP calc
		states = SearchState( USType.Buff_Shield );

		if( states.Count > 0 )
		{
			foreach( IState<USType> state in states )
			{
				UnitBuff_Shield buffer = (UnitBuff_Shield)state;
                GetComponentInChildren<AnimationEvent>().Event_Shield_Effect();  
				// The shield gets the raw damage, before DR, and the method returns at the first
				// shield found. HP, reflection and the Damage state are left untouched.
				buffer.AddDamage( damage );
                
				return false;
			}
		}
		else
		{
           HP -= resultDamage;
            HealthUI.HealthPower = HP;
            if (this.HealthIcon != null)
                this.HealthIcon.HealthPower = this.HealthUI.HealthPower;

            if (attacker != null && ReflectVal > 0f)
            {
                // Example: 70 damage with a ReflectVal of 0.1 sends back 7. 70 with 0.01 gives
                // 0.7, which is raised to 1.
                float reflect = resultDamage * ReflectVal;
                if (reflect < 1f)
                    reflect = 1f;

                attacker.AddReflectDamage(null, reflect);
            }

		}

        if (Settings.instance.Cheat && ObjectType != Ralratia.UOBJ_Type.Character && Settings.instance.CheatData.Oneshot)
            HP = 0;

        // In the tutorial, characters cannot die: their HP is reset to 1 and no Damage state or
        // number is shown.
        if( GameManager.instance._GameType == GameType.Game_Type_Tutorial && this.ObjectType == UOBJ_Type.Character && HP <= 0 )
        {
            this.HP = 1;
            return true;
        }

		// add state
		if ( HP <= 0f )
		{
            SetDead();
            return true;
		}
        else
        {
            AddDamageFont(type, resultDamage);
            StateTransition( USType.Damage, TransitionType.MultipleAdd );

           // Only an idle, non-healer character with no target and no saved Target_Sub strikes
           // back at the attacker automatically.
           if (ObjectType == UOBJ_Type.Character && Role != RoleType.Healer && Target == null && Target_Sub == null && CurrentState == USType.Idle)
            {
                SetAttackTarget(attacker, true);
            }
        }

        return false;
	}

    /// <summary>
    /// Melee units free their slot on the target first so the target's slots repack. Debuffs are
    /// then queued for removal before Dead replaces the main state.
    /// </summary>
    public void SetDead()
    {
        if (Target != null)
        {
            if (AttType == AttackType.Sword)
            {
                Unit buffer = Target;
                SetTarget(null);
                buffer.ReleaseSlot(DestSlotNum);
                buffer.SortSlot();
            }
            else
            {
                SetTarget(null);
            }
        }

        // debuff release
        RemoveDebuff();

        StateTransition(USType.Dead, TransitionType.Change);
    }

	/// <summary>
	/// Bosses are immune. The state receives +knockbackVal when criteria's x is less than this
	/// unit's x and -knockbackVal when it is greater. At an equal x, it receives -knockbackVal
	/// times this unit's x scale.
	/// </summary>
	public void AddKnockBack( float criteria, float knockbackVal )
	{
       if (ObjectType == UOBJ_Type.Monster && ((UnitMonster)this).Grade == Monster.GradeType.Boss)
            return;

	    if( criteria < Trans.localPosition.x )
	    {
			StateTransition( USType.DeBuff_KnockBack, TransitionType.MultipleAdd, knockbackVal );
		}
		else if( criteria > Trans.localPosition.x )
		{
			StateTransition( USType.DeBuff_KnockBack, TransitionType.MultipleAdd, -knockbackVal ); 
		}
	    else
	    {
			StateTransition( USType.DeBuff_KnockBack, TransitionType.MultipleAdd, -knockbackVal * Trans.localScale.x );
		}
	}

    /// <summary>
    /// Bosses are immune. The knockdown replaces the main state through Change, so any action in
    /// progress is overwritten.
    /// </summary>
    public void AddKnockDown( float criteria, float time )
    {
       if (ObjectType == UOBJ_Type.Monster && ((UnitMonster)this).Grade == Monster.GradeType.Boss)
           return;

		SetScaleX( criteria );
		StateTransition( USType.DeBuff_KnockDown, TransitionType.Change, time );
    }

    public void AddStun( float stunTime )
    {
        // normal skill staff cast 중지
        if( ObjectType == UOBJ_Type.Monster )
		{
			if( ( (UnitMonster)this ).Grade == Monster.GradeType.Boss )
				return;

            // A monster with an AI skill has its skill event ended with 1 before the stun replaces
            // its main state; bosses return before this.
            if( ( (UnitMonster)this ).MonsterAISkill != null )
				GetComponent<SkillEvent>( ).Event_Skill_End( 1 );
		}

        StateTransition(USType.DeBuff_Stun, TransitionType.Change, stunTime);
    }

    public void AddColdSlow(int speed, float time)
    {
		// A speed above the current Speed is applied as a ColdSlow buff, which bosses also
		// receive. Otherwise it is a debuff, which bosses skip. ExclusiveAdd means a second call
		// refreshes the existing state with the new speed and time.
		if( speed > Speed )
		{
			StateTransition( USType.Buff_ColdSlow, TransitionType.ExclusiveAdd, speed, time );
		}
		else
		{
			if( ObjectType == UOBJ_Type.Monster )
			{
				if( ( (UnitMonster)this ).Grade == Monster.GradeType.Boss )
					return;
			}
			
			StateTransition( USType.DeBuff_ColdSlow, TransitionType.ExclusiveAdd, speed, time );
		}
    }

	// add scale
	public void AddTransferScale( float scale, float time )
	{
		StateTransition( USType.TransferScale, TransitionType.ExclusiveAdd, scale, time );
	}
	#endregion

	#region event
    public bool IsDie()
    {
        return CurrentState == USType.Dead || CurrentState == USType.Disappear;
    }

    /// <summary>
    /// Commands are refused while dead, disappearing, casting or using a skill, knocked back or
    /// down, dash- or jump-attacking, stunned, or in Clear.
    /// </summary>
    public bool EnableCommand()
    {
        if (CurrentState != USType.Dead &&
            CurrentState != USType.Disappear &&
            CurrentState != USType.SkillCasting &&
            CurrentState != USType.Skill &&
            CurrentState != USType.DeBuff_KnockBack &&
            CurrentState != USType.DeBuff_KnockDown &&
            CurrentState != USType.DashAttack &&
            CurrentState != USType.JumpAttack &&
            CurrentState != USType.DeBuff_Stun &&
            CurrentState != USType.Clear)
        {
            return true;
        }

        return false;
    }

    public void EnableAttackCommand()
    {
        if (AttackCommendEffect != null)
        {
            if (CurrentState != USType.SkillReady && CurrentState != USType.Skill)
                AttackCommendEffect.SetActiveRecursively(true);
        }
    }

    public void EnableMoveCommand()
    {
        if (MoveCommendEffect != null)
        {
            MoveCommendEffect.SetActiveRecursively(true);
        }
    }

    /// <summary>
    /// Adds the collider top's height above the pivot, scaled by the MultiResolution height ratio,
    /// to the local y. For example, a top offset of 2, a ratio of 1.5 and a local y of 100 give
    /// 103.
    /// </summary>
    public float GetTopPos()
    {
        return Trans.localPosition.y + (base.collider.bounds.center.y - Trans.position.y + base.collider.bounds.size.y * 0.5f) * MultiResolution.instance.OrigRatioHeight;
    }
    
	public void AddDamageFont(DamageType damagetype, float damage)
	{
	
        GameObject targetGo = null;

        // Bleed ticks use the normal damage number object, while Critical and Skill share the
        // critical one. Any type without a created object shows nothing.
        switch (damagetype)
        {
            case DamageType.Dot_Bleed:
                if (this.DamageNormalEffect != null)
                    targetGo = DamageNormalEffect;
                break;
            case DamageType.Dot_Poison:
                if (this.DamagePoisonDotEffect != null)
                    targetGo = DamagePoisonDotEffect;
                break;
            case DamageType.Dot_Flame:
                if (this.DamageFlameDotEffect != null)
                    targetGo = DamageFlameDotEffect;
                break;
            case DamageType.Normal:
                if (this.DamageNormalEffect != null)
                    targetGo = DamageNormalEffect;
                break;
            case DamageType.Soul_Shot:
                if (this.DamageSoulEffect != null)
                    targetGo = DamageSoulEffect;
                break;
            case DamageType.Critical:
            case DamageType.Skill:
                if (this.DamageCriticalEffect != null)
                    targetGo = DamageCriticalEffect;
                break;
        }

        if (targetGo == null)
            return;

        targetGo.SetActiveRecursively(true);
        targetGo.transform.localScale = new Vector3(1f, 1f, 1f);
        

        Vector3 frontpos = new Vector3(Trans.localPosition.x, GetTopPos(), 0f);
        frontpos.z = -1;

        targetGo.transform.localPosition = frontpos;

        // The damage is truncated to an int, so 7.9 displays as 7. A miss displays 0.
        targetGo.GetComponent<DrawDamage>().SetDamage(this, (int)damage);

	}

    public void ActiveSoulShotEffect(Unit unit, int num)
    {
        if (unit != null && this.SoulShotEffects[num] != null)
        {
            this.SoulShotEffects[num].SetActiveRecursively(true);
            // The effect is mirrored on x to match this unit's facing and is played at the given
            // unit's damage position. num must be 0 to 3.
            this.SoulShotEffects[num].transform.localScale = Trans.localScale.x > 0f ? new Vector3(1f, 1f, 1f) : new Vector3(-1f, 1f, 1f);
            this.SoulShotEffects[num].GetComponent<Effect>().Play(unit, Effect.RefPosType.TargetDamage, true);

        }
    }
    
    public void BrightEffect(bool bright)
	{
        Color color;

        if (bright == true)
        {
            color = this.BrightColor;
            color.a = this.HideColor;

            // Reading render.material gives each renderer its own material instance in Unity, so
            // the tint applies to this unit only.
            foreach (Renderer render in this.Renderers)
            {
                render.material.SetColor("_TintColor", color);
            }
        }
        else
        {
            color = NormalColor;
            color.a = this.HideColor;
            foreach (Renderer render in this.Renderers)
            {
                render.material.SetColor("_TintColor", color);
            }
        }
	}

	public void Event_Color_Normal()
	{
        Color color = NormalColor;
        color.a = this.HideColor;
        foreach (Renderer render in this.Renderers)
        {
            render.material.SetColor("_TintColor", color);
        }
	}

    public void Event_Color_Damage()
    {
        Color color = this.DamageColor;
        color.a = this.HideColor;
        foreach (Renderer render in this.Renderers)
        {
            render.material.SetColor("_TintColor", color);
        }
    }	
    #endregion

    #region Buff
    public void AddHPMaxBuff(int addHPMax, float time, bool debuff)
    {
        USType usType;

        if (debuff == true)
            usType = USType.DeBuff_HPMax;
        else
            usType = USType.Buff_HPMax;

        // Max-HP, damage, DR and critical damage changes use MultipleAdd, so repeated calls stack
        // as separate states. Critical rate, evasion, shield and the over-time effects below use
        // ExclusiveAdd, which refreshes the existing state.
        StateTransition( usType, TransitionType.MultipleAdd, addHPMax, time );
    }

    public void AddDMGBuff(int addDMG, float time, bool debuff)
    {
        USType usType;

        if (debuff == true)
            usType = USType.DeBuff_DMG;
        else
            usType = USType.Buff_DMG;

        StateTransition( usType, TransitionType.MultipleAdd, addDMG, time );
    }

    public void AddDRBuff(int addDR, float time, bool debuff)
    {
        USType usType;
		
        if (debuff == true)
            usType = USType.DeBuff_DR;
        else
            usType = USType.Buff_DR;

        StateTransition(usType, TransitionType.MultipleAdd, addDR, time);
	}

    public void AddCriticalDMGBuff(float addDMG, float time, bool debuff)
    {
        USType usType;
		
        if( debuff == true )
            usType = USType.DeBuff_CriticalDMG;
        else
            usType = USType.Buff_CriticalDMG;
		
        StateTransition( usType, TransitionType.MultipleAdd, addDMG, time );
	}    

	public void AddCriticalRateBuff( int percentage, float time, bool debuff )
	{
        USType usType;
		
        if( debuff == true )
            usType = USType.DeBuff_CriticalRate;
        else
            usType = USType.Buff_CriticalRate;
		
        StateTransition( usType, TransitionType.ExclusiveAdd, percentage, time );
	}
    
	public void AddEvasionBuff( int percentage, float time, bool debuff )
	{
        USType usType;

        if( debuff == true )
            usType = USType.DeBuff_Evasion;
        else
            usType = USType.Buff_Evasion;
		
        StateTransition( usType, TransitionType.ExclusiveAdd, percentage, time );
	}
    
    public void AddShieldBuff( int hp, float time )
    {
        StateTransition( USType.Buff_Shield, TransitionType.ExclusiveAdd, hp, time );
    } 
    #endregion

    #region DeBuff

    public void AddHideBuff( float heal, float cycle )
    {
        StateTransition( USType.Buff_Hide, TransitionType.ExclusiveAdd, heal, cycle );
    }
    public void AddHealBuff(Unit attacker, int heal, float time, float cycle)
    {
        // The healer is passed as the first parameter, ahead of the heal amount, duration and tick
        // interval.
        StateTransition( USType.Buff_Heal, TransitionType.ExclusiveAdd, attacker, heal, time, cycle );
    }

    public void AddAggroBuff(float aggro, float time, float cycle, SkillEffect.TargetType targettype)
    {
        StateTransition( USType.Buff_Aggro, TransitionType.ExclusiveAdd, aggro, time, cycle, targettype);
    }
    #endregion

    #region DeBuff
    public void AddPoisonArrowDeBuff(Unit attacker, int damage, float time, float cycle)
    {
        // Each damage-over-time debuff passes the attacker first so its ticks can credit aggro
        // through the Add*Damage methods.
        StateTransition( USType.DeBuff_PoisonArrow, TransitionType.ExclusiveAdd, attacker, damage, time, cycle );
    }
    public void AddPoisonSwordDeBuff(Unit attacker, int damage, float time, float cycle)
    {
        StateTransition( USType.DeBuff_PoisonSword, TransitionType.ExclusiveAdd, attacker, damage, time, cycle );            
    }

    public void AddFlameDeBuff(Unit attacker, int damage, float time, float cycle)
    {
        StateTransition( USType.DeBuff_Flame, TransitionType.ExclusiveAdd, attacker, damage, time, cycle );
    }
    
    public void AddBleedDeBuff(Unit attacker, int damage, float time, float cycle)
    {
        StateTransition( USType.DeBuff_Bleed, TransitionType.ExclusiveAdd, attacker, damage, time, cycle ); 
    }

    #endregion

    #region Skill Effect
    // called by dummy
    public void ActiveSubEffect(Unit target, int subeffectnum)
    {
        // Negative indices are ignored. An effect that is still active is not restarted, so a
        // repeated dummy event during playback has no effect.
        if(subeffectnum >= 0 &&  this.SubSkillEffects[subeffectnum] != null && this.SubSkillEffects[subeffectnum].active == false)
        {
            this.SubSkillEffects[subeffectnum].SetActiveRecursively(true);
            this.SubSkillEffects[subeffectnum].transform.localScale = Trans.localScale.x > 0f ? new Vector3(1f, 1f, 1f) : new Vector3(-1f, 1f, 1f);
            this.SubSkillEffects[subeffectnum].GetComponent<Effect>().Play(target, Effect.RefPosType.TargetDamage, true);

        }
    }

	/// <summary>
	/// Includes the main state at index 0. Once Update has cleaned up, _states is empty and
	/// CurrentState reads None.
	/// </summary>
	public void RemoveAllBuff( )
	{
		int buffCount = _states.Count;
		
		for( int i = 0; i < buffCount; i++ )
		{
			_states[ i ].Exit( );
			_removeStates.Add( _states[ i ] );
		}
	}

    public void RemoveDebuff()
    {
        int buffCount = _states.Count;

        for (int i = 0; i < buffCount; i++)
        {
            USType ustype = _states[i].StateType;
            // Matches every state type whose enum value lies between DeBuff_DR and
            // DeBuff_CriticalRate inclusive. Which effects count as debuffs therefore depends on
            // the declaration order of USType.
            if (ustype >= USType.DeBuff_DR && ustype <= USType.DeBuff_CriticalRate)
            {
                _states[i].Exit();
                _removeStates.Add(_states[i]);
            }
        }
    }
    #endregion

	#region bullet shoot
	private Bullet GetBulletInstance(int index)
	{
		// Each shot creates a new instance. The Bullet is taken from the prefab's children, and
		// that component's transform is reparented under RootEffect.
		Bullet result = ( Instantiate( BulletPrefab[ index ] ) as GameObject ).GetComponentInChildren<Bullet>( );
		result.transform.parent = GameManager.instance.RootEffect;
		result.transform.localScale = new Vector3( 1f, 1f, 1f );

		return result;
	}

	public void ShootBullet( int index, DamageType damageType, float damage, float range = 0 )
	{
		// Instantiate
		Bullet bullet = GetBulletInstance( index );

		if( bullet != null )
		{
            // A life-steal bullet applies its damage to Target immediately, through AddDamage,
            // before it is shot. This path requires Target to be set.
            if (bullet.ObjectType == UOBJ_Type.LifeSteal)
            {
                Target.AddDamage(this, damage);
                ((LifeSteal)bullet).Shoot(this, damageType, damage, range);
            }
            else
            {
                bullet.Shoot(this, damageType, damage, range);
            }
		}
	}

    public void ShootMeteor(int index, Vector3 pos, DamageType damageType, float damage, float range)
    {
        // The instance is cast to Meteor, and the unit returns to its idle animation after
        // casting; Blizzard below works the same way.
        Bullet bullet = GetBulletInstance(index);

        if (bullet != null)
        {
            (bullet as Meteor).SetMeteor(this, pos, damageType, damage, range);
        }

        SetAnimation(UOBJ_ANI.ani_idle);
    }

    public void ShootBlizzard(int index, Vector3 pos, DamageType damageType, float damage, float range, int speed, float time)
    {
        Bullet bullet = GetBulletInstance(index);

        if (bullet != null)
        {
            (bullet as Blizzard).SetBlizzard(this, pos, damageType, damage, range, speed, time);
        }

        SetAnimation(UOBJ_ANI.ani_idle);
    }

    #endregion

    #region hero unit sound
    public void PlaySound(int num)
    {
        // Dead units and unregistered numbers play nothing. Some cases loop: IceWitch's skill 1
        // loops all sounds, Baphomet's skill 1 loops only sound 13, and Dragon's skill 2 loops
        // odd-numbered sounds.
        if (SoundNums.ContainsKey(num) && !IsDie())
        {
            // loop sound
            if( ( this.Name.Contains( "IceWitch" ) && this.SkillNum == 1 ) ||
                ( this.Name.Contains( "Baphomet" ) && this.SkillNum == 1 && num == 13 ) ||
                ( this.Name.Contains( "Dragon" ) && this.SkillNum == 2 && num % 2 == 1 ) )
                PlaySFXManager.instance.Play(SoundNums[num], true);
            else
                PlaySFXManager.instance.Play(SoundNums[num]);
        }
    }

    public void StopSound(int num)
    {
        if (SoundNums.ContainsKey(num))
        {
            PlaySFXManager.instance.Stop(SoundNums[num]);
        }
    }

    public void Play_Sound_Attack_Shouting()
    {
        int playsoundIndex = 0;

        // Picks from sounds 0, 1 and 2 according to which of them were registered, and plays
        // nothing when 0 is missing.
        if (SoundNums.ContainsKey(0))
        {
            if (!SoundNums.ContainsKey(1))
            {
                playsoundIndex = 0;
            }
            else if (!SoundNums.ContainsKey(2))
            {
                // Range with int arguments leaves out the maximum, so this gives 0 or 1 (and 0, 1
                // or 2 below).
                playsoundIndex = UnityEngine.Random.Range(0, 2);
            }
            else
            {
                playsoundIndex = UnityEngine.Random.Range(0, 3);
            }

            PlaySound(playsoundIndex);
        }
    }

    public void Play_Sound_Casting_Skill()
    {
        PlaySound(24);
    }

    public void Play_Sound_Shouting_Skill()
    {
        PlaySound(3);
    }

    public void Play_Sound_Attack_Start()
    {
        if (this.Damagetype == DamageType.Critical)
        {
            Play_Sound_Attack_Start_Critical();
        }
        else
        {
            // A normal attack start plays sound 4 or 5 at random.
            int playsoundIndex = UnityEngine.Random.Range(0, 2);
            PlaySound(4 + playsoundIndex );
        }
    }

    public void Play_Sound_Attack_Start_Critical()
    {
        PlaySound(6);
    }

    public void Play_Sound_Attack()
    {
        // Plays sound 7 or 8 at random.
        int playsoundIndex = UnityEngine.Random.Range(0, 2);
        PlaySound(7 + playsoundIndex );
    }

    public void Play_Sound_Attack_Critical()
    {
        PlaySound(9);
    }

    /// <summary>
    /// Sounds are numbered in pairs per skill: SkillNum 1 gives 12 for the start and 13 for the
    /// hit. That is why Baphomet's sound 13 matches the looping rule in PlaySound.
    /// </summary>
    public void Play_Sound_Skill_Start()
    {
        PlaySound(10 + SkillNum * 2);
    }

    public void Play_Sound_Skill()
    {
        PlaySound(11 + SkillNum * 2);
    }
    #endregion

	private int CompareDistance( Unit unit1, Unit unit2 )
	{
		// Compares squared distances from this unit, so no square root is needed, and nearer units
		// sort first. Ties return 1.
		float r1 = (Trans.localPosition.x - unit1.Trans.localPosition.x) * (Trans.localPosition.x - unit1.Trans.localPosition.x) +
			       (Trans.localPosition.y - unit1.Trans.localPosition.y) * (Trans.localPosition.y - unit1.Trans.localPosition.y);
		
		float r2 = (Trans.localPosition.x - unit2.Trans.localPosition.x) * (Trans.localPosition.x - unit2.Trans.localPosition.x) +
			       (Trans.localPosition.y - unit2.Trans.localPosition.y) * (Trans.localPosition.y - unit2.Trans.localPosition.y);

        return r1 >= r2 ? 1 : -1;
    }
}
