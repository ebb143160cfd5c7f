using UnityEngine;
using Ralratia;

/// <summary>
/// Keeps an integer Status mirrored into the UIStateToggleBtn on the same object, where it selects
/// the toggle state. Awake applies the value set in the inspector, and SetStatus updates both the
/// field and the button.
/// </summary>
public class StageInfo : MonoBehaviour {
	
	public int Status;
	
	public int Level;
	
	public int[] Mosterinfo;
	
	public GameObject LevelInfoPrefab;
	private GameObject LevelInfo;
	// Use this for initialization
	void Awake () 
	{
		GetComponent<UIStateToggleBtn>().SetToggleState(Status);
	}
	
	void OnDestroy()
	{
		
	}
	
	public int GetStatus()
	{
	 	return Status;	
	}
	
	public void SetStatus(int val)
	{
		Status = val;
		GetComponent<UIStateToggleBtn>().SetToggleState(Status);		
	}
	
	public void SetLevelInfo(GameObject levelonfo)
	{
	}
}
