/*
 * Relays named animation events from this child object to the OpeningManager on its parent. There
 * is one method per event, and each forwards the call with no arguments.
 */
using UnityEngine;

public class OpeningAniEvent : MonoBehaviour {

    OpeningManager m_OpeningMananager;

	// Use this for initialization
	void Start () 
    {
        // The manager is fetched once in Start, so the parent must already carry an OpeningManager
        // when the first event fires.
        m_OpeningMananager = gameObject.transform.parent.GetComponent<OpeningManager>();
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    void CallKnight_big()
    {
        m_OpeningMananager.CallKnight_Big();
    }

    void CallDragonOut()
    {
        m_OpeningMananager.CallDragonOut();
    }

    void Calltext_help()
    {
        m_OpeningMananager.Calltext_help();
    }

    void CallCameraShake()
    {
        m_OpeningMananager.CallCameraShake();
    }

    void CallDragonMoveRight()
    {
        m_OpeningMananager.CallDragonMoveRight();
    }

    void CallDragonMoveLeft()
    {
        m_OpeningMananager.CallDragonMoveLeft();
    }

    void CallEndOpening()
    {
        m_OpeningMananager.CallEndOpening();
    }
}
