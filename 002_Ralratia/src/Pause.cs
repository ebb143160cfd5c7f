/*
 * Runs the in-game pause menu. OnEnable resets it to the main view and clears Init, so the first
 * Update after each enable hides or locks some settings controls. Later Updates poll any open
 * confirmation popup. MapButton and RestartButton create a Popup_Game from the prefab and place it
 * with SetPopupTransform, and Update acts on the answer and destroys the popup. Button_Setting,
 * Button_Tip and Button_About swap the main menu for one sub-panel by moving that panel forward in
 * z, and BackButton undoes all of them.
 */
using UnityEngine;

public class Pause : MonoBehaviour {

    /// <summary>
    /// Backdrop behind confirmation popups: it moves to z -20 while a popup is open and back to z 0
    /// when the popup closes or Back is pressed.
    /// </summary>
    public GameObject BG_Popup;
    /// <summary>
    /// Instantiated once for each retry or give-up confirmation, and it must hold a Popup_Game
    /// among its children.
    /// </summary>
    public GameObject Popup_Game_Prefab;

    public GameObject Button_Menu;
    public GameObject Button_Resume;
    public GameObject Button_Retry;
    public GameObject Button_Back;

    public GameObject Menu;
    public GameObject Setting;
    /// <summary>
    /// Option, Tip and About are never deactivated here: they are shown by moving them to z -30 and
    /// hidden by moving them back to z 1000.
    /// </summary>
    public GameObject Option;
    public GameObject Tip;
    public GameObject Backup;
    public GameObject Push;
    /// <summary>
    /// Hidden on the first frame when the iOS model name contains Pad or Pod.
    /// </summary>
    public GameObject Vibretor;
    public GameObject About;

    /// <summary>
    /// Set by SetPopupTransform and cleared when Update disposes of the answered popup.
    /// </summary>
    public bool IsPopup;
    /// <summary>
    /// Only one popup is polled per frame, and while RetryPopup exists, MapPopup is not checked.
    /// </summary>
    private GameObject RetryPopup;
    private GameObject MapPopup;

    /// <summary>
    /// Records which sub-panel is open, and BackButton resumes the BGM only when it is Option.
    /// </summary>
    private Ralratia.Setting_State state;

    /// <summary>
    /// Cleared on every OnEnable so that the one-time setup in Update runs again each time the menu
    /// is shown.
    /// </summary>
    private bool Init;

    void Awake()
    {

    }
    
    // Use this for initialization  
    void Start()
    {

    }

    /// <summary>
    /// Each time the menu is enabled it returns to the main view, with the Back button hidden and
    /// no popup flagged.
    /// </summary>
    void OnEnable()
    {
        state = Ralratia.Setting_State.Menu;

        Button_Back.SetActiveRecursively(false);

        IsPopup = false;
        Init = false;      
    }

