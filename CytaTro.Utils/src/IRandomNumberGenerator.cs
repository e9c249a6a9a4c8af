namespace CytaTro.Utils
{
    public interface IRandomNumberGenerator
    {
        /// <summary>
        /// Returns a number from minValue up to, but not including, maxValue.
        /// </summary>
        int Next(int minValue, int maxValue);
    }
}
