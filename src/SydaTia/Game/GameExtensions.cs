using System;

namespace SydaTia.Game
{
    public static class GameExtensions
    {
        static readonly DateTime s_Epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);

        /// <summary>
        /// Whole seconds from 1970-01-01 UTC to now, as a string. GameplayMgr adds it back onto the
        /// same date to get the UTC time of the last play.
        /// </summary>
        public static string GetTimeStamp()
        {
            TimeSpan ts = DateTime.UtcNow - s_Epoch;
            return Convert.ToInt64(ts.TotalSeconds).ToString();
        }

        /// <summary>
        /// Seconds passed since a stamp made by GetTimeStamp.
        /// </summary>
        public static long GetSecFromTimestamps(string timeStamp)
        {
            return Int64.Parse(GetTimeStamp()) - Int64.Parse(timeStamp);
        }
    }
}
