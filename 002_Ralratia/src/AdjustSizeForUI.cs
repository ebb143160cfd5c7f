/*
 * Same camera setup as AdjustSizeForGame, but x is scaled by 1/OrigRatioWidth and y by
 * 1/OrigRatioHeight, so the two axes can shrink by different amounts.
 */
using UnityEngine;
using Ralratia;

public class AdjustSizeForUI : MonoBehaviour 
{
	public Camera[] Cameras = new Camera[1];
	
	// Use this for initialization
	void Awake () 
	{
		// An empty first slot falls back to the scene's Main Camera, so the array needs at least
		// one element.
		if(Cameras[0] == null)
		{
			Cameras[0] = GameObject.Find("Main Camera").gameObject.GetComponent<Camera>();
		}
		
		foreach(Camera camera in Cameras)
		{
			camera.orthographicSize = Screen.height/2;
		}
		
		transform.localScale = new Vector3(1f/MultiResolution.instance.OrigRatioWidth, 1f/MultiResolution.instance.OrigRatioHeight, 1f);
	}
}
