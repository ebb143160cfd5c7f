/*
 * MenuButton opens a select-type Popup_Global as an exit prompt and locks input through
 * InputManager. Update then polls each frame, and once the popup's Delete flag is set it destroys
 * the popup and loads the Main scene asynchronously.
 */
using UnityEngine;
using Ralratia;

public class MemTest : MonoBehaviour
{
	Object Popup_Global_Prefab = null;
	GameObject ExitPopup;


	void Awake()
	{
	}


	void Start()
	{
	}

	void Update()
	{
		if (this.ExitPopup != null)
		{
			if (this.ExitPopup.GetComponentInChildren<Popup_Global>().Delete == true)
			{
				DestroyImmediate(this.ExitPopup);

				Utils.LoadLevelAsync("Main");
			}

			return; // 종료확인 중이면 매 프레임마다 체크할 필요 없다.
		}
	}

	public void CreateExitPopup()
	{
		this.Popup_Global_Prefab = Resources.Load("Popup_Global");
		this.ExitPopup = Instantiate(this.Popup_Global_Prefab) as GameObject;
		this.ExitPopup.GetComponentInChildren<Popup_Global>().SetPopup(string.Empty, string.Empty, Popup_Type.SELECT);
		this.ExitPopup.transform.parent = transform;
		this.ExitPopup.transform.localScale = new Vector3(1, 1, 1);
		this.ExitPopup.transform.localPosition = new Vector3(0.0f, 0.0f, -180.0f);

		InputManager.instance.Locked = true;

		// Only the instance is kept; the prefab reference is dropped after instantiation.
		this.Popup_Global_Prefab = null;
	}

	public void MenuButton()
	{
		CreateExitPopup();
	}
}
