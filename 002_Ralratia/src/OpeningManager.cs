/*
 * Runs the opening cutscene. Animation events call the public Call methods to play the knight,
 * dragon, help-text and camera animations. The second camera shake starts the second music track
 * when BGM is on. CallEndOpening is reached through NextButtonEvent or through Escape on Android.
 * It locks input and starts a fade to black; when the fade completes, the Tutorial scene loads if
 * MyInfo.instance.Tutorial is 0 or less, and Main loads otherwise.
 */
using UnityEngine;

public class OpeningManager : MonoBehaviour {
	
	public GameObject m_waarrghh;
	public GameObject m_dragon;
	public GameObject m_slide_image_2;
	public GameObject m_Knight_big;
	public GameObject m_text_help;
	public GameObject m_FadeScreen;
	public GameObject m_BGM1;
	public GameObject m_BGM2;
	/// <summary>
	/// Counts camera shakes. Below 2 means the first track is the current one, both for pause here
	/// and for resume in the iOS listener.
	/// </summary>
	[HideInInspector]public int shake;
	private Color m_FadeColor;
	private float m_fTime;
	private bool m_bStartFadeScreen;
	
	void Awake()
	{	
		if (MyInfo.instance.BGM == 1)
		{
			m_BGM1.audio.Play();
		}
	}//end void Awake ()
	
	
	void Start () 
	{
		m_bStartFadeScreen = false;
		
		m_FadeColor = new Color(0f, 0f, 0f, 0f);
		// The dragon starts mirrored on x; CallDragonOut sets its scale back to one.
		m_dragon.transform.localScale = new Vector3(-1f, 1f, 1f);
		MyInfo.instance.Opening = 1;
	}//end void Start ()
	
	
	void Update () 
	{	
		if (m_bStartFadeScreen)
		{
			FadeOutScreen();
		}
		else
		{
			if (Settings.instance._vendor == Ralratia.Vendor.Android)
			{
				if (Input.GetKeyUp(KeyCode.Escape))
				{
					CallEndOpening();
					return;
				}
			}
		}
		
	}//end void Update ()
	
	
	public void CallKnight_Big()
	{
		m_Knight_big.animation.Play("Take 001");
	}//end void CallKnight_Big()
	
	
	public void CallDragonOut()
	{
		m_dragon.transform.localScale = Vector3.one;
		m_dragon.transform.parent.transform.localPosition = new Vector3(400f, 0f, 0f);
		m_dragon.animation.Play("Dragon_ani_2");
	}//end void CallDragonOut()
	
	
	public void Calltext_help()
	{
		m_text_help.animation.Play("text_help_Ani01");		
	}//end void Calltext_help()
	
	
	public void CallCameraShake()
	{
		shake++;
		Camera.main.animation.Play("CameraAni01");
		// The second track starts only on exactly the second shake, so later shakes do not restart
		// it.
		if (shake == 2 && MyInfo.instance.BGM == 1)
		{
			m_BGM2.audio.Play();
		}
	}//end void CallCameraShake()
	
	
	public void CallDragonMoveRight()
	{
		m_dragon.transform.parent.animation.Play("DragonMove1");		
	}//end void CallDragonMoveRight()
	
	
	public void CallDragonMoveLeft()
	{
		m_dragon.transform.parent.animation.Play("DragonMove2");		
	}//end void CallDragonMoveLeft()

	
	public void CallEndOpening()
	{
		// Once the fade has started, further calls return here, so the fade is not restarted.
		if (m_bStartFadeScreen) return;
		m_FadeScreen.renderer.material.color = new Color(0f, 0f, 0f, 0f);
		// The fade quad is made fully transparent and moved to z = -500 before the fade begins.
		m_FadeScreen.transform.position = new Vector3(0f, 0f, -500f);
		InputManager.instance.Locked = true;
		m_bStartFadeScreen = true;
	}//end void CallEndOpening()
	
	
	void FadeOutScreen()
	{
		// Dividing deltaTime by 4 makes alpha reach 1 after about four seconds of scaled time; at
		// 30 fps each frame adds about 0.008. Mathf.Lerp clamps its input, so alpha never goes
		// past 1.
		m_fTime += Time.deltaTime / 4f;
		m_FadeColor.a = Mathf.Lerp(0f, 1f, m_fTime);
		m_FadeScreen.renderer.material.color = m_FadeColor;		
		
		if (m_FadeColor.a >= 1f)
		{
			if (MyInfo.instance.Tutorial <= 0)
			{
				Ralratia.Utils.LoadLevelAsync("Tutorial");
			}
			else
			{
				Ralratia.Utils.LoadLevelAsync("Main");
			}
		}
	}//end void FadeOutScreen()
	
	
	void NextButtonEvent()
	{
		CallEndOpening();		
	}//end NextButtonEvent()
	
	
	void OnApplicationPause(bool pause)
	{
		if(pause)
		{
			Time.timeScale = 0.0f;
		}
		else
		{
			Time.timeScale = 0.0f;
			// The shake count decides which of the two tracks is paused.
			if(shake < 2)
			{			
				m_BGM1.audio.Pause();
			}
			else
			{		
				m_BGM2.audio.Pause();
			}
		}
	}
	
}//end public class OpeningManager : MonoBehaviour
