using UnityEngine;

public class StageSelectAni : MonoBehaviour {
	
	
	public StageSelect _StageSelect;
	
	/// <summary>
	/// Clears StageSelect's ScrollAni flag and enables SelectArea once scrolling ends.
	/// </summary>
	public void Event_ScrollAniEnd()
	{
		_StageSelect.ScrollAni = false;
		_StageSelect.SelectArea.active = true;
	}
	
	public void Event_StageAniEnd()
	{
		_StageSelect.StageAni = false;
	}
}
