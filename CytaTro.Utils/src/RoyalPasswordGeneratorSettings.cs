/*
 * Holds the basic options for a password generator and can turn them into the complex form.
 */
namespace CytaTro.Utils
{
	public class RoyalPasswordGeneratorSettings
    {
        private int length;
        private bool includeUpperCaseLetters;
        private bool includeDigits;
        private bool includeSymbols;
        private bool avoidAmbiguousCharacters;

        /// <summary>
        /// Defaults: length 12, upper-case letters and digits on, symbols off, ambiguous characters
        /// avoided.
        /// </summary>
        public RoyalPasswordGeneratorSettings()
        {
            Length = 12;
            IncludeUpperCaseLetters = true;
            IncludeDigits = true;
            IncludeSymbols = false;
            AvoidAmbiguousCharacters = true;
        }

        public int Length
        {
            get { return length; }
            // Stores any value, zero or negative included, without checking.
            set { length = value; }
        }

        public bool IncludeUpperCaseLetters
        {
            get { return includeUpperCaseLetters; }
            set { includeUpperCaseLetters = value; }
        }

        public bool IncludeDigits
        {
            get { return includeDigits; }
            set { includeDigits = value; }
        }

        public bool IncludeSymbols
        {
            get { return includeSymbols; }
            set { includeSymbols = value; }
        }

        public bool AvoidAmbiguousCharacters
        {
            get { return avoidAmbiguousCharacters; }
            set { avoidAmbiguousCharacters = value; }
        }

        /// <summary>
        /// Hands this object to the RoyalPasswordGeneratorSettingsComplex constructor.
        /// </summary>
        public RoyalPasswordGeneratorSettingsComplex ToComplexSettings()
        {
            return new RoyalPasswordGeneratorSettingsComplex(this);
        }
    }
}
