/*
 * One phase of a stage, holding its monster entries in the order they were added.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ralratia
{
public class Phase
{
	private List<MonsterInfo> _monsterInfos = new List<MonsterInfo>();
	public Phase() { }

	public List<MonsterInfo> MonsterInfoList { get { return _monsterInfos; } }
	public int MonsterInfoCount { get { return _monsterInfos.Count; } }
	public MonsterInfo this[int index] { get { return _monsterInfos[index]; } } 
}
}
