// Stand-in for the Composite UI Application Block, written from this repository's callers:
// modules (ModuleInit), the module catalog file and the module loader service.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Microsoft.Practices.CompositeUI.Utility;

namespace Microsoft.Practices.CompositeUI
{
    public interface IModule
    {
        void AddServices();
        void Load();
    }

    /// <summary>Base of a module's initializer: built in the root work item when its assembly loads.</summary>
    public class ModuleInit : IModule
    {
        public virtual void AddServices() { }
        public virtual void Load() { }
    }
}

namespace Microsoft.Practices.CompositeUI.Services
{
    public interface IModuleInfo
    {
        string AssemblyFile { get; }
    }

    public class ModuleInfo : IModuleInfo
    {
        public ModuleInfo(string assemblyFile) { AssemblyFile = assemblyFile; }
        public string AssemblyFile { get; }
    }

    public interface IModuleEnumerator
    {
        IModuleInfo[] EnumerateModules();
    }

    /// <summary>Reads the module catalog: an XML file (ProfileCatalog.xml beside the program by default)
    /// whose elements carrying an AssemblyFile attribute name the module assemblies, in load order, e.g.
    /// &lt;Modules&gt;&lt;Module AssemblyFile="A.dll" /&gt;&lt;Module AssemblyFile="B.dll" /&gt;&lt;/Modules&gt;.
    /// Relative names are taken from the program's folder. No file: no modules.</summary>
    public class FileCatalogModuleEnumerator : IModuleEnumerator
    {
        public const string DefaultCatalogFile = "ProfileCatalog.xml";
        IModuleInfo[] modules;

        public FileCatalogModuleEnumerator() : this(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DefaultCatalogFile)) { }

        public FileCatalogModuleEnumerator(string catalogFilePath) { CatalogFilePath = catalogFilePath; }

        public string CatalogFilePath { get; }

        public IModuleInfo[] EnumerateModules()
        {
            if (modules != null) return (IModuleInfo[])modules.Clone();
            List<IModuleInfo> found = new List<IModuleInfo>();
            if (File.Exists(CatalogFilePath))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(CatalogFilePath);
                foreach (XmlAttribute a in doc.SelectNodes("//@AssemblyFile")) found.Add(new ModuleInfo(a.Value));
            }
            else Trace.TraceWarning("Module catalog " + CatalogFilePath + " not found: no modules.");
            modules = found.ToArray();
            return (IModuleInfo[])modules.Clone();
        }
    }

    public class LoadedModuleInfo
    {
        public LoadedModuleInfo(Assembly assembly, string name)
        {
            Assembly = assembly;
            Name = name;
        }

        public Assembly Assembly { get; }
        public string Name { get; }
    }

    public interface IModuleLoaderService
    {
        IList<LoadedModuleInfo> LoadedModules { get; }
        event EventHandler<DataEventArgs<LoadedModuleInfo>> ModuleLoaded;
        void Load(WorkItem workItem, params IModuleInfo[] modules);
        void Load(WorkItem workItem, params Assembly[] assemblies);
    }

    /// <summary>Loads module assemblies in the given order: registers each assembly's [Service] classes,
    /// builds its ModuleInit classes in the work item and calls AddServices, then calls each module's
    /// Load and raises ModuleLoaded once per assembly.</summary>
    public class ModuleLoaderService : IModuleLoaderService
    {
        readonly List<LoadedModuleInfo> loaded = new List<LoadedModuleInfo>();

        public IList<LoadedModuleInfo> LoadedModules { get { return loaded.AsReadOnly(); } }

        public event EventHandler<DataEventArgs<LoadedModuleInfo>> ModuleLoaded;

        public void Load(WorkItem workItem, params IModuleInfo[] modules)
        {
            List<Assembly> assemblies = new List<Assembly>();
            foreach (IModuleInfo m in modules)
            {
                string path = Path.IsPathRooted(m.AssemblyFile) ? m.AssemblyFile : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, m.AssemblyFile);
                assemblies.Add(Assembly.LoadFrom(path));
            }
            Load(workItem, assemblies.ToArray());
        }

        public void Load(WorkItem workItem, params Assembly[] assemblies)
        {
            Guard.ArgumentNotNull(workItem, "workItem");
            List<Assembly> todo = new List<Assembly>();
            foreach (Assembly a in assemblies)
                if (!loaded.Exists(l => l.Assembly == a) && !todo.Contains(a)) todo.Add(a);
            List<KeyValuePair<Assembly, List<IModule>>> inits = new List<KeyValuePair<Assembly, List<IModule>>>();
            foreach (Assembly a in todo)
            {
                // As CAB does, module by module: a module's [Service] classes may need what earlier modules added.
                RegisterServices(workItem, a);
                List<IModule> list = new List<IModule>();
                foreach (Type t in LoadableTypes(a))
                {
                    if (t.IsAbstract || !t.IsVisible || !typeof(IModule).IsAssignableFrom(t)) continue;
                    IModule module = (IModule)workItem.BuildNew(t);
                    workItem.BuildUp(module);
                    module.AddServices();
                    list.Add(module);
                }
                inits.Add(new KeyValuePair<Assembly, List<IModule>>(a, list));
            }
            foreach (KeyValuePair<Assembly, List<IModule>> kv in inits)
            {
                foreach (IModule module in kv.Value) module.Load();
                LoadedModuleInfo info = new LoadedModuleInfo(kv.Key, kv.Key.GetName().Name);
                loaded.Add(info);
                ModuleLoaded?.Invoke(this, new DataEventArgs<LoadedModuleInfo>(info));
            }
        }

        static void RegisterServices(WorkItem workItem, Assembly assembly)
        {
            foreach (Type t in LoadableTypes(assembly))
            {
                ServiceAttribute sa = (ServiceAttribute)Attribute.GetCustomAttribute(t, typeof(ServiceAttribute), false);
                if (sa == null || t.IsAbstract) continue;
                Type registerAs = sa.RegisterAs ?? t;
                if (sa.AddOnDemand) workItem.Services.AddOnDemand(t, registerAs);
                else workItem.Services.AddNew(t, registerAs);
            }
        }

        /// <summary>The assembly's types that load: under Mono, types built on WPF (not there) are left out.</summary>
        static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            Type[] types;
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types; }
            return types.Where(t => t != null && Loads(t));
        }

        /// <summary>Resolving a type's methods (as IsAssignableFrom does) fails when it is built on an assembly that is not there.</summary>
        static bool Loads(Type t)
        {
            try { typeof(IModule).IsAssignableFrom(t); return true; }
            catch (TypeLoadException) { return false; }
        }
    }
}
