/*
 * Holds a fixed reward (ItemID with BundleCount) and a weighted list RepeatReward. GetExtraReward
 * returns a copy of the fixed item when clear is false; otherwise it rolls one RepeatReward entry
 * by cumulative Rate, and the roll may select nothing.
 */
using System;
using System.Collections.Generic;

namespace Ralratia
{
	public class SpacialReward
	{
        private int _itemid;
        private int _bundlecount;
        public List<ExtraReward> RepeatReward;
		
		public SpacialReward()
		{
            RepeatReward = new List<ExtraReward>();
		}
		
	    public int ItemID
	    {
			get
			{
				return _itemid;
			}
			set
			{
				_itemid = value;
			}
	    }
		
		public int BundleCount
		{
			get
			{
				return _bundlecount;
			}
			set
			{
				_bundlecount = value;
			}
		}
		
        public Item GetExtraReward(bool clear)
        {
            Item returnItem = null;
            if (!clear)
            {
                // The copy gets BundleCount, while rolled repeat rewards keep the count their item
                // copy carries.
                returnItem = ItemManager.instance.GetItem(_itemid).Copy();
                returnItem.BundleCount = _bundlecount;
            }
            else
            {
                byte percentSum = 0;
                // Random.Range with ints excludes the maximum, so randnum is 1 to 99. Example:
                // with rates 30 and 50, rolls 1–30 pick the first entry, 31–80 the second, and
                // 81–99 return null. percentSum is a byte, so rates summing past 255 wrap around.
                int randnum = UnityEngine.Random.Range(1, 100);
                foreach (ExtraReward reward in RepeatReward)
                {
                    percentSum += reward.Rate;
                    if (randnum <= percentSum)
                    {
                        returnItem = ItemManager.instance.GetItem(reward.ItemID).Copy();
                        break;
                    }
                }
            }
            return returnItem;
        }
	}
}
