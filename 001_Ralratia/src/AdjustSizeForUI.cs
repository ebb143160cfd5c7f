/*
 * On Awake, sets each assigned camera's orthographic size to half the screen height, then scales
 * this object by Screen.width / 960 horizontally and Screen.height / 640 vertically.
 */
using UnityEngine;

public class AdjustSizeForUI : MonoBehaviour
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
		
		transform.localScale = new Vector3(1 / Ralratia.MultiResolution.instance.OrigRatioWidth, 1 / Ralratia.MultiResolution.instance.OrigRatioHeight,
										   1);
	}	
}
