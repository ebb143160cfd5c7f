/*
 * One spawn entry for a Monster: stat weights, spawn placement and timing, and drop settings.
 * DebugString formats the entry for logging, and Copy produces a separate entry with the same
 * values.
 */
using System;

namespace Ralratia
{
    public class MonsterInfo
    {
        /// <summary>
        /// Every member has an explicit number, so reordering members does not change the value
        /// stored or compared for each one.
        /// </summary>
        public enum SpawnRangeType
        {
            Random = 0,
            OutsideLeft = 1,
            InSide = 2,
			SideLeft = 3,
			CenterLeft = 4,
			CenterRight = 5,
			SideRight = 6,
			OutsideRight = 7,
            CenterDown = 8
        }

        /// <summary>
        /// Like SpawnRange, these values are fixed explicitly rather than by declaration order.
        /// </summary>
        public enum SpawnTypeType
        {
            Teleport = 0,
            Walk = 1,
            Drop = 2,
            Normal = 3
        }
		
		public Monster Monster {get;set;}
        public float HP_Weight {get;set;}
        public float DR_Weight {get;set;}
        public float DMG_Weight {get;set;}
        public SpawnRangeType SpawnRange {get;set;}
        public SpawnTypeType SpawnType {get;set;}
        public float SpawnDelay {get;set;}
        /// <summary>
        /// SpawnLimit is left out of DebugString.
        /// </summary>
        public int SpawnLimit {get;set;}
        public int DropItemID {get;set;}
        public int DropItemRate {get;set;}
        public int DropItemQuantity {get;set;}
        public int DropItemGroup {get;set;}
        public bool Spawned { get; set;}
        
		/// <summary>
		/// Monster must be non-null, or reading Monster.ID throws. The first four fields get extra
		/// blank lines around them, and Spawned is not printed.
		/// </summary>
		public string DebugString {
			get
			{
				// Built by repeated string concatenation in the order the properties are declared.
				string strResult = String.Empty;
				strResult += "\nMonsterID = " + Monster.ID + "\n";
				strResult += "\nHP_Weight = " + HP_Weight + "\n";
				strResult += "\nDR_Weight = " + DR_Weight + "\n";
				strResult += "\nDMG_Weight = " + DMG_Weight + "\n";
				strResult += "SpawnRange = " + SpawnRange.ToString() + "\n";
				strResult += "SpawnType = " + SpawnType.ToString() + "\n";
				strResult += "SpawnDelay = " + SpawnDelay.ToString() + "\n";
				strResult += "DropItemID = " + DropItemID.ToString() + "\n";
				strResult += "DropItemRate = " + DropItemRate.ToString() + "\n";
				strResult += "DropItemQuantity = " + DropItemQuantity.ToString() + "\n";
				strResult += "DropItemGroup = " + DropItemGroup.ToString() + "\n";
				
				return strResult;
			}
		}
		
		/// <summary>
		/// Shallow copy: Monster is shared, the other fields are values.
		/// </summary>
		public MonsterInfo Copy()
		{
			// Every property is copied, Spawned included, so copying an entry whose Spawned is
			// true gives a copy that also starts as true.
			MonsterInfo copy = new MonsterInfo();
			copy.Monster = Monster;
	        copy.HP_Weight = HP_Weight;
	        copy.DR_Weight = DR_Weight;
	        copy.DMG_Weight = DMG_Weight;
	        copy.SpawnRange = SpawnRange;
	        copy.SpawnType = SpawnType;
	        copy.SpawnDelay = SpawnDelay;
	        copy.SpawnLimit = SpawnLimit;
	        copy.DropItemID = DropItemID;
	        copy.DropItemRate = DropItemRate;
	        copy.DropItemQuantity = DropItemQuantity;
	        copy.DropItemGroup = DropItemGroup;
			copy.Spawned = Spawned;
			return copy;
		}
    }
}
