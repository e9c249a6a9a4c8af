/*
 * Extends RandomNumberGenerator with NextInt, which scales four random bytes to a fraction of the
 * range and returns an int from minValue up to, but not including, maxValue.
 */
using System.Security.Cryptography;

internal static class CryptoRandomExtensions
{
    internal static int NextInt(this RandomNumberGenerator rng, int minValue, int maxValue)
    {
        if (minValue > maxValue)
        {
            throw new System.ArgumentOutOfRangeException(nameof(minValue), "minValue cannot exceed maxValue.");
        }

        int range = System.Math.Abs(maxValue - minValue);
        if (range == 0)
        {
            return minValue;
        }

        byte[] data = new byte[4];
        int next;
        do
        {
            rng.GetBytes(data, 0, 4);

            uint result = (((uint)data[0]) << 24) | (((uint)data[1]) << 16) | (((uint)data[2]) << 8) | data[3];

            // A result of 4294967295 gives a fraction of 1.0 and a next equal to maxValue, which
            // the loop rejects and redraws.
            double fraction = result / 4294967295.0;

            next = minValue + (int)(fraction * range);
        }
        while (next >= maxValue);

        return next;
    }
}
