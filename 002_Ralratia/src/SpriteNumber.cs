/*
 * Draws a non-negative integer as a row of digit sprites cut from one strip of the SpriteManager's
 * texture, reusing inactive digit sprites. In the editor, Update redraws every frame. During play,
 * Refresh must be called after Number changes. A Number of -1 draws nothing.
 */
using UnityEngine;
using System.Collections.Generic;

[ ExecuteInEditMode ]
public class SpriteNumber : MonoBehaviour 
{
	public enum AnchorType
	{
		Upper_Left = 0,
		Upper_Center,
		Upper_Right,
		Middle_Left,
		Middle_Center,
		Middle_Right,
		Bottom_Left,
		Bottom_Center,
		Bottom_Right
	}
	
	public SpriteManager Manager;
	
	public Vector2 TextureStartPos;
	public Vector2 Size;
	
	public int Space;
	public AnchorType Anchor = AnchorType.Middle_Left;
	public float NumberPixelSize { get; private set; }
	
	public int Number = -1;
	private int RefreshedNumber = -1;
	
	private List<Sprite> _activeSprites = new List<Sprite>();
	private List<Sprite> _availableSprites = new List<Sprite>();
	
	void Awake()
	{
		ClearSprites();
	}
	
	void Start()
	{
		Refresh();
	}
	
	void Update()
	{
		if( Application.isPlaying )
			return;
		
		Refresh();
	}
	
	/// <summary>
	/// Restores Number from the last drawn value and re-shows the digits that were active before
	/// the component was disabled.
	/// </summary>
	void OnEnable ()
	{
		if( RefreshedNumber >= 0 )
			Number = RefreshedNumber;

		foreach(Sprite renderer in _activeSprites)
			renderer.gameObject.active = true;
	}

	/// <summary>
	/// Destroys every child of the transform, not only the digit sprites. Edit mode needs
	/// DestroyImmediate because deferred Destroy is not allowed there.
	/// </summary>
	private void ClearSprites()
	{
		Clear();
		for ( int i = transform.childCount - 1; i >= 0; i-- ) 
		{
			if( Application.isPlaying )
				Destroy( transform.GetChild( i ).gameObject );
			else
				DestroyImmediate( transform.GetChild( i ).gameObject );
		}
		_availableSprites.Clear();
	}

	private void DeactiveSprites()
	{
		foreach( Sprite sprite in _availableSprites )
			sprite.gameObject.active = false;
	}

	public void Clear()
	{
		DeactiveSprites();
		_activeSprites.Clear();
	}
	
	public void Refresh()
	{
		// Skips when Number is negative or the object is inactive, which leaves the previous
		// digits as they were.
		if ( Number < 0 || !gameObject.active )
            return;
		
		Clear();
		
		int number = Number;
		int length = number.ToString().Length;
		// For example, 3 digits with Size.x 20 and Space 2 give 60 + 4 = 64.
		NumberPixelSize = ( Size.x * length ) + ( Space * ( length - 1 ) );
		Vector2 firstPos = Vector2.zero;
		
		// firstPos is the center of the leftmost digit relative to the transform. For example,
		// Middle_Center with a width of 64 gives x = -(32 - 10) = -22, so the digits sit at -22, 0
		// and 22.
		switch( Anchor )
		{
		case AnchorType.Upper_Left:
			firstPos.x += Size.x * 0.5f;
			firstPos.y -= Size.y * 0.5f;
			break;
		case AnchorType.Upper_Center:
			firstPos.x -= (NumberPixelSize * 0.5f) - (Size.x * 0.5f);
			firstPos.y -= Size.y * 0.5f;
			break;
		case AnchorType.Upper_Right:
			firstPos.x -= NumberPixelSize - (Size.x * 0.5f);
			firstPos.y -= Size.y * 0.5f;
			break;
		case AnchorType.Middle_Left:
			firstPos.x += Size.x * 0.5f;
			break;
		case AnchorType.Middle_Center:
			firstPos.x -= (NumberPixelSize * 0.5f) - (Size.x * 0.5f);
			break;
		case AnchorType.Middle_Right:
			firstPos.x -= NumberPixelSize - (Size.x * 0.5f);
			break;
		case AnchorType.Bottom_Left:
			firstPos.x += Size.x * 0.5f;
			firstPos.y += Size.y * 0.5f;
			break;
		case AnchorType.Bottom_Center:
			firstPos.x -= (NumberPixelSize * 0.5f) - (Size.x * 0.5f);
			firstPos.y += Size.y * 0.5f;
			break;
		case AnchorType.Bottom_Right:
			firstPos.x -= NumberPixelSize - (Size.x * 0.5f);
			firstPos.y += Size.y * 0.5f;
			break;
		}

		// Walks positions from right to left while peeling off the last digit. For example, 305
		// puts 5 at i=2, 0 at i=1 and 3 at i=0.
		for(int i = length - 1 ; i >= 0; --i)
		{
			int size = number % 10;
			number /= 10;

			// Clear has already deactivated every sprite, so any inactive sprite with the matching
			// name can be reused. For 11, the first 1 reuses a sprite and is activated, so the
			// second 1 finds no inactive match and creates a new one.
			Sprite sprite = FindSprite( size );
			if(sprite == null)
			{
				sprite = new GameObject( size.ToString() ).AddComponent<Sprite>();
				sprite.transform.parent = transform;
				sprite.Managed = true;
				
				sprite.manager = Manager;
				sprite.width = Size.x;
				sprite.height = Size.y;
				// Each digit's cell in the texture starts Size.x + 1 after the previous one. For
				// example, digit 3 with Size.x 20 starts at TextureStartPos.x + 63.
				sprite.Setup( Size.x, Size.y, TextureStartPos + new Vector2( (Size.x + 1) * size, 0 ), Size, (Material)null );
				sprite.transform.localPosition = new Vector3( firstPos.x + ( Size.x * i ) + ( Space * i ), firstPos.y, 0f );
				sprite.transform.localScale = new Vector3( 1f, 1f, 1f );
				
				Manager.AddSprite( sprite );
				_availableSprites.Add( sprite );
				_activeSprites.Add( sprite );
			}
			else
			{
				sprite.transform.localPosition = new Vector3( firstPos.x + ( Size.x * i ) + ( Space * i ), firstPos.y, 0f );
				Manager.AddSprite( sprite );
				sprite.gameObject.active = true;
				_activeSprites.Add( sprite );
			}
		}
		RefreshedNumber = Number;
	}

	private Sprite FindSprite(int num)
	{
		string num2 = num.ToString();
		foreach( Sprite sprite in _availableSprites )
		{
			if( !sprite.gameObject.active && sprite.name == num2 )
				return sprite;
		}
		return null;
	}
}