    // Update is called once per frame
    void Update()
    {
        // 최초 진행일 경우
        if (!Init)
        {
            // Set first so that this block runs only once per enable.
            Init = true;

            if (Settings.instance._vendor == Ralratia.Vendor.iOS)
            {
                if (Settings.instance._phoneModel.Contains("Pad") || Settings.instance._phoneModel.Contains("Pod"))
                {
                    Vibretor.SetActiveRecursively(false);
                }
            }

            // Backup and Push are forced into a fixed display state and made non-interactive.
            Backup.GetComponent<UIButton>().SetState(3);
            Backup.GetComponent<UIButton>().controlIsEnabled = false;

            Push.GetComponent<UIStateToggleBtn>().SetState(2);
            Push.GetComponent<UIStateToggleBtn>().controlIsEnabled = false;


        }

        
        // Polls the open popup until its Popup_Game sets Delete, then reads the choice, destroys
        // the popup and clears IsPopup.
        if (RetryPopup != null)
        {
            if (RetryPopup.GetComponentInChildren<Popup_Game>().Delete)
            {
                // A NO result restarts the stage through StageGameManager, and any other result
                // only moves the backdrop back to z 0.
                if (RetryPopup.GetComponentInChildren<Popup_Game>().Result == Ralratia.Popup_Result.NO)
                {
                    StageGameManager.instance.RestartButton();
                }
                else
                {
                    BG_Popup.transform.localPosition = new Vector3(0f, 0f, 0f);
                }

                Destroy(RetryPopup);
                RetryPopup = null;

                IsPopup = false;
            }

            // Returns even while the popup is still open, so nothing below runs that frame.
            return;
        }

        if (MapPopup != null)
        {
            if (MapPopup.GetComponentInChildren<Popup_Game>().Delete)
            {
                // A NO result leaves for the map through GameManager, and any other result only
                // resets the backdrop.
                if (MapPopup.GetComponentInChildren<Popup_Game>().Result == Ralratia.Popup_Result.NO)
                {
                    GameManager.instance.MapButton();
                }
                else
                {
                    BG_Popup.transform.localPosition = new Vector3(0f, 0f, 0f);
                }

                Destroy(MapPopup);
                MapPopup = null;

                IsPopup = false;
            }

            return;
        }

    }

    /// <summary>
    /// Opens the give-up confirmation, whose answer Update handles later.
    /// </summary>
    public void MapButton()
    {
        SFXManager.instance.PlaySound((int)SFXList.SFX_Select);

        MapPopup = Instantiate(Popup_Game_Prefab) as GameObject;

        // The body text joins the two strings with a space, and the title comes from Head_GiveUp.
        string message = StringManager.instance.GetString(Ralratia.StringNum.Stage_GiveUp) + " " + StringManager.instance.GetString(Ralratia.StringNum.Select_GiveUp);

        MapPopup.GetComponentInChildren<Popup_Game>().SetPopup(StringManager.instance.GetString(Ralratia.StringNum.Head_GiveUp),
                                                             message,
                                                             Ralratia.Popup_Type.SELECT);
        SetPopupTransform(MapPopup);
    }



    /// <summary>
    /// Follows the same flow as MapButton for the retry confirmation, stored in RetryPopup.
    /// </summary>
    public void RestartButton()
    {
        SFXManager.instance.PlaySound((int)SFXList.SFX_Select);

        string message = StringManager.instance.GetString(Ralratia.StringNum.Stage_Retry) + " " + StringManager.instance.GetString(Ralratia.StringNum.Select_Retry);

        RetryPopup = Instantiate(Popup_Game_Prefab) as GameObject;

        RetryPopup.GetComponentInChildren<Popup_Game>().SetPopup(StringManager.instance.GetString(Ralratia.StringNum.Head_Retry),
                                                              message,
                                                              Ralratia.Popup_Type.SELECT);


        SetPopupTransform(RetryPopup);
    }

    /// <summary>
    /// Returns from any sub-panel to the main menu. It restores the menu and its buttons, pushes
    /// every panel back to z 1000, resumes BGM only when leaving settings, and reapplies the SFX
    /// mute.
    /// </summary>
    public void BackButton()
    {

        BG_Popup.transform.localPosition = new Vector3(0f, 0f, 0f);

        Menu.SetActiveRecursively(true);

        Button_Menu.SetActiveRecursively(true);
        Button_Resume.SetActiveRecursively(true);

        // Button_Retry is null-checked wherever it is used, so it can be left unassigned.
        if (Button_Retry != null)
        {
            Button_Retry.SetActiveRecursively(true);
        }
        Button_Back.SetActiveRecursively(false);

        Vector3 localPos;

		localPos = Option.transform.localPosition;
		localPos.z = 1000f;
		Option.transform.localPosition = localPos;

		localPos = Tip.transform.localPosition;
		localPos.z = 1000f;
		Tip.transform.localPosition = localPos;

		localPos = Backup.transform.localPosition;
		localPos.z = 1000f;
		Backup.transform.localPosition = localPos;

		localPos = About.transform.localPosition;
		localPos.z = 1000f;
		About.transform.localPosition = localPos;


		if (state == Ralratia.Setting_State.Option)
		{
			BGMManager.instance.Continue();
		}

		// An SFX value of 0 or below mutes and any positive value unmutes; for example, 0 gives
		// Mute true.
		PlaySFXManager.instance.Mute = (MyInfo.instance.SFX > 0) ? false : true;
    }



