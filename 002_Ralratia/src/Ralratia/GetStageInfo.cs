/*
 * Holds one stage's settings as integer properties: area, stage, difficulty, standard level, a
 * base item with its number, four random items each paired with a per value, and a daily reward.
 */
namespace Ralratia
{
	public class GetStageInfo
	{
		public int _area_num { get; set; }
		public int _stage_num { get; set; }
		public int _difficulty { get; set; }
		public int _standard_level { get; set; }
		public int _base_item { get; set; }
		public int _base_number { get; set; }
		public int _random_item_1 { get; set; }
		public int _random_per_1 { get; set; }
		public int _random_item_2 { get; set; }
		public int _random_per_2 { get; set; }
		public int _random_item_3 { get; set; }
		public int _random_per_3 { get; set; }
		public int _random_item_4 { get; set; }
		public int _random_per_4 { get; set; }
		public int _day_reward { get; set; }

		/// <summary>
		/// Sets each of the fifteen properties to 1.
		/// </summary>
		private void Awake()
		{
			_area_num = 1;
			_stage_num = 1;
			_difficulty = 1;
			_standard_level = 1;
			_base_item = 1;
			_base_number = 1;
			_random_item_1 = 1;
			_random_per_1 = 1;
			_random_item_2 = 1;
			_random_per_2 = 1;
			_random_item_3 = 1;
			_random_per_3 = 1;
			_random_item_4 = 1;
			_random_per_4 = 1;
			_day_reward = 1;
		}
		
	}
}
