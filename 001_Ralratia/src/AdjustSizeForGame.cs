/*
 * On Awake, sets each assigned camera's orthographic size to half the screen height, so one world
 * unit spans one pixel, then scales this object uniformly by Screen.height / 640.
 */
using UnityEngine;

public class AdjustSizeForGame : MonoBehaviour
{
	public Camera[] Cameras;
	
	void Awake()
	{
		foreach (Camera camera in Cameras)
		{
            if (camera != null)
            {
			camera.orthographicSize = Screen.height / 2;
		}
		}
		
		transform.localScale = new Vector3(1 / Ralratia.MultiResolution.instance.OrigRatioHeight, 1 / Ralratia.MultiResolution.instance.OrigRatioHeight,
										   1);
	}	
}
