/*
 * Party role kinds numbered 0 to 4, Tanker first and Healer last.
 */
using System;
namespace Ralratia
{
	public enum RoleType
	{
		Tanker = 0,
		Nuker,
		Mezzer,
		Buffer,
		Healer
	}
}
