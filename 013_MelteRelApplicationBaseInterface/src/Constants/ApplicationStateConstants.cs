#region File Scope Suppressions

#endregion

namespace MelteRel.ApplicationBase.Interface.Constants
{
   /// <summary>
   /// Defines the shell UI states
   /// </summary>
   public class ApplicationStateConstants: ZallanexElectric.Cet.Shell.StateConstants
   {
      #region Constants

      /// <summary>
      /// Defines Program is in Project Open State
      /// </summary>
      public const string ProjectOpen = "ProjectOpenState";

      /// <summary>
      /// Defines Program is in Project Closed State
      /// </summary>
      public const string ProjectClosed = "ProjectClosedState";

      /// <summary>
      /// Defines Program is in Project New State
      /// </summary>
      public const string ProjectNew = "ProjectNewState";

      /// <summary>
      /// Defines Program is in Project Dirty State
      /// </summary>
      public const string ProjectDirty = "ProjectRequiresSave";

      /// <summary>
      /// Defines Program is in Tool Busy State
      /// </summary>
      public const string ToolBusy = "Busy";
      /// <summary>
      /// Defines Program is in Tool Ready State
      /// </summary>
      public const string Ready = "ReadyForAction";
      #endregion Constants
   }
}
