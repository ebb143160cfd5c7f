/*
 * Loads localized tutorial lines into a list whose index matches the spreadsheet row, then
 * deactivates its GameObject after Start. Unlike the tip and string tables, it has no header skip,
 * no stop rule and no debug logging.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialStringManager : MonoBehaviour {
	public TextAsset StringTutorialAsset;
	private bool IsLoading;
	
    private List<string> _stringTutorialTable = new List<string>();
	
	public static TutorialStringManager instance = null;
	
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
	        
	        // On failure this returns false without logging, and IsLoading stays false.
	        if (!Table.LoadAsset(StringTutorialAsset))
	        {
	            return false;
	        }
	
            // Starts at row 0 and adds every row, null cells included, so index n always
            // corresponds to spreadsheet row n. Columns use the same language layout, with column
            // 2 as the fallback.
            for (int i= 0; i < Table.RowsCount; ++i)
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

				_stringTutorialTable.Add(textString);
	        }
			
	        IsLoading = true;
		}
		
		return IsLoading;
	}
	
	public string GetTutorialString(int num)
    {
        // Indices are row numbers, so an index at or beyond RowsCount throws
        // ArgumentOutOfRangeException.
        return _stringTutorialTable[num];
    }
}
