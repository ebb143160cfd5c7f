/*
 * Plain data class, not a MonoBehaviour, that holds one player's ranking record: IDs, slot number,
 * ranking, grade, wins, losses and points as auto-properties. Its private Awake resets every
 * property to an empty string or zero.
 */
using UnityEngine;

namespace Ralratia
{
	public class GetUserInfo
	{
		public GetUserInfo()
		{
			
		}
		
		public string _user_id
		{
			get;
			set;
		}
		public string _gl_id
		{
			get;
			set;
		}
		public byte _slot_num
		{
			get;
			set;
		}
		public int _ranking
		{
			get;
			set;
		}
		public byte _grade
		{
			get;
			set;
		}
		public int _win
		{
			get;
			set;
		}
		public int _lose
		{
			get;
			set;
		}
		public int _point
		{
			get;
			set;
		}
		
		private void Awake()
		{
			_user_id = string.Empty;
		    _gl_id = string.Empty;
		    _slot_num = (byte)0;
		    _ranking = 0;
		    _grade = (byte)0;
		    _win = 0;
		    _lose = 0;
		    _point = 0;
		}	
	}
}
