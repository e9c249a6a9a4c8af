using System.Security.Cryptography;
using System.Linq;

namespace CytaTro.Utils
{
    /// <summary>
    /// A password generator.
    /// </summary>
    public class RoyalPasswordGenerator
    {
        #region Constants
        /// <summary>
        /// Password strength level names in order from weakest to strongest.
        /// </summary>
        public static readonly string[] StrengthLevelNames = new string[] {
                "Very Weak",
                "Weak",
                "Moderate",
                "Strong",
                "Very Strong"
            };

        /// <summary>
        /// Password strength level colors in order from weakest to strongest.
        /// </summary>
        public static readonly string[] StrengthLevelColors = new string[] {
                StringDecoder.GetString(21036),
                StringDecoder.GetString(21028),
                StringDecoder.GetString(21052),
                StringDecoder.GetString(21044),
                StringDecoder.GetString(21004)
            };
        #endregion

        #region Fields
        /// <summary>
        /// Chosen once in the constructor from the settings passed there. Replacing Settings later
        /// does not switch the generator kind.
        /// </summary>
        private readonly IRandomNumberGenerator m_randomNumberGenerator;

        private RoyalPasswordGeneratorSettingsComplex m_settings;
        #endregion

        /// <summary>
        /// Settings for the password to be generated.
        /// </summary>
        public RoyalPasswordGeneratorSettingsComplex Settings
        {
            get { return m_settings; }
            // Can be replaced after construction. Generate reads the new length and pools, but
            // keeps the random generator chosen originally.
            set { m_settings = value; }
        }

        /// <summary>
        /// Constructs a password generator with default settings
        /// from <see cref="RoyalPasswordGeneratorSettingsComplex()"/>.
        /// </summary>
        public RoyalPasswordGenerator() : this(new RoyalPasswordGeneratorSettingsComplex()) { }

        public RoyalPasswordGenerator(RoyalPasswordGeneratorSettings simpleSettings) : this(new RoyalPasswordGeneratorSettingsComplex(simpleSettings)) { }

        /// <summary>
        /// Constructs a password generator with the given settings.
        /// If the settings specify a true property for
        /// <see cref="RoyalPasswordGeneratorSettingsComplex.UseCryptographicRandomNumberGenerator"/>,
        /// then a <see cref="CryptographicRandomNumberGenerator"/>
        /// will be used; otherwise a <see cref="BasicRandomNumberGenerator"/>
        /// will be used.
        /// </summary>
        /// <param name="settings">Settings instance that 
        /// indicates options to use when generating passwords.</param>
        public RoyalPasswordGenerator(RoyalPasswordGeneratorSettingsComplex settings)
        {
            // The generator kind is fixed at this point. A null settings argument throws here
            // before anything is assigned.
            if (settings.UseCryptographicRandomNumberGenerator == true)
            {
                m_randomNumberGenerator = new CryptographicRandomNumberGenerator();
            }
            else
            {
                m_randomNumberGenerator = new BasicRandomNumberGenerator();
            }

            Settings = settings;
        }

        /// <summary>
        /// Generates a password from the characters allowed by
        /// the current <see cref="Settings"/>.
        /// </summary>
        /// <returns>The generated password.</returns>
        public string Generate()
        {
            // Read once so every position samples the same pool. If the pool is empty, the
            // indexing below throws once Length is above zero.
            string allAvailableCharacters = Settings.AllowedCharacters;
            char[] passwordCharacters = new char[Settings.Length];
            // Each position is picked independently and uniformly from the combined pool. No group
            // is guaranteed to appear, so a 4-character password may contain no digit even when
            // digits are allowed.
            for (int i = 0; i < Settings.Length; ++i)
            {
                // Next takes an exclusive upper bound, so the index stays within 0..Length-1 of
                // the pool.
                passwordCharacters[i] = allAvailableCharacters[
                    m_randomNumberGenerator.Next(0, allAvailableCharacters.Length)];
            }

            string password = new string(passwordCharacters);

            return password;
        }
    }
}
