using UnityEngine;

public class Logo_Ani : MonoBehaviour
{
	public Logo logo;

	/// <summary>
	/// Animation event on the logo object, passed to the Logo that loads the next scene.
	/// </summary>
	public void Event_End() // 애니가 끝날떼 콜된다.
	{
		this.logo.Event_End();
	}
}
