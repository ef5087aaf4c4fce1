/*
 * Serves as the common base for actions. The container fills the ServiceDependency properties, and
 * Execute(sender, args) wraps the overridable Execute(args) with the isExecuting flag.
 * ExecuteAction and ExecuteActionWithStatus dispatch other named actions through the action
 * catalog, passing this action and its work item. The context helpers read and write string
 * properties of the FDT domain context. ActionCatalog, ContextService and MessageService must be
 * injected before the helpers that use them are called.
 */
#region File Scope Suppressions
using System.ComponentModel;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using MelteRel.Infrastructure.Interface.Services;
using MelteRel.ApplicationBase.Interface.Services;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using MelteRel.ApplicationBase.Interface.Properties;
using MelteRel.ApplicationBase.Interface.Actions;
using System.Resources;
using MelteRel.ApplicationBase.Interface.PropertyManagement;
using MelteRel.ApplicationBase.Interface.Commands;
using MelteRel.ApplicationBase.Interface.Constants;

#endregion

namespace MelteRel.ApplicationBase.Interface.Actions
{
   /// <summary>
   /// This class is base class for all the action classes. 
   /// </summary>
   public abstract class ActionBase
   {
      private readonly ICommand command;
      private IProjectService projectService;
      private IMessageBoxService messageService;
      private ICatalogService catalogService;
      IActionCatalogService actionCatalog;
      WorkItem workItem;
      /// <summary>
      /// Defaults to false, so CancelAction reports false until a subclass or caller sets
      /// IsCancellable to true.
      /// </summary>
      bool isCancellable;
      protected bool isExecuting;
      /// <summary>
      /// Derived actions record the outcome of a run here, together with lastErrorString. The
      /// constructor starts it at true.
      /// </summary>
      protected bool lastExecutionStatus;
      private IContextService contextService;

      [ServiceDependency]
      public IActionCatalogService ActionCatalog
      {
         get { return actionCatalog; }
         set { actionCatalog = value; }
      }
      [ServiceDependency]
      public ICatalogService CatalogService
      {
         get { return catalogService; }
         set { catalogService = value; }
      }



      [ServiceDependency]
      public WorkItem WorkItem
      {
         get { return this.workItem; }
         set { this.workItem = value; }
      }

      [ServiceDependency]
      public IProjectService ProjectService
      {
         get { return projectService; }
         set { projectService = value; }
      }

      [ServiceDependency]
      public IMessageBoxService MessageService
      {
         get { return messageService; }
         set { messageService = value; }
      }

      [ServiceDependency]
      public IContextService ContextService
      {
         get { return this.contextService; }
         set { this.contextService = value; }
      }

      /// <summary>
      /// Instantiates a new instance of the class with the given task id.
      /// </summary>
      protected ActionBase(string taskID)
         : this(taskID, null)
      {
      }

      /// <summary>
      /// initializes a new instance of the <see cref="ActionBase" /> class without Command.
      /// </summary>
      protected ActionBase()
         : this(null, null)
      {
         this.actionId = Helper.GenerateUniqueId("A");
      }

      /// <summary>
      /// Field initializers run before any constructor body, so the assignments in the constructors
      /// replace this empty default.
      /// </summary>
      string actionId = string.Empty;
      protected string lastErrorString = string.Empty;
      /// <summary>
      /// Initializes a new instance of the <see cref="ActionBase"/> class.
      /// </summary>
      /// <param name="actionId">The action id.</param>
      /// <param name="command">The command.</param>
      protected ActionBase(string actionId, ICommand command)
      {
         // A null or empty id gets a generated id with prefix "A"; for example, ActionBase("Save",
         // null) keeps "Save" as its id.
         if (string.IsNullOrEmpty(actionId))
         {
            this.actionId = Helper.GenerateUniqueId("A");
         }
         else
         {
            this.actionId = actionId;
         }

         this.command = command;
         this.isExecuting = false;
         this.lastErrorString = string.Empty;
         // Starting at true means an action that has never run reports success through
         // LastExecutionStatus.
         this.lastExecutionStatus = true;
      }

      /// <summary>
      /// Whether this action can be terminated prematurely or not.
      /// </summary>
      public virtual bool IsCancellable
      {
         get { return this.isCancellable; }
         set { this.isCancellable = value; }
      }

      public string LastErrorString
      {
         get { return this.lastErrorString; }
      }
      public bool LastExecutionStatus
      {
         get { return this.lastExecutionStatus; }
      }

      /// <summary>
      /// Gets or sets the action id.
      /// </summary>
      /// <value>The action id.</value>
      public string ActionId
      {
         get { return this.actionId; }
         set { this.actionId = value; }
      }

      /// <summary>
      /// Execute with parameter.
      /// </summary>
      public virtual bool Execute(object args)
      {
         // The base version only raises the flag and reports success; overrides supply the real
         // work. It does not lower the flag again, so callers other than Execute(sender, args)
         // leave IsExecuting true.
         this.isExecuting = true;
         return true;
      }

