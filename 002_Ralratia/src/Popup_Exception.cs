/*
 * Error popup on top of Popup_Global. SetPopup fills the head and body, sets up the buttons by
 * type and records whether the yes button should exit. The yes button then either ends the game,
 * or sets a YES result, marks the popup for deletion and plays a sound.
 */
using UnityEngine;
using Ralratia;

public class Popup_Exception : Popup_Global
{
    private bool Exit = false;

    public override void Start()
    {
        SetButtonControlls(true);
    }

    public void SetPopup(string head, string body, Popup_Type type, bool exit)
    {
        InitButton(type);
        Head.Text = head;
        Body.Text = Color.black + body;
        Exit = exit;
    }

    public virtual void YesButton()
    {
        if (Exit)
        {
            RalratiaADBinding.GameExit();
        }
        else
        {
            Result = Popup_Result.YES;
            Delete = true;
            SFXManager.instance.PlaySound((int)SFXList.SFX_Move);
        }
    }
}
