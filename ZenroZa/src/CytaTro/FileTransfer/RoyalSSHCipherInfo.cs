using Rebex.Net;

namespace CytaTro.FileTransfer
{
    /// <summary>
    /// Extension helpers that pass every conversion to a matching parser or formatter. No mapping
    /// is kept in this class.
    /// </summary>
    public static class RoyalSSHCipherInfo
    {
        /// <summary>
        /// SshParameterDefaults.Create is called on every read, and nothing is cached in this
        /// class.
        /// </summary>
        public static SshParameters DefaultSSHParamters
        {
            get
            {
                return SshParameterDefaults.Create();
            }
        }
        
        /// <summary>
        /// Converts a string to <see cref="SshHostKeyAlgorithm"/>
        /// </summary>
        /// <param name="algorithmString">string to convert</param>
        /// <returns> SshHostKeyAlgorithm</returns>

        public static SshHostKeyAlgorithm ToSshHostKeyAlgorithm(this string algorithmString)
        {
            // This is an extension on string, so it can be called directly on a stored algorithm
            // name. How null or unknown text is handled is left to the parser.
            return SshHostKeyAlgorithmParser.Parse(algorithmString);
        }

        /// <summary>
        /// Converts a SshEncryptionAlgorithm value to a  textual representation
        /// </summary>
        /// <param name="flags">SshEncryptionAlgorithm to convert</param>
        /// <returns>textual representation of SshEncryptionAlgorithm</returns>
        public static string GetTextualRepresentation(this SshEncryptionAlgorithm flags)
        {
            return SshEncryptionAlgorithmFormatter.Format(flags);
        }

        /// <summary>
        /// Converts a SshHostKeyAlgorithm value to a  textual representation
        /// </summary>
        /// <param name="flags">SshHostKeyAlgorithm to convert</param>
        /// <returns>textual representation of SshHostKeyAlgorithm</returns>
        public static string GetTextualRepresentation(this SshHostKeyAlgorithm flags)
        {
            // These overloads differ only in the enum type, and the argument's static type decides
            // which formatter runs.
            return SshHostKeyAlgorithmFormatter.Format(flags);
        }

        /// <summary>
        /// Converts a SshEncryptionMode value to a  textual representation
        /// </summary>
        /// <param name="flags">SshEncryptionMode to convert</param>
        /// <returns>textual representation of SshEncryptionMode</returns>
        public static string GetTextualRepresentation(this SshEncryptionMode flags)
        {
            return SshEncryptionModeFormatter.Format(flags);
        }

        /// <summary>
        /// Converts a SshKeyExchangeAlgorithm value to a textual representation
        /// </summary>
        /// <param name="flags">SshKeyExchangeAlgorithm to convert</param>
        /// <returns>textual representation of SshKeyExchangeAlgorithm</returns>
        public static string GetTextualRepresentation(this SshKeyExchangeAlgorithm flags)
        {
            return SshKeyExchangeAlgorithmFormatter.Format(flags);
        }

        /// <summary>
        /// Converts a SshMacAlgorithm value to a textual representation
        /// </summary>
        /// <param name="flags">SshMacAlgorithm to convert</param>
        /// <returns> textual representation of SshMacAlgorithm</returns>
        public static string GetTextualRepresentation(this SshMacAlgorithm flags)
        {
            return SshMacAlgorithmFormatter.Format(flags);
        }
    }
}
