#region File Scope Suppressions

#endregion

namespace MelteRel.ApplicationBase.Interface.Constants
{
   /// <summary>
   /// This class defines the Application wide constants 
   /// </summary>
   public class ApplicationConstants
   {
      #region Constants

      /// <summary>
      /// Default Project File Name.
      /// </summary>
      public const string DefaultProjectName = "New Project";

      /// <summary>
      /// ShellWorkspace will be root workspace that is already
      /// defined in Shell and we are reusing same.
      /// </summary>
      public const string RootWorkSpace = "ShellWorkspace";

      /// <summary>
      /// Gives FDT domain ID number. According to FDT specification.
      /// </summary>
      public const string FDT_DOMAIN_ID = "FDT";

      /// <summary>
      /// This version string is kept as a const, so any assembly that references it compiles the
      /// value into itself. A change here only takes effect in modules that are rebuilt.
      /// </summary>
      public const string PROJECT_DATA_VERSION = "1.0.0.0";

      #endregion Constants
   }
}
