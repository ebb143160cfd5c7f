/*
 * Pauses, resumes and restarts the countdown visuals under this object. Awake caches every child
 * Animation and PackedSprite. Update sets each animation state's speed to 0 while the game is
 * paused, and back to 1 otherwise. Play restarts the animations and sprites, and Event_End_Ani
 * hands control to PvP.End_Count.
 */
using UnityEngine;

public class PvP_Counter_Ani : MonoBehaviour
{
	public PvPGameManager PvP;
	
	private Animation[] _animations;
	private PackedSprite[] _packedSprites;
	
	private void Awake()
	{
		_animations = this.GetComponentsInChildren<Animation>();
		_packedSprites = GetComponentsInChildren<PackedSprite>();
	}
	
	private void Update()
	{
		if( GameManager.instance.GamePause )
		{
			foreach( Animation anims in _animations )
			{
				foreach( AnimationState anim in anims )
				{
					anim.normalizedSpeed = 0 ;
				}
			}
		}
		else
		{
			foreach( Animation anims in _animations )
			{
				foreach( AnimationState anim in anims )
				{
					if( anim.normalizedSpeed != 1 )
					{
						anim.normalizedSpeed = 1;
					}
				}
			}
		}
	}
	
	public void Play()
	{
		foreach( Animation anim in _animations )
		{
			anim.Play( AnimationPlayMode.Stop );
			// Sampling applies the first frame at once rather than on the next update.
			anim.Sample();
		}
		
		foreach( PackedSprite pSprite in _packedSprites )
		{
			// Sprites with no states are skipped and keep their current hidden state.
			if( pSprite.States.Length > 0 )
			{
				pSprite.Hide( false );
				pSprite.PlayAnim( 0 );
			}
		}
	}
	
	public void Event_End_Ani()
	{
		PvP.End_Count();
	}
}
