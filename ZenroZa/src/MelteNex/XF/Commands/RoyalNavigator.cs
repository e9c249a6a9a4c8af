namespace MelteNex.XF.Commands
{
    public static class RoyalNavigator
    {
        /// <summary>
        /// Stands for a '?' inside a parameter, as '?' starts the parameters of a navigation key.
        /// </summary>
        public const string PARAMSEPARATOR = "%3F";
    }
}
