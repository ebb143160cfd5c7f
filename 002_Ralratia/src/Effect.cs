/*
 * Plays one visual effect at a point taken from a target unit. Play records the target and
 * placement mode, places the effect, and starts every child Animation and PackedSprite. While
 * attached, Update moves the effect with the target and ends it once the target dies. EffectEnd
 * either destroys the object or only deactivates it, as chosen in Play, and the Event_ methods
 * pass screen effect requests to GameManager at the speed given to Play.
 */
using UnityEngine;

public class Effect : MonoBehaviour
{	
	public enum RefPosType
	{
		TargetShoot,    // 발사체 위치
		TargetDamage,   // Damage준다.
		TargetPos,      // 타겟의 positon
		NoTarget,       // 타겟없음.
		SelfTarget,     // 타겟, 자신.
		Target,         // 타겟
		SelfPos,        // 유닛 위치
		TargetPosBG,    // 보스맵 배경이펙트
	}
	
	private RefPosType _refPosType = RefPosType.TargetShoot;	

	public Unit _Target { get; set; }
	
	public bool _attached { get; set; }

	public Transform _Trans { get; private set; }

	private Animation[] _animations;
	private PackedSprite[] _packedSprites;

	private bool _destoryWhenEnd = false;	
	
	private float _timeScale = 1.0f;
	
	private void Awake()
	{
		_Trans = transform;
		
		_animations = GetComponentsInChildren<Animation>();
		_packedSprites = GetComponentsInChildren<PackedSprite>();
	}

	private void Update()
	{
		// While the game is paused, the effect neither follows its target nor checks for the
		// target's death.
		if(GameManager.instance.GamePause)
		{
			return;
		}
		
		if(_attached && _Target != null)
		{
			if(_Target.IsDie())
			{
				EffectEnd();
				return;
			}
			SetPos();
		}
	}
	
	public void Play(Unit target, RefPosType refPosType, bool attached = false, float timescale = 1 , bool destoryWhenEnd = false)
	{		
		_Target	= target;
		
		_refPosType	= refPosType;
		_destoryWhenEnd = destoryWhenEnd;
		_timeScale = timescale;
		
		_attached = attached;
		// 원치 않는 Position이라면 return
		SetPos();
		
		foreach(Animation a in _animations)
		{
			foreach(AnimationState state in a)
			{
				// A speed of 2 plays twice as fast, and 0.5 at half speed.
				state.speed = timescale;
			}
			
			a.Play();
			// Sampling applies the first frame immediately, so the effect does not show a stale
			// pose for a frame.
			a.Sample();
		}
		
		foreach(PackedSprite ps in _packedSprites)
		{
			// Sprites with no animation states are left hidden and untouched.
			if(ps.States.Length > 0)
			{
				ps.Hide(false);				
				ps.PlayAnim(0);
			}
		}
	}

	/// <summary>
	/// Changes only Animation speeds; PackedSprites and the speed used for screen effects keep the
	/// values set in Play.
	/// </summary>
	public void SetTime(float speed)
	{
		foreach(Animation a in _animations)
		{
			foreach(AnimationState state in a)
			{
				state.speed = speed;
			}
		}		
	}
	
	public void Event_Screen_Effect()
	{
		GameManager.instance.SetScreenEffect(Ralratia.ScreenEffectType.ScreenEffect_Dark_Shake, _timeScale);
	}

	public void Event_Screen_End()
	{
		GameManager.instance.SetScreenEffect(Ralratia.ScreenEffectType.ScreenEffect_Normal, _timeScale);
	}		
		
		
	public void EffectEnd()
	{
		if(_destoryWhenEnd)
		{
			Destroy(this.gameObject);
		}
		else
		{
			this.gameObject.SetActiveRecursively(false);
		}
	}
	
	private void SetPos()
	{		
		Vector3 pos;
		
		if(_refPosType == RefPosType.TargetShoot)
		{			
			// These modes read from _Target, so it must not be null.
			pos = _Target.DummyPositionForShoot;
		}
		else if(_refPosType == RefPosType.TargetDamage || _refPosType == RefPosType.SelfTarget || _refPosType == RefPosType.Target)
		{
			pos = _Target.DummyPositionForDamage;
		}
		else if(_refPosType == RefPosType.TargetPos || _refPosType == RefPosType.TargetPosBG)
		{
			pos = _Target.Trans.localPosition;
		}
		else
		{
			return;
		}
		
		// 보스 배경 이펙트이면 위로 포지션을 보정해준다.
		if(_refPosType == RefPosType.TargetPosBG)
		{
			// Background effects get a fixed z of 100, while all other modes are offset by -0.9 in
			// z, so a reference z of 0 becomes -0.9.
			pos.z = 100f;
		}
		else
		{
			pos.z -= 0.9f;
		}
		
		_Trans.localPosition = pos;		
	}
	
	public void SetMoveStop()
	{
		_attached = false;
	}
}
