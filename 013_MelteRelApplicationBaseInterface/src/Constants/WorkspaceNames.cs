#region File Scope Suppressions

#endregion

namespace MelteRel.ApplicationBase.Interface.Constants
{
   /// <summary>
   /// This class contains constants for all Workspace names that are used
   /// by Application.
   /// </summary>
   public class WorkspaceNames
   {
      #region Constants

      /// <summary>
      /// This is the name of the workspace that holds the launch bar.
      /// </summary>
      public const string LaunchBarWorkspace = "LaunchBarWorkspace";

      /// <summary>
      /// This is the name of the workspace in which modal windows are shown.
      /// </summary>
      public const string ModalWindows = "ModalWindows";
      
      /// <summary>
      /// This is the name of the workspace that holds the main layout.
      /// </summary>
      public const string LayoutWorkspace = "LayoutWorkspace";

      /// <summary>
      /// This is the name of the workspace in which device views are shown. It is written as
      /// "WorkSpace", with a capital S.
      /// </summary>
      public const string DeviceWorkSpace = "DeviceWorkSpace";

      #endregion Constants
   }
}
