/*
 * Holds one area's name and its stages in table order; MaxStageCount is stored apart from
 * StageCount and is set by the loader.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ralratia
{
public class Area
{
	private List<Stage> _stages = new List<Stage>();
	
	public Area() {}
	
	public List<Stage> StageList { get { return _stages; } }	
	
	public int MaxStageCount { get; set; }		
	
	public int StageCount { get { return _stages.Count; } }
	
	public string Name { get; set; }
	
	public Stage this[int index] { get { return _stages[index]; } }
	
	public string DebugString
	{
		get
		{							
			return "\n" + Name + "\n";
		}
	}	
}
}
