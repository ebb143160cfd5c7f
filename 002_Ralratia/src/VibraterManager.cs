/*
 * A singleton that vibrates the device only when On is true. It survives scene loads and
 * deactivates its own GameObject in Awake.
 */
using UnityEngine;

public class VibraterManager : MonoBehaviour {
	public static VibraterManager instance = null;
	bool _on = false;
	public bool On{ get { return _on; } set { _on = value;} }
	// Use this for initialization
	void Awake () {
		instance = this;
		useGUILayout = false;
		DontDestroyOnLoad (this);
		gameObject.active = false;
	}
	void Start () {
	
	}

	public void Play()
	{
		if(!_on) return;
		iPhoneUtils.Vibrate(); 
	}
}
