namespace Ixberex
{
    /// <summary>
    /// Int field of the config rows; converts to and from int.
    /// </summary>
    public struct EInt
    {
        private int m_Value;

        public static implicit operator EInt(int value)
        {
            EInt result;
            result.m_Value = value;
            return result;
        }

        public static implicit operator int(EInt value)
        {
            return value.m_Value;
        }
    }
}
