/*
 * Global sound-effect player kept across scene loads. In Awake, each clip in Sounds gets its own
 * child GameObject with an AudioSource. SoundNums maps each Sounds index to that source's SFXList
 * index, so PlaySound(n) plays Sounds[n]. Play and the other index-based calls take SFXList
 * indices directly. Mute is seeded from MyInfo.SFX.
 */
using UnityEngine;
using System.Collections.Generic;

public class SFXManager : MonoBehaviour {
	private bool _mute;
	
	public static SFXManager instance = null;
	public List<AudioSource> SFXList;
	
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
	
	public AudioClip[] Sounds;
	/// <summary>
	/// Key is the Sounds index and value is the SFXList index. Example: Sounds [a, null, b] with an
	/// empty SFXList gives {0: 0, 2: 1}, so PlaySound(1) does nothing.
	/// </summary>
	private Dictionary<int, int> SoundNums = new Dictionary<int, int>();
	
	// Use this for initialization
	void Awake () {
		instance = this;
		useGUILayout = false;
		DontDestroyOnLoad(this);
		if(MyInfo.instance.SFX > 0)
		{
			Mute = false;
		}
		else
		{
			Mute = true;
		}

		int num;
		for(int i = 0; i < Sounds.Length; i++)
		{
			num = AddSFX(Sounds[i]);
			if (num >= 0)
			{
				SoundNums.Add(i, num);
			}
		}
	}
	
	// Use this for initialization
	void Start () {
		RefreshMute();
	}
	
	public int AddSFX(AudioClip clip)
	{
		if(clip == null)
		{
			return -1;
		}
		
		// Parenting under this object keeps the child with it across scene loads, and the child is
		// named after its clip.
		GameObject go = new GameObject();
		AudioSource audiosource = go.AddComponent<AudioSource>();
		go.name = clip.name;
		go.transform.parent = transform;
		audiosource.clip = clip;
		audiosource.playOnAwake = false;
		SFXList.Add(audiosource);
		return (SFXList.Count - 1);
	}
	
	public void Play(int i, bool loop = false)
	{
		if(Mute)
		{
			return;
		}
		if(SFXList[i].isPlaying == false)
		{
			SFXList[i].loop = loop;
			SFXList[i].Play();
		}
	}
	
	public void Continue(int i)
	{
		SFXList[i].Play ();
	}
	
	public void Pause(int i)
	{
		if(SFXList[i].isPlaying)
		{
			SFXList[i].Pause();
		}
	}
	
	public void Stop(int i)
	{
		if(SFXList[i].isPlaying)
		{
			SFXList[i].Stop();
		}
	}
	
	public bool IsPlaying(int i)
	{
		return SFXList[i].isPlaying;
	}
	
	public void RefreshMute()
	{
		foreach(AudioSource source in SFXList)
		{
			source.mute = Mute;
		}
	}
	
	public void PlaySound(int num)
	{
		// Besides the Mute check inside Play, this also returns early when the saved SFX setting
		// is exactly zero.
		if (MyInfo.instance.SFX == 0)
		{
			return;
		}
		
		if(SoundNums.ContainsKey(num))
		{
			// Missing keys are skipped, so an unknown or null-clip sound number is silently
			// ignored.
			SFXManager.instance.Play(SoundNums[num], false);
		}
	}
}
