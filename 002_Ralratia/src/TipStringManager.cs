/*
 * Loads localized loading-screen tips into a list in row order and returns one by index or at
 * random. Load runs in Start, after which the GameObject is deactivated. IsLoading makes later
 * Load calls return immediately.
 */
using UnityEngine;
using System.Collections.Generic;

public class TipStringManager : MonoBehaviour {
	public TextAsset StringTipAsset;
	private bool IsLoading;
	
    private List<string> _stringTipTable = new List<string>();
	
	public static TipStringManager instance = null;
	
	// Use this for initialization
	void Awake () {
		instance = this;
		useGUILayout = false;
		IsLoading = false;
		DontDestroyOnLoad(this);
	}
	
	// Use this for initialization
	void Start () {
		Load();
		gameObject.active = false;
	}
	
	public bool Load()
	{
		if(IsLoading == false)
		{	
	        Ralratia.ExcelReader Table = new Ralratia.ExcelReader();
	        
	        if (!Table.LoadAsset(StringTipAsset))
	        {
				Debug.Log("No string Tip info table");
	            return false;
	        }
			
			if (Settings.instance.DebugInfo.StringManagerDebug)
			{
				Debug.Log("=============== Loading String Tip Info Table ===============");
			}
	
            // Row 0 is skipped as a header. Columns follow the same language layout as
            // StringManager, with column 2 as the fallback.
            for (int i= 1; i < Table.RowsCount; ++i)
	        {
	            string textString;
	            if(Settings.instance._lenguage == Ralratia.Lengauge.KOR)
	            {
	                textString = Table.GetString(i, 1);	
	            }
	            else if(Settings.instance._lenguage == Ralratia.Lengauge.JAP)
	            {
	                textString = Table.GetString(i, 3);
	            }
	            else if(Settings.instance._lenguage == Ralratia.Lengauge.CHN)
	            {
	                textString = Table.GetString(i, 4);
	            }
				else if(Settings.instance._lenguage == Ralratia.Lengauge.TWN)
	            {
	                textString = Table.GetString(i, 5);
	            }
	            else
	            {
	                textString = Table.GetString(i, 2);
	            }
				
				// Reading stops at the first row whose chosen column is null, so tips after a gap
				// are never loaded.
				if (textString == null)
				{
					break;
				}

				_stringTipTable.Add(textString);
				
				if (Settings.instance.DebugInfo.StringManagerDebug)
				{
					Debug.Log("Row " + (i + 1).ToString() + " String = " + textString + "\n");
				}		
	        }
			
	        IsLoading = true;
		}
		
		return IsLoading;
	}
	
	public string GetTipString(int num)
    {
        // Index 0 is the first data row, which is spreadsheet row 1.
        return _stringTipTable[num];
    }
	
	public string GetTipString()
    {
		// The int overload excludes the maximum, so with 5 tips the index is 0 to 4, each equally
		// likely.
		int num = Random.Range(0, _stringTipTable.Count);
        return _stringTipTable[num];
    }
}
