using System;

namespace MelteRel.ApplicationBase.Interface.Actions
{
   /// <summary>
   /// This enum tell us about the status of the action.
   /// </summary>
   public enum ActionState
   {
      /// <summary>
      /// Action was a success.
      /// </summary>
      Success,

      /// <summary>
      /// Action failed.
      /// </summary>
      Failed,

      /// <summary>
      /// The action was cancelled.
      /// </summary>
      Cancelled,

      /// <summary>
      /// The action was cancelled by the user.
      /// </summary>
      CancelledByUser,

      /// <summary>
      /// The action timeout occurred.
      /// </summary>
      TimedOut,

      /// <summary>
      /// The action is in progress.
      /// </summary>
      InProgress
   }
}
