/*
 * Plain record for one drop item entry; DebugString prints each field on its own line after a
 * leading newline.
 */
using System;

namespace Ralratia
{
	// Class: DropItemData
	public class DropItemData
	{
		public int			ID;
		public string		Type;
		public ApplyTimingType ApplyTiming;
		public string		Prefab;

		public string DebugString
		{
			get
			{
				string str = string.Empty;
				str += "\n";
				str += "ID = " + this.ID + "\n";
				str += "Type = " + this.Type + "\n";
				str += "ApplyTiming = " + this.ApplyTiming + "\n";
				str += "Prefab = " + this.Prefab + "\n";
				return str;
			}
		}

		public enum ApplyTimingType : int
		{
			Instant	= 0,
			Clear		= 1,
		}
	}
}
