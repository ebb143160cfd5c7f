/*
 * Value type for one item effect: its effect type, value type, numeric value and an info string.
 */
namespace Ralratia
{
    public struct ItemEffectData
    {
        public ItemEffectType EffectType
        {
            get;
            set;
        }

        public ItemEffectValueType EffectValueType
        {
            get;
            set;
        }

        public int EffectValue
        {
            get;
            set;
        }

        public string EffectInfo
        {
            get;
            set;
        }
    }
}
