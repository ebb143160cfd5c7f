/*
 * Shows body text with its animation; Delete destroys the popup.
 */
using UnityEngine;

public class Popup_System : MonoBehaviour 
{
	public	SpriteText	Body;
	
	public void SetPopup(string body)
	{
		Body.Text = body;
		animation.Play();
	}
	
	public void Delete()
	{
		Destroy(gameObject);
	}
}
