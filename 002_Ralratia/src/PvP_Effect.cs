/*
 * Restarts an effect made of child Animations and PackedSprites. The child lists are cached in
 * Awake, so Play only affects components that were found at that time.
 */
using UnityEngine;

public class PvP_Effect : MonoBehaviour 
{
	private Animation[] _animations;
	private PackedSprite[] _packedSprites;
	
	// Use this for initialization
	void Awake () 
	{
		_animations = GetComponentsInChildren<Animation>();
		_packedSprites = GetComponentsInChildren<PackedSprite>();
	}
	
	public void Play()
	{
		foreach(Animation a in _animations)
		{
			// Stop-mode Play followed by Sample rewinds each animation to its first frame
			// immediately.
			a.Play (AnimationPlayMode.Stop);
			a.Sample ();
		}		
		
		foreach(PackedSprite p in _packedSprites)
		{
			// Only sprites that have at least one state are shown and started on animation 0.
			if(p.States.Length > 0)
			{
				p.Hide (false);
				p.PlayAnim(0);
			}
		}
	}
}
