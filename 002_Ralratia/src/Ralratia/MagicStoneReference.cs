/*
 * Plain record for a magic stone reference entry: an id, name, script and icon, plus its critical,
 * evasion and vampire values. Every property is an auto-property with no checks, so the strings
 * stay null until they are assigned.
 */
namespace Ralratia
{
    public class MagicStoneReference
    {
        public int InfoID
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string Script
        {
            get;
            set;
        }

        public string Icon
        {
            get;
            set;
        }

        public int CriticalRate
        {
            get;
            set;
        }

        public int EvasionRate
        {
            get;
            set;
        }

        public int VampireVal
        {
            get;
            set;
        }

        /// <summary>
        /// Returns a leading newline, then one "name = value" line per property in declaration
        /// order; a null string prints as an empty value.
        /// </summary>
        public string DebugString
        {
            get
            {
                string text = string.Empty;
                text += "\n";
                text = text + "InfoID = " + InfoID + "\n";
                text = text + "Name = " + Name + "\n";
                text = text + "Script = " + Script + "\n";
                text = text + "Icon = " + Icon + "\n";
                text = text + "CriticalRate = " + CriticalRate + "\n";
                text = text + "EvasionRate = " + EvasionRate + "\n";
                text = text + "VampireVal = " + VampireVal + "\n";

                return text;
            }
        }
    }
}
