/*
 * Renders the player's party into a 256x128 texture that RenderMaterial displays, and keeps one
 * static instance alive across scene loads. Snapshot starts a coroutine that places a colored copy
 * and a gray-shaded copy of each party character under this transform. It turns the child cameras
 * on for one frame into a temporary render texture, turns them off, destroys the copies, and
 * copies the rendered pixels into the shared texture. Each party slot gets its own pair of render
 * layers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DynamicIconImageCapture : MonoBehaviour
{
	public Shader GrayScaleShader;
	public Material RenderMaterial;
	public Camera[] _cameras;
	private Texture2D texture;
	private List<GameObject> _units = new List<GameObject>();
	public static DynamicIconImageCapture instance = null;

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(this);
		
		useGUILayout = false;
		
		_cameras = GetComponentsInChildren<Camera>();
		foreach( Camera camera in _cameras )
			camera.gameObject.active = false;

		texture = new Texture2D( 256, 128, TextureFormat.RGB24, false );

		RenderMaterial.mainTexture = texture;

		Vector3 pos = transform.localPosition;
		// Moves the rig 1000 units past the negative side of MultiResolution's Width. For example,
		// a Width of 800 gives x = -1800.
		pos.x = -( Ralratia.MultiResolution.instance.Width + 1000 );
		transform.localPosition = pos;
	}

	public void Snapshot()
	{
		StartCoroutine( this.CaptureCamera() );
	}

	IEnumerator CaptureCamera()
	{
		RenderTexture renderTexture = new RenderTexture( 256, 128, 0, RenderTextureFormat.ARGB32 );
		
		//НУИЎОѓ ФГИЏХЭ Л§МК
		CreateUnit();
		
		foreach( Camera camera in _cameras )
		{
			camera.targetTexture = renderTexture;
			camera.gameObject.active = true;
		}
		
		// Waiting for the end of the frame lets the enabled cameras render once into renderTexture
		// before they are switched off.
		yield return new WaitForEndOfFrame();
		
		foreach( Camera camera in _cameras )
			camera.gameObject.active = false;

		//НУИЎОѓ ФГИЏХЭ СІАХ
		ReleaseUnit();
		
		// ReadPixels reads from RenderTexture.active, so the capture target is made active briefly
		// and the previous active texture is restored afterwards.
		RenderTexture curt = RenderTexture.active;
		RenderTexture.active = renderTexture;
		texture.ReadPixels( new Rect( 0, 0, 256, 128 ), 0, 0 );
		texture.Apply();
		RenderTexture.active = curt;

		Object.Destroy( renderTexture );
		renderTexture = null;
	}

	void CreateUnit()
	{
		for(int i = 0; i < MyInfo.instance.PartyCount; ++i)
		{
			//ФУЗЏ ФГИЏХЭ
			GameObject unit;
			if( MyInfo.instance.GetPartyCharacter( i ).Friend )
				unit = MyInfo.instance.GetPartyCharacter( i ).UIFriendInstance;
            else
				unit = MyInfo.instance.GetPartyCharacter( i ).UICharacterInstance;
			unit.transform.parent = transform;
			unit.transform.localScale = new Vector3( 1f, 1f, 1f );
			
			Vector3 correction = new Vector3( 0f, 0f, 0f );
			// Per-class offsets are chosen by a substring of the object name. The first match
			// wins, and names with no match get a zero offset.
			if( unit.name.Contains( "Archer" ) )
			{
				correction.x = 5f;
				correction.y = 5f;
			}
			else if( unit.name.Contains( "Saint" ) )
			{
				correction.x = 5f;
				correction.y = 3f;
			}
			else if( unit.name.Contains( "Barbarian" ) )
			{
				correction.x = -8f;
				correction.y = -7f;
			}
			else if( unit.name.Contains( "Temple" ) )
			{
				correction.x = -10f;
				correction.y = -10f;
			}
			else if( unit.name.Contains( "Hunter" ) )
			{
				correction.x = -1f;
				correction.y = -12f;
			}
			
			// Slot i sits 200 units above slot i-1. For example, slot 1 puts its color copy at
			// (0,200) and its gray copy at (200,200), on layers RenderToTexture2 and
			// RenderToTexture2Gray.
			unit.transform.localPosition = new Vector3( 0f, 200 * i, 0f ) + correction;
			unit.layer = LayerMask.NameToLayer( "RenderToTexture" + ( i + 1 ) );
			_units.Add( unit );
			
			//РќУМ НКХзРЬСі ОЦРЬФм РЇЧи ЙЋСЖАЧ ФУЗЏ ФГИЏХЭ
			GameObject character = MyInfo.instance.GetPartyCharacter( i ).UICharacterInstance;
			character.transform.parent = transform;
			character.transform.localScale = new Vector3( 1f, 1f, 1f );
			character.transform.localPosition = new Vector3( 200f, 200 * i, 0f ) + correction;
			character.layer = LayerMask.NameToLayer( "RenderToTexture" + ( i + 1 ) + "Gray" );
			character.renderer.material.shader = GrayScaleShader;
			_units.Add( character );
		}
	}

	void ReleaseUnit()
	{
    	foreach( GameObject obj in _units )
        {
        	//ЛьТІ РЎНУ КИПЉДдДЯДй. DestroyИІ ЛчПыЧи СяНУ РЫРЛ УыМвЧЯИщ МКДЩ ЙЎСІАЁ ЙпЛ§ЧеДЯДй.
        	//ЧіРч ЛчПыЛіЧЯСі ОЪДТ ФУЗЏ ФГИЏХЭДТ СяНУ ЛшСІЧЯБтБзЗЏЧеДЯДй.
           	Destroy( obj );
		}
		_units.Clear();
    }
}
