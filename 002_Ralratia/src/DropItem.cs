/*
 * A pickup on the field that ages on a timer, which pauses with the game. It flickers near the end
 * of its life and sets Disappear once DropItemSetting.LifeTime from Settings has passed.
 * BrightEffect switches the tint between two colors, and CreateGetEffect spawns the acquire effect
 * on a unit.
 */
using System;
using UnityEngine;

public class DropItem : MonoBehaviour {
    public int DropItemID;
	public int Quantity;
	public Ralratia.DropItemData.ApplyTimingType ApplyTiming;
	public string Type;
	public int MinCollisionDistance;
	public GameObject AcquireEffectPrefab;

	public bool Disappear;

	public Color BrightColor = new Color(0.7f,0.7f,0.7f,0.5f);
	public Color NormalColor = new Color(0.5f,0.5f,0.5f,0.5f);

	private Timer _timer = new Timer();

	private Transform		_transform;
	private Renderer[]		_renderers;
	
	// ----------------------------------------------------------------------
	public Vector3 CurPos
	{
		get { return new Vector3(_transform.localPosition.x, _transform.localPosition.y, 0.0f); }
	}

	private const float RadFactor = 9.424778f;

	void Awake () {
		_transform = transform;
		_renderers = GetComponentsInChildren<Renderer>();
	}

	void Start () {
		_timer.Start();
	}

	void Update () {
		if(GameManager.instance.GamePause)
		{
			// Pausing the timer here and resuming it on the first unpaused frame keeps paused time
			// out of the item's lifetime.
			if(_timer.IsStarted)
			{	_timer.Pause();	}
			return;
		}
		else if(!_timer.IsStarted)
		{	_timer.Continue();	}

		if(_timer.CurrentTime > Settings.instance.DropItemSetting.LifeTime)
		{
			Disappear = true;
			return;
		}

		float diffTime = Settings.instance.DropItemSetting.LifeTime - _timer.CurrentTime;
		// With the default settings of 12 and 4 seconds, flickering starts once the timer passes 8
		// seconds.
		if(diffTime <= Settings.instance.DropItemSetting.FlickeringPeriod)
		{
			// Alpha swings between 0 and 0.5, completing one full cycle about every 0.67 seconds,
			// and each frame overwrites any tint set by BrightEffect.
			float alpha = (Mathf.Sin(RadFactor * diffTime)+1)*0.25f;
			foreach(Renderer renderer in _renderers)
			{
				renderer.material.SetColor("_TintColor", new Color(0.5f,0.5f,0.5f,alpha));
			}
		}
	}

	public void CreateGetEffect(Unit target) {
		// 이팩트 생성.
		if(AcquireEffectPrefab != null)
		{
			Effect effect = ((GameObject)Instantiate(AcquireEffectPrefab)).GetComponent<Effect>();
			effect.transform.parent = GameManager.instance.RootEffect;
			effect.transform.localScale	= new Vector3(1.0f, 1.0f, 1.0f);
			effect.Play(target, Effect.RefPosType.TargetDamage, true, 1.0f, true);
		}
	}

	public void BrightEffect(bool bright)
	{
		if(bright)
		{
			foreach(Renderer renderer in _renderers)
			{
				renderer.material.SetColor("_TintColor", BrightColor);
			}
		}
		else
		{
			foreach(Renderer renderer in _renderers)
			{
				renderer.material.SetColor("_TintColor", NormalColor);
			}
		}
	}
}
