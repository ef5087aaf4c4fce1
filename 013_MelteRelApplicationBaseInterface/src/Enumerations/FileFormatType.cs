#region Using Directives
#endregion
namespace MelteRel.ApplicationBase.Interface.Enumerations
{
    /// <summary>
    /// None is the default value, so an unset field reads as no format.
    /// </summary>
    public enum FileFormatType
    {
        None,
        SoMoveFile,
        Multi_LoaderFile,
        GraphicalDisplayTerminalFile,
        ExcelFile,
        // The export file choices of 025 Utility.GetFileFormatType (binary, CSV) and the older Excel format.
        Binary,
        Csv,
        Excel97
    }

    /// <summary>
    /// Distinguishes the target of a loader file export.
    /// </summary>
    public enum LoaderFileType
    {
        MultiLoader,
        SoMoveMobile
    }
}
