using System;
using MelteRel.Infrastructure.Interface;
#region File Scope Suppressions
using MelteRel.ApplicationBase.Interface.Enumerations;

#endregion
namespace MelteRel.ApplicationBase.Interface.Actions
{
   /// <summary>
   /// This class is used to send event arguments to the respective event triggered by AddActions.
   /// </summary>
   /// <remarks>
   /// The provided constructors can be extended if required.
   /// </remarks>
   /// <typeparam name="T">Type of the data element that is being passed.</typeparam>
   public class ActionEventArgs<T> : CancelEventArgs<T>
   {
      
      
      /// <summary>
      /// Initializes a new instance of the <see cref="ActionEventArgs&lt;T&gt;"/> class.
      /// </summary>
      /// <param name="data">The data.</param>
      public ActionEventArgs(T data) : base(data)
      {
         // A new instance starts as Success, with both messages and progress shown, until a
         // handler changes it.
         ActionState = ActionState.Success;
         DisplayProgress = true;
         DisplayMessages = true;
      }
      /// <summary>
      /// This constructor lets the caller suppress message boxes or progress display.
      /// </summary>
      public ActionEventArgs(T data, bool displayMessages, bool displayProgress): base(data)
      {
         ActionState = ActionState.Success;
         DisplayMessages = displayMessages;
         DisplayProgress = displayProgress;
      }

      /// <summary>
      /// This constructor does not set DisplayMessages or DisplayProgress, so both keep their
      /// default of false.
      /// </summary>
      public ActionEventArgs(T data, FileFormatType actionId): base(data)
      {
         ActionState = ActionState.Success; //To make sure to get Success value if not set.
         this.ActionId = actionId;
      }
      public string RetErrorMessage { get; set; }

      public bool DisplayMessages { get; set; }

      public bool DisplayProgress { get; set; }

      /// <summary>
      /// Gets or sets the action id.
      /// </summary>
      /// <value>The action id.</value>
      public FileFormatType ActionId { get; set; }

      /// <summary>
      /// Gets or sets the action state.
      /// </summary>
      /// <value>The action state.</value>
      public ActionState ActionState { get; set; }
   }
}
