/*
 * Turns device touches, or the left mouse button on other platforms, into one stream of down,
 * move, up and cancel events keyed by finger id. The mouse always uses id 0. _activeIDs keeps the
 * latest TouchInfo per finger between frames. Update uses it to fill in missing phases, so
 * subscribers get a down before any move, up or cancel for an id, and an up before a repeated
 * down. Positions are converted to a screen-centred space scaled by MultiResolution, and
 * GetRay(Vector2) converts back. Locked skips Update entirely, and ClearEvent drops every
 * subscriber.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputManager : MonoBehaviour
{
	public static InputManager instance = null;
	
	public delegate void TouchHandler(int fingerId, TouchInfo touch);
	public event TouchHandler touchDown;
	public event TouchHandler touchMove;
	public event TouchHandler touchUp;
	public event TouchHandler touchCancel;
	
	public bool Locked { get; set; }

	private bool _isMouseDown;
	/// <summary>
	/// Maps each finger id to its last TouchInfo. GetTouchInfo and GetRay(int) throw
	/// KeyNotFoundException for an id that is not currently down.
	/// </summary>
	private Dictionary<int, TouchInfo> _activeIDs = new Dictionary<int, TouchInfo>();
	private Vector3 _oldMousePosition;
	
	public struct TouchInfo
	{
		public float _deltaTime;
		public Vector2 _position;
		public Vector3 _origPosition;
		public int _tapCount;
		
		public TouchInfo(Touch touch)
		{
			_deltaTime = touch.deltaTime;
			_tapCount = touch.tapCount;

			// _origPosition keeps raw screen pixels with z 0, which is what ScreenPointToRay
			// expects.
			_origPosition = new Vector3(touch.position.x, touch.position.y, 0.0f);
			
			// Example: on a 960x640 screen, a touch at (480, 320) becomes (0, 0) and one at (960,
			// 640) becomes (480, 320), before scaling by the width and height ratios.
			_position = touch.position - new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
			_position.x *= Ralratia.MultiResolution.instance.OrigRatioWidth;
			_position.y *= Ralratia.MultiResolution.instance.OrigRatioHeight;
		}
		
		/// <summary>
		/// Mouse input has no delta time or tap count, so both are zero.
		/// </summary>
		public TouchInfo(Vector3 position)
		{
			_deltaTime = 0;
			_tapCount = 0;
			
			_origPosition = position;

			_position = new Vector2(_origPosition.x, _origPosition.y) - 
					    new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
			_position.x *= Ralratia.MultiResolution.instance.OrigRatioWidth;
			_position.y *= Ralratia.MultiResolution.instance.OrigRatioHeight;
		}
	}
	
	public TouchInfo GetTouchInfo(int fingerId)
	{
		return _activeIDs[fingerId];
	}
	
	public Ray GetRay(int fingerId)
	{
		return Camera.mainCamera.ScreenPointToRay(_activeIDs[fingerId]._origPosition);
	}
	
	/// <summary>
	/// Inverse of the constructor mapping: scales by the reverse ratios, then shifts by half the
	/// screen. The compound assignments change only the local copy, because Vector2 is a struct.
	/// </summary>
	public Ray GetRay(Vector2 position)
	{
		Vector3 newPosition = Vector3.zero;
		newPosition.x = position.x *= Ralratia.MultiResolution.instance.ReverseOrigRatioWidth;
		newPosition.y = position.y *= Ralratia.MultiResolution.instance.ReverseOrigRatioHeight;
		
		newPosition += new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0.0f);
		
		return Camera.mainCamera.ScreenPointToRay(newPosition);
	}
		
	void Awake()
	{
		instance = this;
		useGUILayout = false;
		DontDestroyOnLoad(this);
		Locked = false;
	}
	
	void Update()
	{	
		if (Locked)
		{
			return;
		}
		
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (Input.touchCount > 0)
			{
				foreach (var touch in Input.touches)
				{
					switch(touch.phase)
					{
					case TouchPhase.Began:
						TouchInfo beganInfo = new TouchInfo(touch);
						// A Began for a finger that is still recorded means its end was never
						// seen, so an up is sent first and handlers never see two downs in a row.
						if (_activeIDs.ContainsKey(touch.fingerId))
						{
							if (touchUp != null)
							{
								touchUp(touch.fingerId, beganInfo);
							}
							_activeIDs.Remove(touch.fingerId);
						}
						_activeIDs.Add(touch.fingerId, beganInfo);
						if (touchDown != null)
						{
							touchDown(touch.fingerId, beganInfo);
						}
						break;
					case TouchPhase.Moved:
						TouchInfo moveInfo = new TouchInfo(touch);
						// A finger first seen in a later phase, such as one pressed while Locked,
						// gets a synthetic down before its move.
						if (!_activeIDs.ContainsKey(touch.fingerId))
						{
							_activeIDs.Add(touch.fingerId, moveInfo);
							if (touchDown != null)
							{
								touchDown(touch.fingerId, moveInfo);
							}
						}
						_activeIDs[touch.fingerId] = moveInfo;
						if (touchMove != null)
						{
							touchMove(touch.fingerId, moveInfo);
						}
						break;
					case TouchPhase.Ended:
						TouchInfo endInfo = new TouchInfo(touch);
						if (!_activeIDs.ContainsKey(touch.fingerId))
						{
							_activeIDs.Add(touch.fingerId, endInfo);
							if (touchDown != null)
							{
								touchDown(touch.fingerId, endInfo);
							}
						}
						if (touchUp != null)
						{
							touchUp(touch.fingerId, endInfo);
						}
						// The entry is removed only after the up handlers run, so during touchUp
						// they can still look the id up.
						_activeIDs.Remove(touch.fingerId);
						break;
					case TouchPhase.Canceled:
						TouchInfo cancelInfo = new TouchInfo(touch);
						if (!_activeIDs.ContainsKey(touch.fingerId))
						{
							_activeIDs.Add(touch.fingerId, cancelInfo);
							if (touchDown != null)
							{
								touchDown(touch.fingerId, cancelInfo);
							}
						}
						if (touchCancel != null)
						{
							touchCancel(touch.fingerId, cancelInfo);
						}
						_activeIDs.Remove(touch.fingerId);
						break;
					}
				}
			}			
		}
		else
		{
			// Stationary touches produce no event. The mouse branches handle press, release and
			// drag as mutually exclusive cases in each frame.
			if (Input.GetMouseButtonDown(0))
			{
				TouchInfo info = new TouchInfo(Input.mousePosition);
				if (_activeIDs.ContainsKey(0))
				{
					if (touchUp != null)
					{
						touchUp(0, info);
					}
					_activeIDs.Remove(0);
				}
				_activeIDs.Add(0, info);
				if (touchDown != null)
				{
					touchDown(0, info);
				}
				
				_isMouseDown = true;
				_oldMousePosition = Input.mousePosition;
			}
			else if (Input.GetMouseButtonUp(0))
			{
				TouchInfo info = new TouchInfo(Input.mousePosition);
				if (!_activeIDs.ContainsKey(0))
				{
					_activeIDs.Add(0, info);
					if (touchDown != null)
					{
						touchDown(0, info);
					}
				}
				if (touchUp != null)
				{
					touchUp(0, info);
				}
				_activeIDs.Remove(0);
				_isMouseDown = false;
			}
			else if (_isMouseDown && _oldMousePosition != Input.mousePosition)
			{
				_oldMousePosition = Input.mousePosition;
				TouchInfo info = new TouchInfo(Input.mousePosition);
				if (!_activeIDs.ContainsKey(0))
				{
					_activeIDs.Add(0, info);
					if (touchDown != null)
					{
						touchDown(0, info);
					}
				}
				_activeIDs[0] = info;
				if (touchMove != null)
				{
					touchMove(0, info);
				}
			}
		}
	}

	public void ClearEvent()
	{
		touchDown = null;
		touchMove = null;
		touchUp = null;
		touchCancel = null;
	}
}
