/*
 * Loading-scene component that shows a tip and frees unused assets and memory. It then loads every
 * name in Scene additively, one after another, and finally switches to the GameStart level or its
 * _Pad variant.
 */
using UnityEngine;
using System.Collections;

public class DataLoading : MonoBehaviour
{
	public SpriteText Tip;
	public string[] Scene;
	public static string LoadingData { get; set; }

    void Start()
    {
    	Tip.Text = TipStringManager.instance.GetTipString();
    	
    	Resources.UnloadUnusedAssets();
		System.GC.Collect();

    	// The coroutine is started by its name as a string, so the method below must keep the name
    	// LoadScene.
    	StartCoroutine( "LoadScene" );
    }
    
    private IEnumerator LoadScene()
    {
    	foreach( string str in Scene )
		{
			AsyncOperation scene = Application.LoadLevelAdditiveAsync( str );
			yield return scene;
		}

		//БтДЩ ХзНКЦЎ ФкЕх
		string level = "GameStart";
		string model = Settings.instance._phoneModel;
		
		// A single phone model string, or the isPad flag in cheat mode, selects the _Pad level.
		// The Contains check stops the suffix from being added twice.
		if(model.Contains("LG-F100"))
			level += "_Pad";

		//Cheat Check
		if(Settings.instance.Cheat)
		{
			//ЦаЕхСЂМг КИРќ
			if(Settings.instance.CheatData.isPad && !level.Contains("Pad"))
				level += "_Pad";
		}
		
		Application.LoadLevelAsync( level );
    }
}