      public virtual void Execute(object sender, object args)
      {
         try
         {
            // The event-handler form discards the bool from Execute(args). The finally block
            // lowers the flag even when an override throws, so IsExecuting is true only for the
            // duration of this call.
            this.isExecuting = true;
            Execute(args);
         }
         finally
         {
            this.isExecuting = false;
         }
      }

      /// <summary>
      /// Gets the is executing.
      /// </summary>
      /// <value>The is executing.</value>
      public virtual bool IsExecuting
      {
         get { return this.isExecuting; }
      }

      public virtual void ExecuteAction(string actionName)
      {
         ExecuteAction(actionName, null);
      }

      public virtual void ExecuteAction(string actionName, object args)
      {
         // The catalog receives this action as the caller and this action's work item as the
         // context to run in.
         actionCatalog.Execute(actionName, workItem, this, args);
      }

      public virtual bool ExecuteActionWithStatus(string actionName)
      {
         return ExecuteActionWithStatus(actionName, null);
      }
      public virtual bool ExecuteActionWithStatus(string actionName, object args)
      {
         // A caller's CancelEventArgs is reused so the caller can see a handler setting Cancel.
         // Any other args value, null included, is replaced by a fresh CancelEventArgs, so that
         // value is not passed on to the action.
         CancelEventArgs results = args as CancelEventArgs;
         if (results == null)
         {
            results = new CancelEventArgs();
         }

         actionCatalog.Execute(actionName, workItem, this, results);

         // For example, when the caller passes null and a handler sets Cancel to true, the method
         // returns false; if no handler touches Cancel, it returns true.
         return !results.Cancel;
      }


      #region Utility Methods

      public virtual DialogResult DisplayErrorMessage(string message, string title)
      {
         // Both message helpers return the DialogResult from the injected message service and
         // differ only in the icon.
         return this.messageService.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      public virtual DialogResult DisplaySuccessMessage(string message, string title)
      {
         return this.messageService.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
      #endregion

      /// <summary>
      /// Cancels the action. If the class of the action declares that it is cancellable, it must
      /// implement this method. <seealso cref="IsCancellable"/>
      /// </summary>
      /// <param name="force">true to forcibly cancel, else a false will initiate a cancel operation.</param>
      public virtual bool CancelAction(bool force)
      {
         // The base version ignores force and simply returns the current IsCancellable value.
         if (!this.isCancellable)
         {
            return false;
         }

         return true;
      }

      public virtual void SetActiveAction(string actionName)
      {
         // Each lookup step, context existence, then the context, then its property provider, ends
         // quietly when the piece is missing, and nothing is written.
         if (!this.contextService.ContextExists(ApplicationConstants.FDT_DOMAIN_ID))
         {
            return;
         }

         IContext context = this.contextService.GetContext(ApplicationConstants.FDT_DOMAIN_ID);
         if (context == null)
         {
            return;
         }

         IPropertyProvider propertyProvider = context.GetPropertyProvider();
         if (propertyProvider == null)
         {
            return;
         }

         // Writes only when no active action is recorded yet or when the new name is empty. With
         // ActiveAction "A1", SetActiveAction("A2") leaves "A1" in place; SetActiveAction("")
         // clears it, after which "A2" can be set.
         if (string.IsNullOrEmpty(propertyProvider.GetProperty("ActiveAction")) || string.IsNullOrEmpty(actionName))
         {
            propertyProvider.SetProperty("ActiveAction", actionName);
         }
      }

      public string GetActiveAction()
      {
         // Reads the same "ActiveAction" key that SetActiveAction writes.
         return GetAction("ActiveAction");
      }

      public string GetAction(string propertyId)
      {
         // Remains string.Empty when the FDT context or its provider is missing. Otherwise the
         // provider's value for propertyId is returned as is.
         string sResult = string.Empty;
         if (!this.contextService.ContextExists(ApplicationConstants.FDT_DOMAIN_ID))
         {
            return sResult;
         }

         IContext context = this.contextService.GetContext(ApplicationConstants.FDT_DOMAIN_ID);
         if (context == null)
         {
            return sResult;
         }

         IPropertyProvider propertyProvider = context.GetPropertyProvider();
         if (propertyProvider == null)
         {
            return sResult;
         }

         sResult = propertyProvider.GetProperty(propertyId);
         return sResult;
      }

      public virtual void SetPropertyValue(string propertyName, string propertyValue)
      {
         if (!this.contextService.ContextExists(ApplicationConstants.FDT_DOMAIN_ID))
         {
            return;
         }

         IContext context = this.contextService.GetContext(ApplicationConstants.FDT_DOMAIN_ID);
         if (context == null)
         {
            return;
         }

         IPropertyProvider propertyProvider = context.GetPropertyProvider();

         // Unlike SetActiveAction, this overwrites the property unconditionally whenever a
         // provider exists.
         if (propertyProvider != null)
         {
            propertyProvider.SetProperty(propertyName, propertyValue);
         }
      }


      /// <summary>
      /// Both static fields are shared by every instance of every ActionBase subclass, not held per
      /// action.
      /// </summary>
      protected static bool IsApplicationExiting = false;
      protected static string IDENTIFY_UC = string.Empty;


   }
}
