using UnityEngine;

/// <summary>
/// Sets the renderer's shared material to Materials[val]; val must be a valid index.
/// </summary>
public class StageSelectBG : MonoBehaviour 
{
	public Material[] Materials;
	
	public void SetMaterial(int val)
	{
		gameObject.renderer.sharedMaterial = Materials[val];
	}	
}
