#region File Scope Suppressions

#endregion

namespace MelteRel.ApplicationBase.Interface.Constants
{
   /// <summary>
   /// Settings Constant values for the Application FrameworkSettings file.
   /// </summary>
   public class SettingsConstants
   {
      #region Constants

      /// <summary>
      /// These values are keys looked up in the settings file, so each one must match the name of
      /// an entry in that file.
      /// </summary>
      public const string ApplicationHelp = "ApplicationHelp";
      public const string ApplicationTutorial = "ApplicationTutorial";
      public const string ApplicationGettingStartedHelp = "ApplicationGettingStartedHelp";

      #endregion Constants
   }
}
