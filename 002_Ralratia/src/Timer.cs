/*
 * Measures seconds since Start using Unity's Time.time, so it follows scaled game time. Pause and
 * Continue work by shifting the start time, and DeltaTime reports the time since its previous
 * read.
 */
using UnityEngine;

public class Timer {
	
	private float _startTime;
	public float CurrentTime
	{
		// Before Start, and after Stop, the start time is 0, so this returns the full Time.time.
		get { return Time.time - _startTime; }		
	}
	
	private float _lastTime;
	
	public float DeltaTime
	{
		get
		{
			float deltatime = CurrentTime - _lastTime;
			// Reading the value changes state, so a second read in the same frame returns 0.
			_lastTime = CurrentTime;
			return deltatime;
		}
	}
	
	private float _pausedTime;
	
	private bool _isStarted;
	public bool IsStarted
	{
		get { return _isStarted; }
	}
	
	public Timer()
	{
		_startTime = 0;
		_lastTime = 0;
	}

	public void Start()
	{
		_startTime		= Time.time;
		_lastTime		= 0;
		_isStarted		= true;
	}
	
	public void Pause()
	{
		_pausedTime 	= CurrentTime;
		_isStarted 		= false;
	}
	
	public void Continue()
	{
		// The start moves forward by the paused span: paused at 5 s and resumed when CurrentTime
		// reads 8, the start shifts by 3, so CurrentTime reads 5 again.
		float startTime 	= CurrentTime - _pausedTime;
		_startTime 		   += startTime;
		_lastTime			= CurrentTime;
		_isStarted			= true;
	}	
	
	// Stop후에 측정된 시간을 다시 0으로 맞춘다.
	public void Restart()
	{
		// Unlike Start, this leaves _isStarted as it was.
		_startTime		= Time.time;
		_lastTime		= 0;
	}	
	
	public float Stop()
	{
		_isStarted 	= false;
		float time 	= CurrentTime;
		_startTime 	= 0;
		_lastTime	= 0;
		return time;
	}	

	public void ModifyStartTime(float val)
	{
		_startTime += val;
	}
}
