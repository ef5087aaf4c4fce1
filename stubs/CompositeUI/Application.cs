// Stand-in for the Composite UI Application Block, written from this repository's callers:
// the application bases. Run(): root work item, required services, AddServices, the shell
// (built through the root work item), AfterShellCreated, the modules of the catalog, Start(),
// and when Start returns (the shell closed) the root work item is terminated.
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Services;
using Microsoft.Practices.CompositeUI.UIElements;

namespace Microsoft.Practices.CompositeUI
{
    public abstract class CabApplication<TWorkItem> where TWorkItem : WorkItem, new()
    {
        public TWorkItem RootWorkItem { get; private set; }

        public void Run()
        {
            RootWorkItem = new TWorkItem();
            AddRequiredServices();
            AddServices();
            RootWorkItem.BuildUp(RootWorkItem);
            OnRootWorkItemInitialized();
            IModuleEnumerator enumerator = RootWorkItem.Services.Get<IModuleEnumerator>(true);
            RootWorkItem.Services.Get<IModuleLoaderService>(true).Load(RootWorkItem, enumerator.EnumerateModules());
            RootWorkItem.Run();
            Start();
            RootWorkItem.Terminate();
        }

        /// <summary>Module enumerator (the catalog file), module loader and UI adapter catalog.</summary>
        protected virtual void AddRequiredServices()
        {
            RootWorkItem.Services.Add<IModuleEnumerator>(new FileCatalogModuleEnumerator());
            RootWorkItem.Services.Add<IModuleLoaderService>(new ModuleLoaderService());
            RootWorkItem.Services.Add<IUIElementAdapterFactoryCatalog>(new UIElementAdapterFactoryCatalog());
        }

        protected virtual void AddServices() { }

        protected virtual void OnRootWorkItemInitialized() { }

        protected abstract void Start();
    }

    public abstract class CabShellApplication<TWorkItem, TShell> : CabApplication<TWorkItem> where TWorkItem : WorkItem, new()
    {
        public TShell Shell { get; private set; }

        protected override void OnRootWorkItemInitialized()
        {
            BeforeShellCreated();
            Shell = RootWorkItem.Items.AddNew<TShell>();
            AfterShellCreated();
        }

        protected virtual void BeforeShellCreated() { }

        protected virtual void AfterShellCreated() { }
    }
}

namespace Microsoft.Practices.CompositeUI.WinForms
{
    public abstract class WindowsFormsApplication<TWorkItem, TShell> : CabShellApplication<TWorkItem, TShell> where TWorkItem : WorkItem, new()
    {
        protected override void OnRootWorkItemInitialized()
        {
            base.OnRootWorkItemInitialized();
            EventTopic.CaptureUserInterfaceContext();
        }
    }

    /// <summary>Runs the shell form as the main window.</summary>
    public class FormShellApplication<TWorkItem, TShell> : WindowsFormsApplication<TWorkItem, TShell>
        where TWorkItem : WorkItem, new()
        where TShell : Form
    {
        protected override void Start() { Application.Run(Shell); }
    }
}
