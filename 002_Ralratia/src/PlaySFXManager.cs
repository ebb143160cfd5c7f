/*
 * Scene-local sound player that is not kept across scene loads. AddSFX attaches a new AudioSource
 * to this GameObject for each clip and returns its PlaySFXList index. Callers pass that index to
 * Play, Pause, Stop, Continue and IsPlaying. Mute is seeded from MyInfo.SFX and pushed to every
 * source by RefreshMute.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlaySFXManager : MonoBehaviour {
	public static PlaySFXManager instance = null;
	public List<AudioSource> PlaySFXList;
	private bool _mute;
	private int PlayNum;
	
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
	
	// Use this for initialization
	void Awake () {
		if(MyInfo.instance.SFX > 0)
		{
			Mute = false;
		}
		else
		{
			Mute = true;
		}
		instance = this;
		useGUILayout = false;
	}
	
	// Use this for initialization
	void Start () {
		RefreshMute();
	}
	
	void OnDestroy()
	{
		PlaySFXList.Clear();
	}
	
	/// <summary>
	/// A null clip returns -1 and adds nothing. Sources are only appended, so returned indices stay
	/// valid until OnDestroy clears the list.
	/// </summary>
	public int AddSFX(AudioClip clip)
	{
		if(clip == null)
		{
			return -1;
		}
		AudioSource audiosource = gameObject.AddComponent("AudioSource") as AudioSource;
		audiosource.clip = clip;
		audiosource.playOnAwake = false;
		PlaySFXList.Add(audiosource);
		return (PlaySFXList.Count - 1);
	}
	
	public void Play(int i, bool loop = false)
	{
		// A muted Play does nothing at all, while Continue ignores Mute.
		if(Mute)
		{
			return;
		}
		PlayNum = i;
		// A source that is already playing is left alone, so repeated calls neither restart it nor
		// change its loop flag.
		if(PlaySFXList[i].isPlaying == false)
		{
			PlaySFXList[i].loop = loop;
			PlaySFXList[i].Play();
		}
	}
	
	public void Continue(int i)
	{
		PlaySFXList[i].Play ();
	}
	
	public void Pause(int i)
	{
		if(PlaySFXList[i].isPlaying)
		{
			PlaySFXList[i].Pause();
		}
	}
	
	public void Stop(int i)
	{
		if(PlaySFXList[i].isPlaying)
		{
			PlaySFXList[i].Stop();
		}
	}
	
	public bool IsPlaying(int i)
	{
		return PlaySFXList[i].isPlaying;
	}
	
	public void RefreshMute()
	{
		foreach(AudioSource source in PlaySFXList)
		{
			source.mute = Mute;
		}
	}
}