    /// <summary>
    /// Shared placement for both confirmation popups: it flags IsPopup, puts the backdrop at z -20,
    /// parents the popup under this object, then sets the popup's scale and z.
    /// </summary>
    private void SetPopupTransform(GameObject popup)
    {
        IsPopup = true;

        BG_Popup.transform.localPosition = new Vector3(0f, 0f, -20f);


        string model = Settings.instance._phoneModel;

        // The popup is parented before its scale and position are set, so both values are local to
        // the pause object.
        popup.transform.parent = this.transform;

        /*
		iphone4s + (bx/Normal)
		
		480.0 * 320.0 (3.0 : 2.0)
		Length Per Inch 3.26
		LG-F100L + (LG/Galaxy)

		1280.0 * 720.0 (16.0 : 9.0)
		Length Per Inch 4.6
        */

        if (model.Contains("LG-F100"))
        {
            // Models whose name contains LG-F100 get 0.9 scale, and all others get 1.
            popup.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
        }
        else
        {
            popup.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        // z -25 places the popup 5 units beyond the backdrop's -20.
        popup.transform.localPosition = new Vector3(0f, 0f, -25f);
    }


    // Setting
    public void Button_Setting()
    {
        // Opening settings pauses the BGM, and because state becomes Option, BackButton resumes
        // it.
        BGMManager.instance.Pause();

        state = Ralratia.Setting_State.Option;
        Menu.SetActiveRecursively(false);

        Button_Menu.SetActiveRecursively(false);
        Button_Resume.SetActiveRecursively(false);
         
        if (Button_Retry != null)
        {
            Button_Retry.SetActiveRecursively(false);
        }

        Button_Back.SetActiveRecursively(true);

        Vector3 localPos;
        // The panel is shown by pulling it to z -30, and BackButton sends it back to z 1000.
        localPos = Option.transform.localPosition;
        localPos.z = -30f;
        Option.transform.localPosition = localPos;
    }


    // Tip, Back Button

    public void Button_Tip()
    {
        // Same pattern as Button_Setting for the Tip panel, without touching the BGM.
        state = Ralratia.Setting_State.Tip;

        Menu.SetActiveRecursively(false);

        Button_Menu.SetActiveRecursively(false);
        Button_Resume.SetActiveRecursively(false);
        
        if (Button_Retry != null)
        {
            Button_Retry.SetActiveRecursively(false);
        }

        Button_Back.SetActiveRecursively(true);

        Vector3 localPos;
        localPos = Tip.transform.localPosition;
        localPos.z = -30f;
        Tip.transform.localPosition = localPos;
    }

	
    // About, Back Button

    public void Button_About()
    {
        // Same pattern again for the About panel.
        state = Ralratia.Setting_State.About;

        Menu.SetActiveRecursively(false);

        Button_Menu.SetActiveRecursively(false);
        Button_Resume.SetActiveRecursively(false);
        
        if (Button_Retry != null)
        {
            Button_Retry.SetActiveRecursively(false);
        }
        Button_Back.SetActiveRecursively(true);

        Vector3 localPos;
        localPos = About.transform.localPosition;
        localPos.z = -30f;
        About.transform.localPosition = localPos;
    }
	/// <summary>
	/// Sets only the backdrop's z, keeping it at x 0 and y 0.
	/// </summary>
	public void SetBGPopupPosZ(float fPos )
	{
		BG_Popup.transform.localPosition = new Vector3(0f, 0f, fPos );
	}


}
