/*
 * On Awake, sets the orthographic camera to half the screen height and scales this object by
 * screen height over a standard height.
 */
using UnityEngine;

public class AdjustSize : MonoBehaviour {

	public Camera Camera;
	
	// Use this for initialization
	void Awake() {
		Camera.orthographicSize = Screen.height / 2;
		transform.localScale = new Vector3(Screen.height / Ralratia.MultiResolution.standardHeight, Screen.height / Ralratia.MultiResolution.standardHeight, 1);
	}
}
