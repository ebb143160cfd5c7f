/*
 * Fits the cameras and this object to the screen on Awake; x and y scale both use
 * 1/OrigRatioHeight, so a ratio of 2 gives 0.5.
 */
using UnityEngine;
using Ralratia;

public class AdjustSizeForGame : MonoBehaviour 
{
	public Camera[] Cameras;
	// Use this for initialization
	void Awake() {
		if(Cameras[0] == null)
		{
			Cameras[0] = GameObject.Find("Main Camera").gameObject.GetComponent<Camera>();
		}
		
		foreach(Camera camera in Cameras)
		{
			// Orthographic size is half the view height, so Screen.height/2 makes one world unit
			// one screen pixel; integer division drops the half on odd heights.
			camera.orthographicSize = Screen.height/2;
		}
		
		transform.localScale = new Vector3(1f/MultiResolution.instance.OrigRatioHeight, 1f/MultiResolution.instance.OrigRatioHeight, 1f); 
	}
}
