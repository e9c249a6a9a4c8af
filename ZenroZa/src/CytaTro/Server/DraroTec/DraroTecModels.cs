/*
 * Enumerations for a server module: MFA provider kinds, response states, MFA return codes, and
 * hosting mode and protocol.
 */
namespace CytaTro.Server.DraroTec
{
    /// <summary>
    /// NotAvailable is zero, so default(MfaProvider) is NotAvailable.
    /// </summary>
    public enum MfaProvider
    {
        NotAvailable = 0,
        Generic_TOTP = 1,
        Yubikey      = 2,
        Duo          = 3,
    }
    
    /// <summary>
    /// Each non-success state uses a distinct single bit, 1 through 128, with -1 for unset; no
    /// Flags attribute is declared.
    /// </summary>
    public enum ResponseStates
    {
        State_Uninitialized     = -1,
        State_Success           = 0,
        State_ConnectionError   = 1,
        State_ModuleError       = 2,
        State_UnknownError      = 4,
        State_ModuleMissingError= 8,
        State_LicensingError    = 16,
        State_MFAError          = 32,
        State_Error             = 64,
        State_Timeout           = 128
    }

    public enum MfaReturnCode
    {
        /// <summary>
        /// All members are negative, so default(MfaReturnCode) matches no named member.
        /// </summary>
        NotAvailable = -1,
        ConfigureMfaProviderIsNotSupportedAnymore = -2, // Configuration of MFA is depricated and not supported anymore!
        NoOrWrongMfaCodeProvided = -3,
        MfaConfigurationRequiredForUser = -4,
        MfaConfigurationAlreadyExistingForUser = -5,
        MfaDeny = -6,
    }

    public enum FendaTorHostingMode
    {
        SelfHosted = 0,
        Local = 1,
    }

    public enum FendaTorHostingProtocol
    {
        Http = 0,
        Https = 1,
    }
}
