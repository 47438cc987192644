/*
 * Wraps System.Numerics.BigInteger in an immutable reference type with arithmetic, comparison and
 * equality, and formats such values in short K/M/B/T form. Each operator builds a new wrapper from
 * the result of the wrapped values. EInt holds an int and converts to and from it implicitly, and
 * RandomHelper forwards to Unity's random ranges.
 */
using System.Globalization;
using Num = System.Numerics.BigInteger;

namespace Ixberex
{
    public class BigInteger
    {
        internal readonly Num value;

        public BigInteger(string value)
        {
            // NumberStyles.Float accepts a sign, surrounding spaces, a decimal point and an
            // exponent, so "1e3" parses to 1000. The invariant culture makes '.' the decimal point
            // on every device.
            this.value = Num.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public BigInteger(long value)
        {
            this.value = value;
        }

        private BigInteger(Num value)
        {
            this.value = value;
        }

        public static long ToInt64(BigInteger value)
        {
            // The explicit conversion throws OverflowException when the value is outside the range
            // of long.
            return (long)value.value;
        }

        public static implicit operator BigInteger(long value)
        {
            return new BigInteger(value);
        }

        public static BigInteger operator +(BigInteger a, BigInteger b)
        {
            return new BigInteger(a.value + b.value);
        }

        public static BigInteger operator -(BigInteger a, BigInteger b)
        {
            return new BigInteger(a.value - b.value);
        }

        public static BigInteger operator -(BigInteger a)
        {
            return new BigInteger(-a.value);
        }

        public static BigInteger operator *(BigInteger a, BigInteger b)
        {
            return new BigInteger(a.value * b.value);
        }

        public static BigInteger operator /(BigInteger a, BigInteger b)
        {
            // Division truncates toward zero, so 7 / 2 is 3 and -7 / 2 is -3. A zero divisor
            // throws DivideByZeroException.
            return new BigInteger(a.value / b.value);
        }

        public static bool operator <(BigInteger a, BigInteger b)
        {
            return a.value < b.value;
        }

        public static bool operator >(BigInteger a, BigInteger b)
        {
            return a.value > b.value;
        }

        public static bool operator <=(BigInteger a, BigInteger b)
        {
            return a.value <= b.value;
        }

        public static bool operator >=(BigInteger a, BigInteger b)
        {
            return a.value >= b.value;
        }

        public static bool operator ==(BigInteger a, BigInteger b)
        {
            // Two nulls are equal, and null never equals a value. The ordering operators read
            // .value on both sides, so they throw on null.
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return ReferenceEquals(a, b);
            }
            return a.value == b.value;
        }

        public static bool operator !=(BigInteger a, BigInteger b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            // Agrees with == and with GetHashCode, so equal values work as dictionary keys.
            return obj is BigInteger other && value == other.value;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public override string ToString()
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }

    public static class BigIntToShortHelper
    {
        public enum ShortType
        {
            ShortLine,
        }

        // 12345 -> "12.34K": two decimals cut off, then K, M, B, T, aa, ab ... az, ba ...
        public static string BigToShortString(this BigInteger value, string unit = "", ShortType type = ShortType.ShortLine)
        {
            Num abs = Num.Abs(value.value);
            string sign = value.value.Sign < 0 ? "-" : "";
            // Below 1000 the number is printed as it is, so -999 gives "-999" followed by the
            // unit.
            if (abs < 1000)
            {
                return sign + abs.ToString(CultureInfo.InvariantCulture) + unit;
            }
            // Finds the largest power of 1000 not above abs. For 12345 this gives scale 1000 and
            // group 1.
            int group = 0;
            Num scale = 1;
            while (abs >= scale * 1000)
            {
                scale *= 1000;
                group++;
            }
            // Tenths and hundredths are cut off, not rounded, and trailing zeros are dropped.
            // 12345 gives 345 * 100 / 1000 = 34, so "12.34K". 1500000 gives "50", trimmed to "5",
            // so "1.5M". 1000 gives "00", trimmed to nothing, so "1K".
            string decimals = (abs % scale * 100 / scale).ToString("00", CultureInfo.InvariantCulture).TrimEnd('0');
            // Groups 1 to 4 use K, M, B and T. Group 5 (10^15) is "aa" and group 6 is "ab". Group
            // 31 is "ba", because the first letter counts whole runs of 26.
            string name = group <= 4 ? "KMBT"[group - 1].ToString() : string.Concat((char)('a' + (group - 5) / 26), (char)('a' + (group - 5) % 26));
            return sign + (abs / scale).ToString(CultureInfo.InvariantCulture) + (decimals.Length > 0 ? "." + decimals : "") + name + unit;
        }
    }

    public struct EInt
    {
        private int m_Value;

        /// <summary>
        /// Both conversions are implicit, so EInt can stand in for int fields. The data mappers
        /// save it as a plain int.
        /// </summary>
        public static implicit operator EInt(int value)
        {
            EInt e;
            e.m_Value = value;
            return e;
        }

        public static implicit operator int(EInt value)
        {
            return value.m_Value;
        }

        public override string ToString()
        {
            return m_Value.ToString();
        }
    }

    public static class RandomHelper
    {
        /// <summary>
        /// Follows UnityEngine.Random: the int overload never returns max, while the float overload
        /// can.
        /// </summary>
        public static int Range(int min, int max)
        {
            return UnityEngine.Random.Range(min, max);
        }

        public static float Range(float min, float max)
        {
            return UnityEngine.Random.Range(min, max);
        }
    }
}
