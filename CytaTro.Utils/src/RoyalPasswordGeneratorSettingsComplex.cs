using System.Collections.Generic;
using System.Security.Cryptography;
using System.Linq;

namespace CytaTro.Utils
{
    /// <summary>
    /// Settings what characters to use for password generating.
    /// </summary>
    public class RoyalPasswordGeneratorSettingsComplex
    {
        #region Constants
        /// <summary>
        /// Password length option: Pathetically short (unsafe)
        /// </summary>
        public const int Length_PatheticallyShort = 2;

        /// <summary>
        /// Password length option: short
        /// </summary>
        public const int Length_Short = 4;

        /// <summary>
        /// Password length option: medium
        /// </summary>
        public const int Length_Medium = 8;

        /// <summary>
        /// Password length option: long
        /// </summary>
        public const int Length_Long = 12;

        /// <summary>
        /// Password length option: very long
        /// </summary>
        public const int Length_VeryLong = 16;

        /// <summary>
        /// Password length option: extra long
        /// </summary>
        public const int Length_ExtraLong = 20;

        /// <summary>
        /// Password length option: pathetically long (legendary)
        /// </summary>
        public const int Length_PatheticallyLong = 24;

        /// <summary>
        /// Constant list of lower case characters to use in password generation when no
        /// ambiguous characters are to be avoided.
        /// </summary>
        public const string AllowedLowerCaseLetterCharacters_All = "abcdefghijklmnopqrstuvwxyz";

        /// <summary>
        /// Constant list of lower case characters to use in password generation when
        /// ambigous characters need to be avoided.
        /// </summary>
        public const string AllowedLowerCaseLetterCharacters_NonAmbiguous = "abcdefghijkmnpqrstuvwxyz";

        /// <summary>
        /// Constant list of upper case characters to use in password generation when no
        /// ambiguous characters are to be avoided.
        /// </summary>
        public const string AllowedUpperCaseLetterCharacters_All = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        /// <summary>
        /// Constant list of upper case characters to use in password generation when
        /// ambigous characters need to be avoided.
        /// </summary>
        public const string AllowedUpperCaseLetterCharacters_NonAmbiguous = "ACDEFHJKLMNPQRTUVWXYZ";

        /// <summary>
        /// Constant list of digits to use in password generation when no
        /// ambiguous characters are to be avoided.
        /// </summary>
        public const string AllowedNumberCharacters_All = "0123456789";

        /// <summary>
        /// Constant list of digits to use in password generation when
        /// ambigous characters need to be avoided.
        /// </summary>
        public const string AllowedNumberCharacters_NonAmbiguous = "23479";

        /// <summary>
        /// Constant list of symbols to use in password generation when no
        /// ambiguous characters are to be avoided.
        /// </summary>
        public const string AllowedSymbolCharacters_All = "!?@#$%&*()[]{}<>_-~=+.:;'/\\|";

        /// <summary>
        /// Constant list of symbols use use in password generation when
        /// ambigous characters need to be avoided.
        /// </summary>
        public const string AllowedSymbolCharacters_NonAmbigous = "?@#%&*()[]{}<>+";
        #endregion

        #region Fields
        /// <summary>
        /// Number of characters Generate produces. Nothing here checks the range, so zero yields an
        /// empty password and a negative value makes Generate fail when it sizes its buffer.
        /// </summary>
        private int m_length;

        /// <summary>
        /// Each of these four pools may be empty when its group is excluded. Generate concatenates
        /// all four, so only the combined length matters for picking.
        /// </summary>
        private string m_allowedLowerCaseLetterCharacters;
        private string m_allowedUpperCaseLetterCharacters;
        private string m_allowedNumberCharacters;
        private string m_allowedSymbolCharacters;
        #endregion

        /// <summary>
        /// Property indicating if this options object uses a cryptographic
        /// random number generator
        /// </summary>
        public bool UseCryptographicRandomNumberGenerator { get; private set; } = true;

        /// <summary>
        /// Gets the number of characters to use in the password.
        /// </summary>
        public int Length
        {
            // Set only by the constructors, so an instance never changes its length after
            // construction.
            get { return m_length; }
            private set { m_length = value; }
        }

        /// <summary>
        /// Gets the list of characters that can be used as
        /// lower case letters in the password.
        /// </summary>
        public string AllowedLowerCaseLetterCharacters
        {
            // Holds either one of the constants above, a caller-supplied string, or string.Empty
            // when the group is switched off.
            get { return m_allowedLowerCaseLetterCharacters; }
            private set { m_allowedLowerCaseLetterCharacters = value; }
        }

        /// <summary>
        /// Gets the list of characters that can be used as
        /// upper case letters in the password.
        /// </summary>
        public string AllowedUpperCaseLetterCharacters
        {
            get { return m_allowedUpperCaseLetterCharacters; }
            private set { m_allowedUpperCaseLetterCharacters = value; }
        }

        /// <summary>
        /// Gets the list of characters that can be used as
        /// numbers in the password.
        /// </summary>
        public string AllowedNumberCharacters
        {
            get { return m_allowedNumberCharacters; }
            private set { m_allowedNumberCharacters = value; }
        }

        /// <summary>
        /// Gets the list of characters that can be used as
        /// symbols in the password.
        /// </summary>
        public string AllowedSymbolCharacters
        {
            get { return m_allowedSymbolCharacters; }
            private set { m_allowedSymbolCharacters = value; }
        }

        /// <summary>
        /// The single pool Generate draws from, built as lower + upper + digits + symbols. A
        /// character listed in two groups appears twice, which doubles its chance of being picked.
        /// If every group is empty, the result is empty and no character can be drawn.
        /// </summary>
        public string AllowedCharacters
        {
            get
            {
                // Concatenation treats a null group as empty, so a null passed to the string
                // constructor does not fail here. Only an all-empty result breaks generation.
                return AllowedLowerCaseLetterCharacters +
                AllowedUpperCaseLetterCharacters +
                AllowedNumberCharacters +
                AllowedSymbolCharacters;
            }
        }

