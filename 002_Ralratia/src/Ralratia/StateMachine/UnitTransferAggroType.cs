/*
 * Sole member TransferAggro equals 0, matching a USType member name.
 */
using UnityEngine;

namespace Ralratia.StateMachine
	{
	public enum UnitTransferAggroType
		{
		TransferAggro,
		}
	}
