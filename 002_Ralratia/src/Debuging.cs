/*
 * Persists across scenes and shows Val in its text every frame.
 */
using UnityEngine;

public class Debuging : MonoBehaviour {
		
	public  GUIText	text;
	public 	float 	Val;

	void  	Awake () {
		DontDestroyOnLoad(this);
	}

	void	Update() {
		text.text	= "Debug : " + Val;
	}			
}
