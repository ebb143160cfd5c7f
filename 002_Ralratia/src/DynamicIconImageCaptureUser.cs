/*
 * Performs the same render-to-texture capture for another user's party taken from UserInfo, in two
 * forms. UserSnapshot uses each character's UIUserInstance for the colored copy, and
 * FriendSnapshot uses UIFriendInstance; in both, the gray copy is taken from UIUserInstance. Both
 * coroutines fill the one texture shown by RenderMaterial and share _units and ReleaseUnit, so
 * each capture replaces the previous image. Unlike the party capture, this component is not kept
 * across scene loads, and it uses render layers offset by four.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DynamicIconImageCaptureUser : MonoBehaviour
{
	public Shader GrayScaleShader;
	public Material RenderMaterial;
	public Camera[] _cameras;
	private Texture2D texture;
	private List<GameObject> _units = new List<GameObject>();
	public static DynamicIconImageCaptureUser instance = null;

	void Awake()
	{
		instance = this;
		useGUILayout = false;
		
		_cameras = GetComponentsInChildren<Camera>();
		foreach( Camera camera in _cameras )
			camera.gameObject.active = false;

		texture = new Texture2D( 256, 128, TextureFormat.RGB24, false );

		RenderMaterial.mainTexture = texture;

		Vector3 pos = transform.localPosition;
		// Places the rig at x equal to MultiResolution's Width, on the positive side, whereas the
		// party capture rig sits at -(Width + 1000).
		pos.x = Ralratia.MultiResolution.instance.Width;
		transform.localPosition = pos;
	}

	public void UserSnapshot()
	{
		StartCoroutine( CaptureUserCamera() );
	}

	/// <summary>
	/// The order matters. The units exist before the cameras render, and the cameras are off again
	/// before the units are destroyed. ReadPixels then runs from the render texture, which is still
	/// alive and is destroyed last.
	/// </summary>
	IEnumerator CaptureUserCamera()
	{
		RenderTexture renderTexture = new RenderTexture( 256, 128, 0, RenderTextureFormat.ARGB32 );
		
		//НУИЎОѓ ФГИЏХЭ Л§МК
		CreateUserUnit();
		
		foreach( Camera camera in _cameras )
		{
			camera.targetTexture = renderTexture;
			camera.gameObject.active = true;
		}
		
		yield return new WaitForEndOfFrame();
		
		foreach( Camera camera in _cameras )
			camera.gameObject.active = false;

		//НУИЎОѓ ФГИЏХЭ СІАХ
		ReleaseUnit();
		
		RenderTexture curt = RenderTexture.active;
		RenderTexture.active = renderTexture;
		texture.ReadPixels( new Rect( 0, 0, 256, 128 ), 0, 0 );
		texture.Apply();
		RenderTexture.active = curt;

		Object.Destroy( renderTexture );
		renderTexture = null;
	}

	void CreateUserUnit()
	{
		for(int i = 0; i < UserInfo.instance.PartyCount; ++i)
		{
			//ФУЗЏ ФГИЏХЭ
			GameObject unit;
			unit = UserInfo.instance.GetPartyCharacter( i ).UIUserInstance;
			unit.transform.parent = transform;
			unit.transform.localScale = new Vector3( 1f, 1f, 1f );
			
			Vector3 correction = new Vector3( 0f, 0f, 0f );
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
			
			unit.transform.localPosition = new Vector3( 0f, 200 * i, 0f ) + correction;
			// Layers are offset by four from the party capture. Slot 0 uses RenderToTexture5 and
			// RenderToTexture5Gray, and slot 1 uses RenderToTexture6 and RenderToTexture6Gray.
			unit.layer = LayerMask.NameToLayer( "RenderToTexture" + ( 4 + i + 1 ) );
			_units.Add( unit );
			
			//РќУМ НКХзРЬСі ОЦРЬФм РЇЧи ЙЋСЖАЧ ФУЗЏ ФГИЏХЭ
			GameObject temp = UserInfo.instance.GetPartyCharacter( i ).UIUserInstance;
			temp.transform.parent = transform;
			temp.transform.localScale = new Vector3( 1f, 1f, 1f );
			temp.transform.localPosition = new Vector3( 200f, 200 * i, 0f ) + correction;
			temp.layer = LayerMask.NameToLayer( "RenderToTexture" + ( 4 + i + 1 ) + "Gray" );
			temp.renderer.material.shader = GrayScaleShader;
			_units.Add( temp );
		}
	}

	public void FriendSnapshot()
	{
		StartCoroutine( CaptureFriendCamera() );
	}

	/// <summary>
	/// Follows the same sequence as CaptureUserCamera; only the units are built by
	/// CreateFriendUnit.
	/// </summary>
	IEnumerator CaptureFriendCamera()
	{
		RenderTexture renderTexture = new RenderTexture( 256, 128, 0, RenderTextureFormat.ARGB32 );
		
		CreateFriendUnit();
		
		foreach( Camera camera in _cameras )
		{
			camera.targetTexture = renderTexture;
			camera.gameObject.active = true;
		}
		
		yield return new WaitForEndOfFrame();
		
		foreach( Camera camera in _cameras )
			camera.gameObject.active = false;

		ReleaseUnit();
		
		RenderTexture curt = RenderTexture.active;
		RenderTexture.active = renderTexture;
		texture.ReadPixels( new Rect( 0, 0, 256, 128 ), 0, 0 );
		texture.Apply();
		RenderTexture.active = curt;

		Object.Destroy( renderTexture );
		renderTexture = null;
	}

	void CreateFriendUnit()
	{
		for(int i = 0; i < UserInfo.instance.PartyCount; ++i)
		{
			//ФУЗЏ ФГИЏХЭ
			GameObject unit;
			// The colored copy comes from the friend instance, while the gray copy below still
			// comes from UIUserInstance.
			unit = UserInfo.instance.GetPartyCharacter( i ).UIFriendInstance;
			unit.transform.parent = transform;
			unit.transform.localScale = new Vector3( 1f, 1f, 1f );
			
			Vector3 correction = new Vector3( 0f, 0f, 0f );
			// Friend units get the same per-class offsets as user units, so both kinds of snapshot
			// are laid out alike.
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
			
			unit.transform.localPosition = new Vector3( 0f, 200 * i, 0f ) + correction;
			unit.layer = LayerMask.NameToLayer( "RenderToTexture" + ( 4 + i + 1 ) );
			_units.Add( unit );
			
			//РќУМ НКХзРЬСі ОЦРЬФм РЇЧи ЙЋСЖАЧ ФУЗЏ ФГИЏХЭ
			GameObject temp = UserInfo.instance.GetPartyCharacter( i ).UIUserInstance;
			temp.transform.parent = transform;
			temp.transform.localScale = new Vector3( 1f, 1f, 1f );
			temp.transform.localPosition = new Vector3( 200f, 200 * i, 0f ) + correction;
			temp.layer = LayerMask.NameToLayer( "RenderToTexture" + ( 4 + i + 1 ) + "Gray" );
			temp.renderer.material.shader = GrayScaleShader;
			_units.Add( temp );
		}
	}

	/// <summary>
	/// Destroys every object collected by the last Create call and empties the list, so the next
	/// capture starts with no leftover units.
	/// </summary>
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
