using UnityEngine;

/// <summary>
/// Swaps the renderer's shared material to index 0 on select and index 1 on unselect.
/// </summary>
public class SkillInfo : MonoBehaviour 
{
	public Material[] _Materials;
	public string strIcon;
	
	public void SelectSkill()
	{
		renderer.sharedMaterial = _Materials[0];			
	}
	
	public void UnSelectSkill()
	{
		renderer.sharedMaterial = _Materials[1];
	}
}
