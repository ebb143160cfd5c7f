/*
 * Object kinds from Character at 0 to Arrow at 8, with no Max entry.
 */
namespace Ralratia
{
	public enum UOBJ_Type
	{
		Character,
		Monster,
		PvP,
		Bullet,
		Meteor,
		LifeSteal,
		Blizzard,
		Tutorial,
		Arrow
	}
}
