/*
 * Targeting profile for one player class, filled by PvPAIManager: a weight for each class,
 * protection and distance weights, and an escape range and escape rate, the rate stored as a
 * fraction.
 */
using System.Collections.Generic;

namespace Ralratia
{
	public class PvPAITargeting
	{
		public Dictionary<ClassType,int> Weight_Class = new Dictionary<ClassType,int>();
		
		public PvPAITargeting ()
		{
		}
		
		/********************************
		 * Properties
		 ********************************/
		
		public int Weight_Protect_Saint { get; set; }
		public int Weight_Protect_Mage { get; set; }
		public int Weight_Distance { get; set; }
		public float Escape_Range { get; set; }
		public float Escape_Rate { get; set; }
		
	}
}
