/*
 * Defines two enums, one for file formats, with None as the zero default, and one for loader file
 * kinds.
 */
#region Using Directives
#endregion
namespace MelteRel.ApplicationBase.Interface.Enumerations
{
    public enum FileFormatType
    {
        None,
        SoMoveFile,
        Multi_LoaderFile,
        GraphicalDisplayTerminalFile,
        ExcelFile
    }

    public enum LoaderFileType
    {
        MultiLoader,
        SoMoveMobile
    }
}
