namespace CytaTro.SSHTunneling
{
    /// <summary>
    /// Specifies the tnnel state.
    /// </summary>
    public enum SSHTunnelStates
    {
        /// <summary>
        /// The tunnel is closed.
        /// </summary>
        Closed,

        /// <summary>
        /// A connection is being established.
        /// </summary>
        Opening,

        /// <summary>
        /// A connection is open.
        /// </summary>
        Opened,

        /// <summary>
        /// The connection is being closed.
        /// </summary>
        Closing,
    }

    /// <summary>
    /// Specifies the tnnel waiting state.
    /// </summary>
    public enum SSHTunnelWaitStates
    {
        /// <summary>
        /// The tunnel is not waiting.
        /// </summary>
        NotWaiting,

        /// <summary>
        /// Wait for banner acknowledgement.
        /// </summary>
        WaitForBannerAcknowledgement,

        /// <summary>
        /// Wait for fingerprint trust.
        /// </summary>
        WaitForFingerprintTrust,

        /// <summary>
        /// Wait for custom authentication.
        /// </summary>
        WaitForCustomAuthentication
    }
}
