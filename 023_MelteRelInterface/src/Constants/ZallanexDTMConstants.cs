namespace MelteRel.Interface.Constants
{
    /// <summary>
    /// A Class for identifying DTM constant
    /// </summary>
    public static class ZallanexDTMConstants
    {
        /// <summary>
        /// Constant variable
        /// </summary>
        public const string FUNCTION_DEEPIDENTIFY = "DeepIdentify";

        /// <summary>
        /// Constant variable
        /// </summary>
        public const string FUNCTION_IDENTIFYDIALOG = "Identify information";
    }
}
