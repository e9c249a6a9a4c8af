/*
 * Parses a dotted version string into integer segments and orders versions segment by segment,
 * treating missing trailing segments as zero, so "1.2" equals "1.2.0". Equals and all six
 * comparison operators go through the private Compare, and GetHashCode drops trailing zeros to
 * match it.
 */
using System;
using System.Linq;

namespace MelteNex.XF.Helpers
{
    public struct Version
    {
        private readonly int[] mCollection;

        public Version(string version)
        {
            // Blank or whitespace input gives zero segments, which compares equal to "0". Each
            // dot-separated piece goes through int.Parse, so "1.a" or "1..2" throws.
            mCollection = string.IsNullOrWhiteSpace(version) ? new int[] { } :
                  version.Trim().Split('.').Select(s => int.Parse(s)).ToArray();
        }

        public static explicit operator Version(string version)
        {
            return new Version(version);
        }

        public override int GetHashCode()
        {
            // Trailing zero segments are ignored so that equal versions such as "1" and "1.0" hash alike.
            var length = mCollection.Length;
            while (length > 0 && mCollection[length - 1] == 0)
                length--;

            var hash = 17;
            // For "1.2" the hash is (17*31+1)*31+2 = 16370, the same value "1.2.0" gets.
            for (var i = 0; i < length; i++)
                hash = hash * 31 + mCollection[i];
            return hash;
        }

        public override bool Equals(object obj)
        {
            return obj is Version && Compare(this, (Version)obj) == 0;
        }

        public override string ToString()
        {
            return string.Join(".", mCollection);
        }

        public static bool operator ==(Version a, Version b)
        {
            return Compare(a, b) == 0;
        }

        public static bool operator !=(Version a, Version b)
        {
            return Compare(a, b) != 0;
        }

        public static bool operator <(Version a, Version b)
        {
            return Compare(a, b) < 0;
        }

        public static bool operator >(Version a, Version b)
        {
            return Compare(a, b) > 0;
        }

        public static bool operator <=(Version a, Version b)
        {
            return Compare(a, b) <= 0;
        }

        public static bool operator >=(Version a, Version b)
        {
            return Compare(a, b) >= 0;
        }

        private static int Compare(Version a, Version b)
        {
            // The first shared segment that differs decides the result. "1.10" against "1.9"
            // returns 1, because 10 > 9 as a number.
            for (var i = 0; i < Math.Min(a.mCollection.Length, b.mCollection.Length); i++)
            {
                if (a.mCollection[i] == b.mCollection[i])
                    continue;
                else if (a.mCollection[i] > b.mCollection[i])
                    return 1;
                else if (a.mCollection[i] < b.mCollection[i])
                    return -1;
            }

            if (a.mCollection.Length > b.mCollection.Length && a.mCollection.Skip(b.mCollection.Length).Any(v => v != 0))
                return 1;
            else if (a.mCollection.Length < b.mCollection.Length && b.mCollection.Skip(a.mCollection.Length).Any(v => v != 0))
                return -1;

            return 0;
        }
    }
}
