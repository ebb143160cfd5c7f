/*
 * Monster whose skill state is the ghost skill state.
 */
using UnityEngine;

using Ralratia.StateMachine;

public class UnitGhost : UnitMonster
{
	public UnitGhost() {}
	
	public override void Awake()
	{
		base.Awake();

		this.StateTypes.skillType = UnitSkillType.GhostSkill;
	}
}
