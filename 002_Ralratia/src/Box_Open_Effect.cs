/*
 * Gathers child Animation and PackedSprite components once in Awake, then Play restarts each
 * animation and shows and plays the first state of each sprite.
 */
using UnityEngine;


public class Box_Open_Effect : MonoBehaviour {
	
	Animation[] _animations ;
	PackedSprite [] _packedSprites ;
	
	void Awake ()
	{
		_animations = GetComponentsInChildren<Animation>() ;
		_packedSprites = GetComponentsInChildren<PackedSprite>();
	}
	
	public void Play()
	{
		foreach ( Animation ani in _animations ) 
		{
			ani.Play(AnimationPlayMode.Stop);
			// Sample applies the animation's current pose at once instead of waiting for the next
			// frame update.
			ani.Sample();
		}
		foreach ( PackedSprite packed in _packedSprites)
		{
			// Sprites without states stay hidden and unplayed.
			if ( packed.States.Length > 0 )
			{
				packed.Hide(false);
				packed.PlayAnim(0);
			}
		}
	}
}
