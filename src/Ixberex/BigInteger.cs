/*
 * Every operator builds a new instance from the wrapped value, so an instance never changes after
 * construction and sharing one between fields is harmless.
 */
namespace Ixberex
{
    /// <summary>
    /// Whole amount of any size (money, income, costs). A reference type, so an unset field is
    /// null; the arithmetic is System.Numerics.BigInteger's (division truncates toward zero).
    /// ToString gives the plain digits.
    /// </summary>
    public class BigInteger
    {
        private readonly System.Numerics.BigInteger m_Value;

        public BigInteger(string value)
        {
            // Parse reads an integer with an optional sign; text that is not one throws
            // FormatException, and null throws ArgumentNullException.
            m_Value = System.Numerics.BigInteger.Parse(value);
        }

        public BigInteger(int value)
        {
            m_Value = value;
        }

        public BigInteger(long value)
        {
            m_Value = value;
        }

        private BigInteger(System.Numerics.BigInteger value)
        {
            m_Value = value;
        }

        public string FormatBigMoney()
        {
            return StringHelper.FormatBigMoney(this);
        }

        public static int ToInt32(BigInteger value)
        {
            // The explicit cast throws OverflowException when the value is outside the int range,
            // for example 3000000000.
            return (int)value.m_Value;
        }

        public static long ToInt64(BigInteger value)
        {
            return (long)value.m_Value;
        }

        public override string ToString()
        {
            return m_Value.ToString();
        }

        public override bool Equals(object obj)
        {
            BigInteger other = obj as BigInteger;
            // A null or a non-BigInteger gives false; two separate instances holding the same
            // digits are equal.
            return !ReferenceEquals(other, null) && m_Value == other.m_Value;
        }

        public override int GetHashCode()
        {
            // The hash comes from the wrapped value, so equal amounts hash alike and work as
            // dictionary keys.
            return m_Value.GetHashCode();
        }

        #region operators

        /// <summary>
        /// An int always fits, so the conversion is implicit; a long needs a cast, as in
        /// (BigInteger)5000000000L.
        /// </summary>
        public static implicit operator BigInteger(int value)
        {
            return new BigInteger(value);
        }

        public static explicit operator BigInteger(long value)
        {
            return new BigInteger(value);
        }

        public static BigInteger operator +(BigInteger a, BigInteger b)
        {
            return new BigInteger(a.m_Value + b.m_Value);
        }

        public static BigInteger operator -(BigInteger a, BigInteger b)
        {
            return new BigInteger(a.m_Value - b.m_Value);
        }

        public static BigInteger operator -(BigInteger a)
        {
            return new BigInteger(-a.m_Value);
        }

        public static BigInteger operator *(BigInteger a, BigInteger b)
        {
            return new BigInteger(a.m_Value * b.m_Value);
        }

        public static BigInteger operator /(BigInteger a, BigInteger b)
        {
            // For example, -7 / 2 gives -3; a zero divisor throws DivideByZeroException.
            return new BigInteger(a.m_Value / b.m_Value);
        }

        public static bool operator ==(BigInteger a, BigInteger b)
        {
            // Two nulls compare equal and a null against an instance compares unequal, so a test
            // like amount == null works.
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return ReferenceEquals(a, b);
            }
            return a.m_Value == b.m_Value;
        }

        public static bool operator !=(BigInteger a, BigInteger b)
        {
            return !(a == b);
        }

        public static bool operator <(BigInteger a, BigInteger b)
        {
            return a.m_Value < b.m_Value;
        }

        public static bool operator >(BigInteger a, BigInteger b)
        {
            return a.m_Value > b.m_Value;
        }

        public static bool operator <=(BigInteger a, BigInteger b)
        {
            return a.m_Value <= b.m_Value;
        }

        public static bool operator >=(BigInteger a, BigInteger b)
        {
            return a.m_Value >= b.m_Value;
        }

        #endregion
    }
}
