/*
 * Loads two localized string tables, main and About, from spreadsheet TextAssets into dictionaries
 * keyed by integer ID, taking one text column chosen by Settings._lenguage. GetString and
 * GetAboutString cast their enum argument to that ID. Load runs in Awake, so Settings.instance
 * must already exist. After loading, the GameObject is deactivated, but the static instance stays
 * usable. IsLoading becomes true only after both tables load, and then later Load calls return at
 * once.
 */
using UnityEngine;
using System.Collections.Generic;	

public class StringManager : MonoBehaviour {
	public TextAsset StringAsset;
	public TextAsset StringAboutAsset;
	private bool IsLoading;
	
    private Dictionary<int, string> _stringTable = new Dictionary<int, string>();
    private Dictionary<int, string> _stringAboutTable = new Dictionary<int, string>();
	
	public static StringManager instance = null;
	
	// Use this for initialization
	void Awake () {
		instance = this;
		useGUILayout = false;
		DontDestroyOnLoad(this);
		IsLoading = false;
		Load();
		gameObject.active = false;
	}
	// Use this for initialization
	void Start () {
	}
	
	public bool Load()
	{
		if(IsLoading == false)
		{	
	        Ralratia.ExcelReader Table = new Ralratia.ExcelReader();
	        
	        if (!Table.LoadAsset(StringAsset))
	        {
				Debug.Log("No string info table");
	            return false;
	        }
			
			if (Settings.instance.DebugInfo.StringManagerDebug)
			{
				Debug.Log("=============== Loading String Info Table ===============");
			}
	
            // Row 0 is skipped as a header, and reading stops at the first ID of zero or less,
            // ignoring any rows after it.
            for (int i= 1; i < Table.RowsCount; ++i)
	        {
	            int id = Table.GetInt(i, 0);
				
				if (id <= 0)
				{
					break;
				}
	            string textString;
	            // Columns: 0 is the ID, 1 KOR, 3 JAP, 4 CHN, 5 TWN, and 2 serves any other
	            // language.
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

	            // Dictionary.Add throws on a duplicate ID, so every ID in the sheet must be
	            // unique.
	            _stringTable.Add(id, textString);
				
				if (Settings.instance.DebugInfo.StringManagerDebug)
				{
					// i + 1 reports the 1-based spreadsheet row, so data row 1 logs as Row 2.
					Debug.Log("Row " + (i + 1).ToString() + ", ID = " + id.ToString() + " String = " + textString + "\n");
				}		
	        }
			
			// The About table uses the same layout, stop rule and column choice as the main table.
			Table = new Ralratia.ExcelReader();
	        
	        if (!Table.LoadAsset(StringAboutAsset))
	        {
				Debug.Log("No string About info table");
	            return false;
	        }
			
			if (Settings.instance.DebugInfo.StringManagerDebug)
			{
				Debug.Log("=============== Loading String About Info Table ===============");
			}
	
            for (int i= 1; i < Table.RowsCount; ++i)
	        {
	            int id = Table.GetInt(i, 0);
				
				if (id <= 0)
				{
					break;
				}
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

	            _stringAboutTable.Add(id, textString);
				
				if (Settings.instance.DebugInfo.StringManagerDebug)
				{
					Debug.Log("Row " + (i + 1).ToString() + ", ID = " + id.ToString() + " String = " + textString + "\n");
				}		
	        }
			
	        IsLoading = true;
		}
		
		return IsLoading;
	}
	
    public string GetString(Ralratia.StringNum id)
    {
    	int num = (int)id;
        // An id with no row in the sheet throws KeyNotFoundException.
        return _stringTable[num];
    }
	
	public string GetAboutString(Ralratia.StringAboutNum id)
    {
    	int num = (int)id;
        return _stringAboutTable[num];
    }
}
