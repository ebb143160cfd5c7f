using UnityEngine;

/// <summary>
/// Forwards the camera shake event to the OpeningManager on its parent. The parent must have one.
/// </summary>
public class dragon : MonoBehaviour {

    OpeningManager m_OpeningMananager;

	// Use this for initialization
	void Start () 
    {
        m_OpeningMananager = gameObject.transform.parent.GetComponent<OpeningManager>();
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    void CallCameraShake()
    {
        m_OpeningMananager.CallCameraShake();
    }
}
