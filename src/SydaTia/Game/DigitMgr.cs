using Ixberex;

namespace SydaTia.Game
{
    public class DigitMgr : TSingleton<DigitMgr>
    {
        /// <summary>
        /// A count of seconds as a countdown: 75 gives "01:15", 3725 gives "01:02:05". Zero or
        /// less gives "00:00".
        /// </summary>
        public string GetCountDownBySum(int seconds)
        {
            if (seconds < 0)
            {
                seconds = 0;
            }
            int hour = seconds / 3600;
            int minute = seconds % 3600 / 60;
            int second = seconds % 60;
            if (hour > 0)
            {
                return string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, second);
            }
            return string.Format("{0:D2}:{1:D2}", minute, second);
        }
    }
}
