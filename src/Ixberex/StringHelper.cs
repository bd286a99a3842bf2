namespace Ixberex
{
    public static class StringHelper
    {
        private static readonly string[] s_MoneyUnits = { "", "K", "M", "B", "T" };

        /// <summary>
        /// Money as shown on the panels: below 1000 the plain number; above, three significant
        /// digits (cut, not rounded) and a unit per thousand: K, M, B, T, then aa, ab, ... az, ba...
        /// For example 999 gives "999", 1234 gives "1.23K", 12345678 gives "12.3M", 10^15 gives
        /// "1aa".
        /// </summary>
        public static string FormatBigMoney(BigInteger value)
        {
            if (value < 0)
            {
                return "-" + FormatBigMoney(-value);
            }

            string digits = value.ToString();
            int group = (digits.Length - 1) / 3;
            if (group == 0)
            {
                return digits;
            }

            int headLength = digits.Length - group * 3;
            string text = digits.Substring(0, headLength);
            string decimals = digits.Substring(headLength, 3 - headLength).TrimEnd('0');
            if (decimals.Length > 0)
            {
                text += "." + decimals;
            }
            return text + GetMoneyUnit(group);
        }

        private static string GetMoneyUnit(int group)
        {
            if (group < s_MoneyUnits.Length)
            {
                return s_MoneyUnits[group];
            }

            int index = group - s_MoneyUnits.Length;
            return "" + (char)('a' + index / 26) + (char)('a' + index % 26);
        }
    }
}
