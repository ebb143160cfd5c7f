/*
 * Holds a Party reference for an animation end event whose handler body is empty.
 */
using UnityEngine;

public class PartyScrollAni : MonoBehaviour {
	
	public Party _Party;
	
	public void Event_AniEnd()
	{
	}
}
