/*
 * Runs one skill button's cooldown on a Timer. ResetCoolTime starts a cycle: it shows the
 * Skill_Time overlay and switches to Materials[1]. Update shrinks the overlay as time passes and
 * calls BeFullCoolTime once CoolTime is reached, which plays the ready effect and restores
 * Materials[0]. The timer is paused whenever GameManager reports the game as paused.
 */
using UnityEngine;

public class SkillIcon : MonoBehaviour {
	public int SkillNum;
	public Material[] Materials;
	public float CoolTime;
	public bool IsCoolTime { get; set; }
	public GameObject _coolTimeImg;
	public GameObject _coolTimeEffect;
	public Timer _timer;
	public bool ReduceTime;

	void Awake()
	{
		IsCoolTime = false;
		ReduceTime = false;
		_timer = new Timer();
		// The object's name must parse as an integer.
		SkillNum = System.Convert.ToInt32(gameObject.name);
		if(_coolTimeImg == null)
		{
			_coolTimeImg = transform.FindChild("Skill_Time").gameObject;
		}
		_coolTimeImg.SetActiveRecursively(false);
		if(_coolTimeEffect == null)
		{
			_coolTimeEffect = transform.FindChild("TimeEffect").gameObject;
		}
		_coolTimeEffect.SetActiveRecursively(false);
	}
	void Update()
	{
		if(GameManager.instance.GamePause)
		{
			if(_timer.IsStarted) _timer.Pause();
			return;
		}
		
		// Restarts the timer once the pause is over.
		if(_timer.IsStarted==false) _timer.Continue();
		
		if(IsCoolTime)
		{
			if(_timer.CurrentTime >= CoolTime) BeFullCoolTime();
			else {
				if(_coolTimeImg != null)
					_coolTimeImg.transform.localScale = new Vector3(1, 1 - _timer.CurrentTime/CoolTime, 1);
				}
		}
	}
	public void BeFullCoolTime()
	{
		if(_coolTimeImg != null)
		{
			_coolTimeImg.SetActiveRecursively(false);
		}
		if(_coolTimeEffect != null)
		{
			_coolTimeEffect.SetActiveRecursively(true);
			_coolTimeEffect.animation.Play(AnimationPlayMode.Stop);		
			gameObject.renderer.sharedMaterial = Materials[0];
		}
		_timer.Stop();
		IsCoolTime = false;
	}
	public void ResetCoolTime()
	{
		if(_coolTimeImg != null)
		{
			_coolTimeImg.SetActiveRecursively(true);
			_coolTimeImg.transform.localScale = new Vector3(1, 1, 1);
			gameObject.renderer.sharedMaterial = Materials[1];
		}
		_timer.Start();
		IsCoolTime = true;
		ReduceTime = false;
	}
	public void ReduceCoolTimer(float time)
	{
		// The ReduceTime flag allows only one reduction per cooldown cycle; ResetCoolTime clears
		// it.
		if(IsCoolTime && ReduceTime==false)
		{
			ReduceTime = true;
			_timer.ModifyStartTime(time);
			
		}
	}
}
