/*
 * Scene shown between levels. Awake shows a random tip and drops all input subscribers. Start,
 * guarded by IsLoading so its work runs once, frees unused assets and then picks the target.
 * Menu-type targets store an index in the SelectMenu player pref, then load the Menu scene plus
 * every strSubMenu scene additively. Any other target loads LoadingLevel itself. For certain phone
 * models, and for the cheat pad flag, the "_Pad" variant of a scene is loaded instead.
 */
using UnityEngine;
using System.Collections;

public class Loading : MonoBehaviour {
	public SpriteText Tip;
	public string[] strSubMenu;
	public bool IsLoading;
	
	/// <summary>
	/// Set by the caller before this scene loads; Start reads it and may replace it with
	/// "Opening" or "Tutorial".
	/// </summary>
	public static string LoadingLevel {get;set;}
	
	/// <summary>
	/// Read with Contains in Start, so it must be set before the loading scene starts.
	/// </summary>
	public static string PreviousLevel {get;set;}
	
	void Awake()
	{
		Tip.Text = TipStringManager.instance.GetTipString();
		IsLoading = false;
		
		InputManager.instance.ClearEvent();
		
		string str = Settings.instance._phoneModel;
	}
	
	// Use this for initialization
	void Start ()
	{
		if(IsLoading == false)
		{
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
			IsLoading = true;
			
			// Only the move from GameStart to Main consults the saved slot and its Opening and
			// Tutorial progress.
			if(PreviousLevel.Contains("GameStart") && LoadingLevel.Contains("Main"))
			{
				int SlotNum = PlayerPrefs.GetInt("SelectSlot");
				MyInfo.instance.SlotNum = (byte)SlotNum;
				// A slot that has not seen the Opening plays it first (it goes on to the Tutorial or
				// Main); else a Tutorial value of zero or less sends the entry to Main into the tutorial.
				if(MyInfo.instance.Opening <= 0 || MyInfo.instance.Tutorial <= 0)
				{
					LoadingLevel = MyInfo.instance.Opening <= 0 ? "Opening" : "Tutorial";
					StartCoroutine("LoadScene");
					return;
				}
			}
			
			// Names must match exactly here. The SelectMenu index is 0 for Main, 1 Inventory, 2
			// Shop, 3 SkillTree, 4 Party, and 5 for SelectStage, which falls to the last branch.
			if(LoadingLevel == "Main" || LoadingLevel == "Inventory" || LoadingLevel == "Shop" || LoadingLevel == "SkillTree" || LoadingLevel == "Party" || LoadingLevel == "SelectStage")
			{
				if(LoadingLevel.Contains("Main"))
				{
					PlayerPrefs.SetInt("SelectMenu", 0);
				}
				else if(LoadingLevel.Contains("Inventory"))
				{
					PlayerPrefs.SetInt("SelectMenu", 1);
				}
				else if(LoadingLevel.Contains("Shop"))
				{
					PlayerPrefs.SetInt("SelectMenu", 2);
				}
				else if(LoadingLevel.Contains("SkillTree"))
				{
					PlayerPrefs.SetInt("SelectMenu", 3);
				}
				else if(LoadingLevel.Contains("Party"))
				{
					PlayerPrefs.SetInt("SelectMenu", 4);
				}
				else
				{
					PlayerPrefs.SetInt("SelectMenu", 5);
				}
		
				StartCoroutine("LoadMenu");
			}
			else
			{
				StartCoroutine("LoadScene");
			}
		}
	}
	
	IEnumerator LoadScene() {
		string level;
		level = LoadingLevel;
		string model = Settings.instance._phoneModel;
		// Example: "Main" becomes "Main_Pad". The cheat check below skips names that already
		// contain "Pad", so the suffix is not doubled.
		if(model.Contains("LG-F100"))
		{
			level += "_Pad";
		}
		
		if(Settings.instance.Cheat)
		{
			if(Settings.instance.CheatData.isPad && !level.Contains("Pad"))
			{
				level += "_Pad";
			}
		}
		
        AsyncOperation menuscene = Application.LoadLevelAsync (level);
        yield return menuscene;
    }
	
	IEnumerator LoadMenu() {
		string level;
		level = "Menu";
		string model = Settings.instance._phoneModel;
		if(model.Contains("LG-F100"))
		{
			level += "_Pad";
		}
		
        AsyncOperation menuscene = Application.LoadLevelAsync (level);
		// Each additive sub-menu load is started right after the Menu load is requested, in array
		// order, and suffixed the same way as Menu.
		AsyncOperation[] scene = new AsyncOperation[strSubMenu.Length];
		int i = 0;
		foreach(string str in strSubMenu)
		{
			string strName = str;
			if(model.Contains("LG-F100"))
			{
				strName += "_Pad";
			}
			
			scene[i] = Application.LoadLevelAdditiveAsync(strName);
			i++;
		}
		
		if(scene[strSubMenu.Length - 1].isDone)
		{
			yield return scene[strSubMenu.Length - 1].isDone;
		}
		
		if(Settings.instance.Cheat)
		{
			if(Settings.instance.CheatData.isPad && !level.Contains("Pad"))
			{
				level += "_Pad";
			}
		}
    }
}
