/*
 * Computes, at first use of the type, the ratios between a 960x640 reference layout and the actual
 * screen, held in a static instance. Example: on 1920x1080, OrigRatioWidth is 0.5 and
 * OrigRatioHeight about 0.593.
 */
using UnityEngine;

namespace Ralratia
{
    public class MultiResolution
    {
		public const float standardWidth = 960.0f;
		public const float standardHeight = 640.0f;

        public static MultiResolution instance;
		
        public float Width { get; private set; }
        public float Height { get; private set; }
        public float OrigRatioWidth { get; private set; }
        public float OrigRatioHeight { get; private set; }
        public float ScreenRatio { get { return Height / Width; } }
        public float ReverseOrigRatioWidth { get; private set; }
        public float ReverseOrigRatioHeight { get; private set; }

        static MultiResolution()
        {
            instance = new MultiResolution();
        }

        public MultiResolution()
        {
            OrigRatioWidth = standardWidth / Screen.width;
            OrigRatioHeight = standardHeight / Screen.height;
            
            ReverseOrigRatioWidth = 1 / OrigRatioWidth;
            ReverseOrigRatioHeight = 1 / OrigRatioHeight;

            // Both sizes use the height ratio, so Height is 640 and Width keeps the screen's
            // aspect: about 1138 on 1920x1080.
            Width = Screen.width * OrigRatioHeight;
            Height = Screen.height * OrigRatioHeight;
        }
    }
}
