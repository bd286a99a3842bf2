using UnityEngine;

namespace SydaTia.Game
{
    public class ColorGradientHelper
    {
        public static Color CalcualteColor(Color[] colors,float precent)
        {
            if (precent >= 1)
            {
                return colors[colors.Length - 1];
            }

            // Colors sit evenly spaced. With 3 colors step is 0.5, and a precent of 0.75 gives
            // index 1 and blend 0.5, halfway between colors[1] and colors[2].
            float step = 1f / (colors.Length - 1);
            int indexOnArray = (int)(precent / step);

            // Catches rounding just below 1. With one color, step is infinity, the index is 0, and
            // that color is returned.
            if (indexOnArray >= colors.Length - 1)
            {
                return colors[colors.Length - 1];
            }

            float minPrecent = step * indexOnArray;
            float blend = (precent - minPrecent) / step;

            Color srcColor = colors[indexOnArray];
            Color dstColor = colors[indexOnArray + 1];

            float srcWeight = 1 - blend;
            float r = srcColor.r * srcWeight + dstColor.r * blend;
            float g = srcColor.g * srcWeight + dstColor.g * blend;
            float b = srcColor.b * srcWeight + dstColor.b * blend;
            float a = srcColor.a * srcWeight + dstColor.a * blend;
            return new Color(r, g, b, a);
        }
    }
}
