namespace TinyIoC
{
    /// <summary>
    /// Defines actions to take when a named resolution fails
    /// </summary>
    public enum NamedResolutionFailureActions
    {
        /// <summary>
        /// Attempt unnamed resolution
        /// </summary>
        AttemptUnnamedResolution,
        /// <summary>
        /// Fail resolution
        /// </summary>
        Fail,
    }

    /// <summary>
    /// Defines the actions to take on unregistered type resolution attempt.
    /// </summary>
    /// <remarks>Caveat : GenericsOnly will cause all unregistered concrete types to be expllicitly registered. This will disable the use of internal
    /// ctor selection.</remarks>
    public enum UnregisteredResolutionActions
    {
        /// <summary>
        /// Attempt to resolve type, even if the type isn't registered.
        ///
        /// Registered types/options will always take priority.
        /// </summary>
        AttemptResolve,
        /// <summary>
        /// Fail resolution if type not explicitly registered
        /// </summary>
        Fail,
        /// <summary>
        /// Attempt to resolve unregistered type if requested type is generic
        /// and no registration exists for the specific generic parameters used.
        ///
        /// Same behaviour as <see cref="AttemptResolve"/> for non-generic types.
        /// </summary>
        GenericsOnly,
    }
}
