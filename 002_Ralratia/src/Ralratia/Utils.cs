/*
 * Static helpers for a flat distance and for scene changes that go through the DataLoading or
 * Loading scene.
 */
using UnityEngine;

namespace Ralratia
{
	public class Utils
	{
		/// <summary>
		/// Ignores z. For example, (0,0,5) to (3,4,9) gives 5.
		/// </summary>
		public static float Vec2Distance( Vector3 src, Vector3 dst )
	    {
	        return new Vector2( dst.x - src.x, dst.y - src.y).magnitude;
	    }
	    
		public static void LoadDataAsync( string level )
		{
			global::DataLoading.LoadingData = level;
			Application.LoadLevel( "DataLoading" );
		}

		public static void LoadLevelAsync( string level )
		{
			global::Loading.PreviousLevel = Application.loadedLevelName;
			global::Loading.LoadingLevel = level;
			Application.LoadLevel( "Loading" );
		}
	}
}
