/*
 * Holds buff settings keyed by the string in column 0 of a spreadsheet asset, read from row 1 on.
 * Awake only registers the instance and deactivates the object, so Load must run before
 * GetBuffInfo, which throws for a missing key.
 */
using UnityEngine;
using System.Collections.Generic;

using Ralratia;

public class BuffManager : MonoBehaviour 
{
	public static BuffManager instance = null;
	
	public TextAsset BuffAsset;
	
	private Dictionary<string, BuffInfo> _buffInfos = new Dictionary<string, BuffInfo>();
	
	public BuffInfo GetBuffInfo(string key)
	{
		return _buffInfos[key];
	}
	
	void Awake()
	{
		instance = this;
		useGUILayout = false;
		DontDestroyOnLoad(this);
		gameObject.active = false;
	}
	
	public bool Load()
	{
		ExcelReader reader = new ExcelReader();
		if(!reader.LoadAsset(BuffAsset))
		{
			return false;
		}
		for(int row = 1; row < reader.RowsCount; row++)
		{
			string key = reader.GetString(row, 0);
			BuffInfo buffInfo = new BuffInfo();
			// Lifetime, interval and factor come from columns 3 to 5; a duplicate key makes Add
			// throw.
			buffInfo.LifeTime = reader.GetInt(row, 3);
			buffInfo.Interval = reader.GetInt(row, 4);
			buffInfo.Factor = reader.GetFloat(row, 5);			
			_buffInfos.Add(key, buffInfo);
		}
		return true;
	}
}