        /// <summary>
        /// Contructs a password generator settings instance
        /// with some default values.
        /// </summary>
        public RoyalPasswordGeneratorSettingsComplex() : this(Length_Medium) { }

        /// <summary>
        /// Contructs a password generator settings instance.
        /// Settings will use the given length with
        /// default values for lower case letters,
        /// upper case letters, numbers, and symbols.
        /// </summary>
        /// <param name="length">Number of characters to use in the password.</param>
        public RoyalPasswordGeneratorSettingsComplex(int length) :
            this(length,
                 AllowedLowerCaseLetterCharacters_All,
                 AllowedUpperCaseLetterCharacters_All,
                 AllowedNumberCharacters_All,
                 AllowedSymbolCharacters_All)
        { }

        /// <summary>
        /// Builds complex settings from the simple form. Lower case letters are always included
        /// (the literal true), so this path never produces a pool without lower case letters.
        /// </summary>
        public RoyalPasswordGeneratorSettingsComplex(RoyalPasswordGeneratorSettings simpleSettings) :
            this(simpleSettings.Length,
                true,
                simpleSettings.IncludeUpperCaseLetters,
                simpleSettings.IncludeDigits,
                simpleSettings.IncludeSymbols,
                simpleSettings.AvoidAmbiguousCharacters)
        { }

        /// <summary>
        /// Contructs a password generator settings instance.
        /// Settings for allowed characters will use given
        /// booleans to determine the lists of characters that
        /// are available to be used in the password.
        /// </summary>
        /// <param name="length">Number of characters to use in the password.</param>
        /// <param name="includeLowerCaseLetterCharacters">Include lower case letters?</param>
        /// <param name="includeUpperCaseLetterCharacters">Include upper case letters?</param>
        /// <param name="includeNumbers">Include numebers?</param>
        /// <param name="includeSymbols">Include symbols?</param>
        /// <param name="avoidAmbiguousCharacters">Avoid characters that may not be
        /// distinguishable from other characters?</param>
        public RoyalPasswordGeneratorSettingsComplex(int length,
                                              bool includeLowerCaseLetterCharacters,
                                              bool includeUpperCaseLetterCharacters,
                                              bool includeNumbers,
                                              bool includeSymbols,
                                              bool avoidAmbiguousCharacters)
        {
            // Each group is empty when excluded. Otherwise it uses the reduced set when avoiding
            // ambiguous characters; for example, upper case drops from 26 to 21 characters and
            // digits from 10 to 5.
            Length = length;
            AllowedLowerCaseLetterCharacters = includeLowerCaseLetterCharacters
                    ? (avoidAmbiguousCharacters
                        ? RoyalPasswordGeneratorSettingsComplex.AllowedLowerCaseLetterCharacters_NonAmbiguous
                        : RoyalPasswordGeneratorSettingsComplex.AllowedLowerCaseLetterCharacters_All)
                    : string.Empty;
            AllowedUpperCaseLetterCharacters = includeUpperCaseLetterCharacters
                    ? (avoidAmbiguousCharacters
                        ? RoyalPasswordGeneratorSettingsComplex.AllowedUpperCaseLetterCharacters_NonAmbiguous
                        : RoyalPasswordGeneratorSettingsComplex.AllowedUpperCaseLetterCharacters_All)
                    : string.Empty;
            AllowedNumberCharacters = includeNumbers
                    ? (avoidAmbiguousCharacters
                        ? RoyalPasswordGeneratorSettingsComplex.AllowedNumberCharacters_NonAmbiguous
                        : RoyalPasswordGeneratorSettingsComplex.AllowedNumberCharacters_All)
                    : string.Empty;
            AllowedSymbolCharacters = includeSymbols
                    ? (avoidAmbiguousCharacters
                        ? RoyalPasswordGeneratorSettingsComplex.AllowedSymbolCharacters_NonAmbigous
                        : RoyalPasswordGeneratorSettingsComplex.AllowedSymbolCharacters_All)
                    : string.Empty;
        }

        /// <summary>
        /// Contructs a password generator settings instance.
        /// Settings for allowed characters will use the given
        /// lists to determine the characters that are available
        /// to be used in the password.
        /// </summary>
        /// <param name="length">Number of characters to use in the password.</param>
        /// <param name="allowedLowerCaseLetterCharacters">List of characters
        /// that can be used as lower case letters in the password.</param>
        /// <param name="allowedUpperCaseLetterCharacters">List of characters
        /// that can be used as upper case letters in the password.</param>
        /// <param name="allowedNumberCharacters">List of characters
        /// that can be used as numbers in the password.</param>
        /// <param name="allowedSymbolCharacters">List of characters
        /// that can be used as symbols in the password.</param>
        public RoyalPasswordGeneratorSettingsComplex(int length,
                                              string allowedLowerCaseLetterCharacters,
                                              string allowedUpperCaseLetterCharacters,
                                              string allowedNumberCharacters,
                                              string allowedSymbolCharacters)
        {
            // Stores the strings as given, with no check for null, empty or duplicate characters.
            // Both UseCryptographicRandomNumberGenerator and this constructor leave the
            // cryptographic generator enabled.
            Length = length;
            AllowedLowerCaseLetterCharacters = allowedLowerCaseLetterCharacters;
            AllowedUpperCaseLetterCharacters = allowedUpperCaseLetterCharacters;
            AllowedNumberCharacters = allowedNumberCharacters;
            AllowedSymbolCharacters = allowedSymbolCharacters;
        }
    }
}
