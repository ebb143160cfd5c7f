/*
 * Popup that fills an extra text field, then shows the base body.
 */
using UnityEngine;

public class Popup_Wave : Popup_System {
	
    public SpriteText Now;
    
    public void SetPopup(string body, string now)
    {
        Now.Text = now;
        SetPopup(body);
    }
}
