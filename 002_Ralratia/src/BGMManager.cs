/*
 * Plays one background music track at a time on the required AudioSource, loading clips by name
 * from Resources under "Musics/". It lives across scene loads as a static singleton. Two indices
 * drive it: _bgmNum is the track last requested and _playNum is the track actually loaded. While
 * muted, Play only records the request, so Continue can load it later.
 */
using UnityEngine;

[RequireComponent (typeof(AudioSource))]
public class BGMManager : MonoBehaviour {
	public static BGMManager instance = null;
	public string[] MusicList;
	private bool _mute;
	private int _playNum;
	private bool _loop;
	/// <summary>
	/// -1 means no track is requested; Stop resets both indices to it.
	/// </summary>
	private int _bgmNum = -1;
	
	public bool Mute {
		get
		{
			return _mute;
		}
		set
		{
			_mute = value;
			RefreshMute();
		}
	}
	
	public int BGMNum {
		get
		{
			return _bgmNum;
		}
		set
		{
			_bgmNum = value;
		}
	}
	
	void Awake(){
		instance = this;
		useGUILayout = false;
		DontDestroyOnLoad(this);
		if(MyInfo.instance.BGM > 0)
		{
			Mute = false;
		}
		else
		{
			Mute = true;
		}
	}
	// Use this for initialization
	void Start () {
		_playNum = -1;
		RefreshMute();
	}
	
	public void Play(int i, bool loop = true)
	{
		// Requesting the track already requested is a no-op, so the music is not restarted.
		if(_bgmNum == i)
		{
			return;
		}
		
		_bgmNum = i;
		_loop = loop;
		// While muted, no clip is loaded and _playNum keeps its old value, which lets Continue see
		// that the loaded clip is stale.
		if(_mute)
		{
			return;
		}
		
		_playNum = i;
		AudioClip clip = Resources.Load ("Musics/" + MusicList[i]) as AudioClip;
		audio.clip = clip;
		audio.loop = loop;
		audio.Play ();
	}
	
	public void Continue()
	{
		if(_mute)
		{
			// Muted with the requested track already loaded: Stop halts it and also clears both
			// indices.
			if(_playNum == _bgmNum)
			{
				Stop ();
			}
			return;
		}
		
		// Example: while muted, Play(3) leaves _bgmNum 3 and _playNum -1. After unmuting, Continue
		// sets _bgmNum to -1 so Play's duplicate check passes, then loads track 3 with the stored
		// loop flag.
		if (_playNum != _bgmNum)
		{
			int num = _bgmNum;
			_bgmNum = -1;
			Play(num, _loop);
		}
		else
		{
			audio.Play ();
		}
	}
	
	public void Pause()
	{
		if(audio.isPlaying)
		{
			audio.Pause ();
		}
	}
	
	public void Stop()
	{
        if(audio.isPlaying)
        {
		    audio.Stop ();
        }
		_bgmNum = -1;
		_playNum = -1;
		_loop = false;
	}
	
	public void RefreshMute()
	{
		audio.mute = _mute;
	}
}
