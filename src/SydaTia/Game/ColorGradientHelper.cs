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

            // Colors sit evenly spaced. With 3 colors num is 0.5, and a precent of 0.75 gives
            // index 1 and srcd 0.5, halfway between colors[1] and colors[2].
            float num = 1f / (colors.Length - 1);
            int indexOnArray = (int)(precent / num);

            // Catches rounding just below 1. With one color, num is infinity, the index is 0, and
            // that color is returned.
            if (indexOnArray >= colors.Length - 1)
            {
                return colors[colors.Length - 1];
            }

            float minPrecent = num * indexOnArray;
            float srcd = (precent - minPrecent) / num;

            Color srcColor = colors[indexOnArray];
            Color dstColor = colors[indexOnArray + 1];

            float srcdLen = 1 - srcd;
            float r = srcColor.r * srcdLen + dstColor.r * srcd;
            float g = srcColor.g * srcdLen + dstColor.g * srcd;
            float b = srcColor.b * srcdLen + dstColor.b * srcd;
            float a = srcColor.a * srcdLen + dstColor.a * srcd;
            return new Color(r, g, b, a);
        }
    }
}
