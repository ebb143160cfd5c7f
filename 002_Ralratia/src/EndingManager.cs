/*
 * Runs the ending scene. On Awake it stops the shared background music. Start may play the ending
 * track, moves a firework object to a random spot every 1.2 seconds, and schedules the end for 10
 * seconds later. The end can also come sooner through the skip handler or the Android back key. It
 * fades an overlay to opaque over about four seconds and then loads the Shop scene.
 * m_bStartFadeScreen is the single switch between the waiting phase and the fade phase.
 */
using UnityEngine;

using Ralratia;

public class EndingManager : MonoBehaviour {

    public GameObject m_FireWork;
    public GameObject m_FadeScreen;
    public GameObject m_EndingBGM;

	Vector3 m_vPos = new Vector3();
    Color m_FadeColor;
    float m_fTime = 0.0f;
    bool m_bStartFadeScreen = false;

    void Awake() {
        BGMManager.instance.Stop();
    }

	// Use this for initialization
	void Start () 
    {
        // The ending track plays only when the BGM setting is exactly 1; any other value leaves
        // the scene silent.
        if (MyInfo.instance.BGM == 1)
            m_EndingBGM.audio.Play();
        m_bStartFadeScreen = false;

        m_FadeColor = new Color();
        m_FadeColor.r = 0.0f;
        m_FadeColor.g = 0.0f;
        m_FadeColor.b = 0.0f;
        m_FadeColor.a = 0.0f;

        MyInfo.instance.ShowEnding++;

        InvokeRepeating("FireWorkControl", 0.0f, 1.2f);

        Invoke("CallEndOpening", 10.0f);
    }
	
	// Update is called once per frame
	void Update () 
    {
        if (m_bStartFadeScreen == true)
        {
            FadeOutScreen();
        }
        else
        {
            if (Settings.instance._vendor == Vendor.Android && Input.GetKeyUp(KeyCode.Escape) == true)
            {
                CallEndOpening();
                return;
            }
        }
	}

    void FadeOutScreen()
    {
        // Dividing by 4 makes alpha climb from 0 to 1 in about four seconds; at 60 fps each frame
        // adds roughly 1/240, or about 0.004.
        m_fTime += Time.deltaTime / 4.0f;
        m_FadeColor.a = Mathf.Lerp(0.0f, 1.0f, m_fTime);

        m_FadeScreen.renderer.material.color = m_FadeColor;
        
        if (m_FadeColor.a >= 1.0f)
        {
            Ralratia.Utils.LoadLevelAsync("Shop");
        }
        
    }

    void SkipButtonEvent()
    {
        CallEndOpening();
    }

    void CallEndOpening()
    {
        // This guard lets the 10-second timer, the skip handler and the back key all call in
        // without restarting the fade or resetting its alpha.
        if (m_bStartFadeScreen == true)
            return;
            
        // The overlay is made fully transparent and moved to z = -500 so the fade starts from a
        // clear screen, and input is locked before the fade begins.
        m_FadeScreen.renderer.material.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        m_FadeScreen.transform.position = new Vector3(0.0f, 0.0f, -500.0f);
        InputManager.instance.Locked = true;
        m_bStartFadeScreen = true;
    }

    void FireWorkControl() {
        m_FireWork.gameObject.SetActive(true);
		// Picks x between -600 and 600 and y between 400 and -400 as the firework's local
		// position, and reactivates the object on each call.
		m_vPos = new Vector3(Random.Range(-600.0f, 600.0f), Random.Range(400.0f, -400.0f), 0.0f);
        m_FireWork.transform.localPosition = m_vPos;
    }
}
