/*
 * Scale factors between the screen and a 960 by 640 reference, computed once by the static
 * constructor when the type is first used.
 */
using UnityEngine;

namespace Ralratia
{
	public class MultiResolution
	{
		public float Width { get; private set; }
		public float Height { get; private set; }

		public float OrigRatioWidth { get; private set; }
		public float OrigRatioHeight { get; private set; }
		public float ScreenRatio { get { return this.Height / this.Width; } }
		public float ReverseOrigRatioWidth { get; private set; }
		public float ReverseOrigRatioHeight { get; private set; }

		public const float standardWidth = 960.0f;
		public const float standardHeight = 640.0f;

		public static MultiResolution instance;

		public MultiResolution ()
		{
			this.OrigRatioWidth = MultiResolution.standardWidth  / (float)Screen.width;
			this.OrigRatioHeight = MultiResolution.standardHeight / (float)Screen.height;
			this.ReverseOrigRatioWidth = 1.0f / this.OrigRatioWidth;
			this.ReverseOrigRatioHeight = 1.0f / this.OrigRatioHeight;

			// Both sizes use the height factor, so Height is always 640 and Width keeps the
			// screen's aspect; a 1280 by 800 screen gives a factor of 0.8, a Width of 1024 and a
			// ScreenRatio of 0.625.
			this.Width = (float)Screen.width * this.OrigRatioHeight;
			this.Height = (float)Screen.height * this.OrigRatioHeight;
		}

		static MultiResolution ()
		{
			MultiResolution.instance = new MultiResolution();
		}
	}
}
