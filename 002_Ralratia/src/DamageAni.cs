/*
 * Forwards the damage animation's end event to its DrawDamage.
 */
using UnityEngine;

public class DamageAni : MonoBehaviour {
	public DrawDamage _Damage;
	
	public void Event_End_Damage()
	{
		_Damage.Event_End_Damage();
	}
}
