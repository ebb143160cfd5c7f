using UnityEngine;

/// <summary>
/// Places the effect under the character's on-screen position, using the effect camera.
/// </summary>
public class EffectTest : MonoBehaviour
{
    public Camera effectCamera = null;

    public GameObject character = null;
    public GameObject effect = null;

    // Use this for initialization
    void Start( )
	{
        // Z 500 is the distance in front of the camera at which the effect is placed.
        Vector3 sceneCoord = character.transform.position + new Vector3( Screen.width * 0.5f, Screen.height * 0.5f, 500.0f );
        Vector3 worldCoord = effectCamera.ScreenToWorldPoint( sceneCoord );

        effect.transform.position = worldCoord;
	}
	
	// Update is called once per frame
	void Update( )
	{
	}
}
