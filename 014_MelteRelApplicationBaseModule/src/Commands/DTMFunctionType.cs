namespace MelteRel.ApplicationBase.Module.Commands
{
    /// <summary>
    /// Allows to differentiate between the types of functions any real DT can provide.
    /// Functions or StandFunction are "multi-function-types" meaning they combine all function types of it's type.
    /// e.g. Functions == all Functions, StandardFunctions == all StandardFunctions.
    /// </summary>
    public enum DTMFunctionType
    {
        /// <summary>
        /// Root-Function type for real FDT functions.
        /// </summary>
        Functions,
        /// <summary>
        /// Root-Function type for FDT standard functions.
        /// </summary>
        StandardFunctions,
        /// <summary>
        /// Specific function.
        /// </summary>
        Function,
        /// <summary>
        /// Specific standard function.
        /// </summary>
        StandardFunction,
        /// <summary>
        /// Documents (help and user manuals) for the device and application.
        /// </summary>
        Document,
    }
}
