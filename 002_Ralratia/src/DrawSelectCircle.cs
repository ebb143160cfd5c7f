/*
 * Marker that follows the selected unit 5 units up and three times the unit's x scale to the left,
 * at z 99. After each SetCharacter it grows in x from 0 to full width.
 */
using UnityEngine;

public class DrawSelectCircle : MonoBehaviour {
	private Unit	_selectedCharacter;
	private float	_scale;

	/// <summary>
	/// Has no effect until SetCharacter has given it a unit.
	/// </summary>
	public bool	Enable {
		set {
			if(_selectedCharacter!=null) {
				if(renderer.enabled != value) {
					renderer.enabled = value;
				}
			}
		}
	}

	void Start () {
		renderer.enabled		= false;
	}

	void Update() {
		if(GameManager.instance.GamePause)
		{	return;	}

		if(renderer.enabled) {
			if(_scale < 1f) {
				// Grows by 8 per second, so reaching full width takes one eighth of a second; at a
				// deltaTime of 0.05 the scale goes 0.4, 0.8, then clamps at 1.
				_scale					+= 8f * Time.deltaTime;

				if (_scale > 1f) {
					_scale	= 1f;
				}
				transform.localScale	= new Vector3(_scale, 1f, 1f);
			}
		
			transform.localPosition	= new Vector3(_selectedCharacter.transform.localPosition.x - 3f * _selectedCharacter.transform.localScale.x, 
												   _selectedCharacter.transform.localPosition.y + 5f,
												   99f											);
		}
	}

	public void SetCharacter (Unit selectedCharacter) {
		_selectedCharacter			= selectedCharacter;
		
		_scale						= 0f;
		
		transform.localScale		= new Vector3(_scale, 1f, 1f);
		transform.localPosition		= new Vector3(_selectedCharacter.transform.localPosition.x - 3f * _selectedCharacter.transform.localScale.x, 
												  _selectedCharacter.transform.localPosition.y + 5f,
												  99f											);
		
		if(!renderer.enabled) {
			renderer.enabled		= true;
		}
	}

}
