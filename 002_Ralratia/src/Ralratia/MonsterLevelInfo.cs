/*
 * Holds one level's monster stats as settable properties, all filled by the constructor.
 * DebugString renders them as name = value lines for logging.
 */
namespace Ralratia
{
	public class MonsterLevelInfo
	{
		/// <summary>
		/// Arguments map by position. dmgRange fills DamageRange, the only parameter whose name
		/// differs from its property beyond letter case.
		/// </summary>
		public MonsterLevelInfo(int lv, int hp, int dr, int dmg, float insight, float attRange, float dmgRange, float attTime, int moveSpd)
		{
			Lv = lv;
			HP = hp;
			DR = dr;
			DMG = dmg;
			Insight = insight;
			AttRange = attRange;
			DamageRange = dmgRange;
			AttTime = attTime;
			MoveSpd = moveSpd;
		}
		
		/********************************
		 * Properties
		 ********************************/
		
		public int Lv { get; set; }
		
		public int HP { get; set; }
		
		public int DR { get; set; }
		
		public int DMG { get; set; }
		
		public float Insight { get; set; }
		
		public float AttRange { get; set; }
		
		public float DamageRange { get; set; }
		
		public float AttTime { get; set; }
		
		public int MoveSpd { get; set; }
		
		public string DebugString
		{
			get
			{
				// Starts with a newline so the block begins on its own line in a log, and each
				// value then takes its own line.
				return "\n"
					+ "Lv = " + Lv + "\n"
					+ "HP = " + HP + "\n"
					+ "DR = " + DR + "\n"
					+ "DMG = " + DMG + "\n"
					+ "Insight = " + Insight + "\n"
					+ "AttRange = " + AttRange + "\n"
					+ "AttTime = " + AttTime + "\n"
					+ "MoveSpd = " + MoveSpd + "\n";
			}
		}
	}
}
