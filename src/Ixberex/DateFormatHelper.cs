namespace Ixberex
{
    public static class DateFormatHelper
    {
        /// <summary>
        /// A span of seconds as its largest unit and the next one (days, hours, minutes, seconds):
        /// 90061 gives "1d 01h", 3725 gives "1h 02m", 125 gives "2m 05s", 9 gives "9s". A negative
        /// span keeps its sign.
        /// </summary>
        public static string FormatMaxUnitTimeOutTwo(int seconds)
        {
            if (seconds < 0)
            {
                return "-" + FormatMaxUnitTimeOutTwo(-seconds);
            }

            int[] values = { seconds / 86400, seconds / 3600 % 24, seconds / 60 % 60, seconds % 60 };
            string[] units = { "d", "h", "m", "s" };
            for (int i = 0; i < 3; i++)
            {
                if (values[i] > 0)
                {
                    return values[i] + units[i] + " " + values[i + 1].ToString("00") + units[i + 1];
                }
            }
            return values[3] + units[3];
        }
    }
}
