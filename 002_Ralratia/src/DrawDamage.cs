/*
 * Shows a damage number that follows its target unit at the unit's top position, one less on z. It
 * hides itself when the target is gone or dead, or when the animation end event arrives.
 */
using UnityEngine;

public class DrawDamage : MonoBehaviour {
	Unit _Target;		//내가 표시할 대상..
	
	Animation	_Animation;

	void Awake()
	{
		_Animation	= transform.GetChild(0).animation;
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(GameManager.instance.GamePause)
		{	return;	}

		if((_Target == null) || (_Target.IsDie()))
		{
			gameObject.SetActiveRecursively(false);
			return;
		}

		Vector3 curPos = transform.localPosition;
		curPos.x = _Target.Trans.localPosition.x;
		curPos.y = _Target.GetTopPos();
		curPos.z = _Target.Trans.localPosition.z - 1;
		
		transform.localPosition = curPos;
	}
	
	public void	SetDamage(Unit target, int damage)
	{	
		_Target = target;
		
		GetComponentInChildren<SpriteText>().Text = damage.ToString();
		
		// Stopping, playing and sampling applies the first frame immediately, so a reused object
		// does not show its old pose.
		_Animation.Stop();
		_Animation.Play(AnimationPlayMode.Stop);
		_Animation.Sample();
	}
	
	public void	Event_End_Damage()
	{
		gameObject.SetActiveRecursively(false);
	}
}
