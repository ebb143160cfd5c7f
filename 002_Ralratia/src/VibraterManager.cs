using UnityEngine;

/// <summary>
/// Kept across scene loads; the static instance refers to whichever object ran Awake last.
/// </summary>
public class VibraterManager : MonoBehaviour {
	public static VibraterManager instance = null;
	bool _off = false;
	public bool Off{ get { return _off; } set { _off = value;} }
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
		if(!_off) return;
		iPhoneUtils.Vibrate(); 
	}
}
