/*
 * Plain container for one buff's lifetime, interval and factor, with a text dump for logging.
 */
using UnityEngine;

namespace Ralratia
{
public class BuffInfo
{
	public BuffInfo() {}

	public int LifeTime { get; set; }

	public int Interval { get; set; }

	public float Factor { get; set; }

	public string DebugString
	{
		get
		{
			return "\nLifeTime = " + LifeTime +
						 "\nInterval = " + Interval +
						 "\nFactor = " + Factor;
		}
	}
}
}
