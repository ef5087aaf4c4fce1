/*
 * Manages one real project and one shadow project through the FDT runtime frame, with the
 * TransientMode setter choosing which of the two ActiveProject returns. The constructor starts the
 * runtime frame, builds the environment callback over the storage service and opens a shadow
 * project in the temp folder, so a project object is available before the user creates or opens
 * one. CreateProject and OpenProject refuse while a project is set. They wrap the frame project in
 * a Project, switch TransientMode off, sync the wrapper with storage through its visitor interface
 * and subscribe to the frame's project, DTM and topology events. Those handlers republish the
 * events through the shared ProjectEvents publisher and set IsDirty, whose setter publishes
 * ProjectDirty or ProjectClean on every assignment. CloseProject undoes the open or create and
 * returns to the shadow project.
 */
#region [Using Directives]
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;

using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.ObjectBuilder;

using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks;
using OEMFDTContainer.Runtime.DTMCatalogData;
using OEMFDTContainer.Runtime.Exceptions;

using ZallanexElectric.Cet.Cet1.Core;
using ZallanexElectric.Cet.LookAndFeel;

using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.DeviceManagement;
using MelteRel.ApplicationBase.Interface.PropertyManagement;
using MelteRel.ApplicationBase.Module.Helpers;
using MelteRel.ApplicationBase.Module.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Exceptions;
using MelteRel.Infrastructure.Interface.Services;
#endregion // [Using Directives]
 
namespace MelteRel.ApplicationBase.Module.Services
{
    // On demand: built when first asked for, once ApplicationModule.AddServices has added IContextService and IPS3DBService.
    [Service(typeof(IProjectService), AddOnDemand = true)]
    public sealed class ProjectService : IProjectService
    {
        #region [Construction]
        #region [WorkItem Stuff]
        /// <summary>
        /// Filled by property injection after the constructor has run, so it is still null inside
        /// the constructor.
        /// </summary>
        [ServiceDependency]
        public IPS3DBService PS3DBService
        {
            get;
            set;
        }

        /// <summary>
        /// DisplayFunction checks this for null before refreshing the main client area.
        /// </summary>
        [ServiceDependency]
        public IShellUIService ShellService
        {
            get;
            set;
        }

        /// <summary>
        /// Only CreateProject(fileName, deviceTypeInfo) uses this, to report a DTMException.
        /// </summary>
        [ServiceDependency]
        public IMessageBoxService MessageService
        {
            get;
            set;
        }

        /// <summary>
        /// Injected copy used to fire the "ProjectActive" event topic; the constructor keeps its
        /// own workItem parameter in a separate field.
        /// </summary>
        [ServiceDependency]
        public WorkItem WorkItem
        {
            get;
            set;
        }
        #endregion // [WorkItem Stuff]

        #region [Setup]
        /// <summary>
        /// The order matters: the frame must be initialized and environment built before
        /// CreateShadowProject, which passes both to FdtContainer.CreateProject.
        /// </summary>
        [InjectionConstructor]
        public ProjectService([ServiceDependency] WorkItem workItem,
            [ServiceDependency(Required = true)] IfdtContainerService fdtService, 
            [ServiceDependency(Required = true)] IProjectStorageService storageService,
            [ServiceDependency(Required = true)] IContextService contextService,
            [ServiceDependency(Required = true)] ILookAndFeel lookAndFeelService)
        {
            // Get the events publisher.
            events = workItem.Items.AddNew<ProjectEvents>();

            // Cache the FDT Container.
            this.fdtContainerService = fdtService;

            // Cache the Project Storage Service.
            this.storageService = storageService;

            // Cache the Context Service.
            this.contextService = contextService;

            // Cache the Look And Feel Service.
            this.lookAndFeelService = lookAndFeelService;

            
            // Cache the WorkItem
            this.workItem = workItem;

            // Initialize the container.
            fdtContainerService.InitializeRuntimeFrame(null);

            // create an Environment instance
            environment = new EnvironmentCallBack(this.storageService as IDBAdapter);

            // Create and open a shadow project.
            CreateShadowProject();

            // Set through the fields, not IsDirty, so no ProjectClean event is published while the
            // service is being built.
            isTransient = false;
            isDirty     = false;
        }
        #endregion // [Setup]
        #endregion // [Construction]

        #region [ IProjectService Realization ]

        /// <summary>
        /// The callback handed to the frame on every create and open call; replacing it affects
        /// only projects created or opened afterward.
        /// </summary>
        public IEnvironment Environment
        {
            get { return environment; }
            set { environment = value; }
        }

        /// <summary>
        /// Written only by Events_DTMError, which is attached just while OpenProject opens the
        /// communication DTMs; it is not cleared between opens.
        /// </summary>
        public string LastDTMErrorId
        {
            get;
            private set;
        }

        public string LastDTMError
        {
            get;
            private set;
        }
        public Boolean DisconnectByUser { get; set; }

        /// <summary>
        /// Creates a frame project named by a fresh GUID under the temp ProjectData folder, wraps
        /// it, and makes it active by switching TransientMode on.
        /// </summary>
        public void CreateShadowProject()
        {
            IFrameProject shadowProject = this.CreateShadowProject(Guid.NewGuid().ToString());

            // Associate a project wrapper (the top level object)
            this.transientProject = new Project(shadowProject);

            TransientMode = true;
        }

        /// <summary>
        /// Forces the close. The transientProject field is left as it is.
        /// </summary>
        public void CloseShadowProject()
        {
            if (this.transientProject != null)
            {
                transientProject.CloseProject(true);
            }
        }

        /// <summary>
        /// The setter also sets activeProject: true selects transientProject and false selects
        /// project. Create and Open therefore assign project before setting this to false, and
        /// CloseProject nulls project before setting it back to true.
        /// </summary>
        public bool TransientMode
        {
            get
            {
                return this.isTransientMode;
            }
            set
            {
                this.isTransientMode = value;
                if (this.isTransientMode)
                    this.activeProject = transientProject;
                else
                {
                    // Just opening an existing project, make this the project that is active
                    this.activeProject = project;
                }
            }
        }

        private  string selectedProtocol = string.Empty;

        public string Selectedprotocol
        {
            get { return selectedProtocol; }
            set
            {
                selectedProtocol = value;
            }
        }

        /// <summary>
        /// Set from deviceTypeInfo before the inner CreateProject call, so it keeps that value even
        /// when creation fails.
        /// </summary>
        private ProtocolInfo[] requiredProtocol;

        public ProtocolInfo[] RequiredProtocol
        {
            get { return requiredProtocol; }
        }

        /// <summary>
        /// Holds the latest state reported by OnDTMStateChanged for any DTM. OnDTMDownloadFinished
        /// reuses it because the download event carries no state.
        /// </summary>
        private DTMStateEnum lastDtmState;

        /// <summary>
        /// Throws on a null or empty name. Returns false when a project is already set or the frame
        /// returns null. Otherwise it wraps the frame project, publishes ProjectCreated, marks the
        /// project dirty and new, writes it to storage and subscribes to its events.
        /// </summary>
        public bool CreateProject( string projectName )
        {
            if (string.IsNullOrEmpty(projectName))
            {
                throw new ArgumentNullException("projectName", Properties.Resources.DT_Exception_ProjectNameIsEmpty);
            }

            // Only one real project at a time; callers must CloseProject first.
            if (project != null)
            {
                return false;
            }

            // Create the project through the Runtime Frame.
            IFrameProject proj = fdtContainerService.FdtContainer.CreateProject(projectName, environment, Loglistener.Instance);
            if (proj == null)
            {
                return false;
            }

            // Associate a project wrapper (the top level object).
            this.project = new Project(proj);

            TransientMode = false;

            // Treats the name as a file path, so "C:\Work\Demo.prj" gives "C:\Work". A plain name
            // resolves against the current directory. Any exception is swallowed and
            // ProjectTempPath is left unset.
            try
            {
                // Store the storage location.
                this.project.ProjectTempPath = new FileInfo(projectName).DirectoryName;
            }
            catch
            {
            }
            // Publish the creation.
            events.InvokeProjectCreated(new ProjectEventArgs(project.Name));

            // mark the project as the new startup one.
            IsDirty = true;
            // IsNew stays true until SaveProject or CloseProject clears it.
            isTransient = true;

            // Write the created project to the storage.
            ((IVisitable)storageService).VisitToUpdate(project);

            // register for project events
            RegisterEvents();

            return true;
        }

        /// <summary>
        /// Creates the project, stamps its metadata and adds the first device, then links that
        /// device under the default connection point's first communication channel. On a
        /// DTMException the finally block rolls everything back, returning to the shadow project
        /// with a clean flag.
        /// </summary>
        public bool CreateProject(string fileName, DeviceTypeInfo deviceTypeInfo)
        {
            requiredProtocol = deviceTypeInfo.RequiredProtocols;
            bool success;
            success = CreateProject(fileName);

            if (success == true)
            {
                // One timestamp, so Created, ModifiedDate and AccessedDate are equal on a new
                // project.
                DateTime transactionDate = DateTime.Now;
                project.Created = transactionDate;
                project.ModifiedDate = transactionDate;
                project.Creator = System.Environment.MachineName;
                // ProgramName "Tool" and ProgramVersion "2.1" give "Tool 2.1".
                project.CreatedTool = string.Format("{0} {1}", lookAndFeelService.ToolIdentity.ProgramName,
                                                       lookAndFeelService.ToolIdentity.ProgramVersion);
                project.AccessedDate = transactionDate;

                try
                {
                    // AddDevice adds the logical device, registers its context, publishes
                    // DeviceAdded and sets IsDirty.
                    activeNode = AddDevice( deviceTypeInfo );

                    if (success && activeNode != null)
                    {
                        // DefaultConnectionPoint reads activeProject, which is the new project
                        // here because the inner CreateProject switched TransientMode off.
                        if (project.ProjectInternal.Topology.AllNodes.Count() >= 1)
                        {
                            // The connection point's DTM is opened only to read its first channel
                            // ID; the using block disposes the proxy right after AddDTM.
                            using (IDTMProxy ps3DeviceDtm = DefaultConnectionPoint.DTMListItem.OpenDTM())
                            {
                                project.ProjectInternal.Topology.AddDTM(
                                    activeNode.DTMListItem.DTMID,
                                    DefaultConnectionPoint.DTMListItem.DTMID,
                                    ps3DeviceDtm.CommChannels[0].ChannelID,
                                    true);
                            }
                        }

                        // Notify the project was created.
                        events.InvokeProjectCreated(new ProjectEventArgs(project.Name));

                        // And fire it through the event broker.
                        this.WorkItem.EventTopics["ProjectActive"].Fire(this, null, this.WorkItem, PublicationScope.Global);

                        // Mark it dirty so that if the user tries to close it straight away they will be asked to save
                        IsDirty = true;
                        isTransient = true;
                    }
                }
                catch (DTMException ex)
                {
                    // The failure is traced, then shown twice: a localized message, and the raw
                    // message with its stack trace.
                    Trace.WriteLine(ex.Message);
                    MessageService.Show(
                        Properties.Resources.Message_ProjectCreationFailed,
                        Properties.Resources.Title_Project, 
                        MessageBoxButtons.OK, 
                        MessageBoxIcon.Error);
                    MessageService.Show(ex.Message + " ------  " + ex.StackTrace);
                    // Clearing success makes the finally block roll the project back.
                    success = false;
                }
                finally
                {
                    // UnRegisterEvents reads project, so it runs before project is nulled.
                    // TransientMode is set after the null so activeProject returns to the shadow
                    // project. IsDirty = false then publishes ProjectClean with an empty name.
                    if (!success)
                    {
                        UnRegisterEvents();
                        project.CloseProject(true);
                        project = null;
                        IsDirty = false;
                        TransientMode = true;
                    }
                }
            }
            else
            {
                // Publishes ProjectClean, with the current project's name if one is set, otherwise
                // an empty name.
                IsDirty = false;
            }

            return success;
        }

        /// <summary>
        /// Opens through the frame and rejects projects without devices or with unsupported DTMs.
        /// It opens the communication DTMs once while capturing DTM errors, then wraps the project
        /// and syncs it with storage. Next it picks the first machine device as active node and
        /// tidies duplicate connection points. Only then does it subscribe to events, publish
        /// ProjectOpen and mark the project clean.
        /// </summary>
        public bool OpenProject(string projectName, DataAccessModeEnum accessMode, ProgressEventHandler progressHandler)
        {
            UserInformation[] userInformation;

            if (string.IsNullOrEmpty(projectName))
            {
                throw new ArgumentNullException(
                    "projectName", Properties.Resources.DT_Exception_ProjectNameIsEmpty);
            }

            if (project != null)
            {
                return false;
            }

            var frameContainer = fdtContainerService.FdtContainer;

            try
            {
                // Open the project through the Runtime Frame.
                IFrameProject proj = frameContainer.OpenProject(projectName, environment, accessMode, out userInformation, Loglistener.Instance);


                if (proj == null)
                {
                    return false;
                }

                // The empty project is disposed before the FormatException, which the outer catch
                // rethrows unchanged because its InnerException is null.
                if (proj.DTMs.Count() == 0)
                {
                    proj.DisposeRequest(true);
                    throw new FormatException("The Project doesnot contain any devices");
                }

                // Validate that every device in the project is supported.
                foreach (var dtm in proj.DTMs)
                {
                    // DTMs of Unknown type are not checked. For the rest, the first ProgID that
                    // PS3DBService rejects disposes the project and raises
                    // DTMNotSupportedException.
                    if (dtm.DTMDeviceTypeInfo.DTMType != DTMType.Unknown)
                    {
                        string progId = dtm.DTMDeviceTypeInfo.DTMProgID;

                        if (!PS3DBService.SupportsFdtSoMove(progId))
                        {
                            proj.DisposeRequest(true);
                            proj = null;
                            throw new DTMNotSupportedException(progId);
                        }
                    }
                }

                // Attached only for the communication DTM opening below and detached in the
                // finally block, so LastDTMError reflects errors raised during that step.
                proj.DTMs.Events.DTMError += Events_DTMError;

                IDTMProxy communicationDtm = null;
                try
                {
                    // Open the communication DTMs.
                    if (proj.DTMs.Count() != 0)
                    {
                        // Each Communication DTM is opened in turn. Only the proxy from the last
                        // one is held in communicationDtm for disposal.
                        foreach (var dtm in proj.DTMs)
                        {
                            if (dtm.DTMDeviceTypeInfo.DTMType == DTMType.Communication)
                            {
                                communicationDtm = dtm.OpenDTM();
                            }
                        }
                    }
                }
                catch (DTMException ex)
                {
                    Trace.WriteLine(ex.Message);
                    // Detaches the handler and disposes the frame project before rethrowing, so a
                    // failed open leaves no project behind.
                    proj.DTMs.Events.DTMError -= Events_DTMError;
                    proj.DisposeRequest(true);
                    throw;
                }
                finally
                {
                    if (proj.DTMs != null)
                    {
                        proj.DTMs.Events.DTMError -= Events_DTMError;
                    }

                    // The proxy is needed only for the open itself and is released here.
                    if (communicationDtm != null)
                    {
                        communicationDtm.Dispose();
                    }
                }

                // Associate a project wrapper (the top level object)
                this.project = new Project(proj);

                // project is assigned first so this switch makes it the active project.
                TransientMode = false;

                ((IVisitable)storageService).VisitForUpdate(project);
            }
            catch (Exception exc)
            {
                // Unwraps a FormatException carried as InnerException. Anything else is rethrown
                // as is, keeping its stack trace.
                if (exc.InnerException is FormatException)
                    throw exc.InnerException;
                else
                    throw;
            }

            // With no devices, activeNode keeps its previous value, which is null after
            // CloseProject or construction.
            if (project.Machine.Devices.Count > 0)
            {
                this.activeNode = project.Machine.Devices[0];
                this.AssignContext(this.activeNode);

            }

            // Runs before RegisterEvents, so the RemoveDTM and SaveProject calls it may make do
            // not reach this service's handlers.
            CheckAndUpdateDefaultConnection();

            // register for project events
            RegisterEvents();

            events.InvokeProjectOpen(new ProjectEventArgs(projectName));

            // mark project as saved
            IsDirty = false;

            return true;
        }

        /// <summary>
        /// Keeps only the latest error; earlier ones are overwritten.
        /// </summary>
        private void Events_DTMError(object sender, string dtmId, string message)
        {
            LastDTMErrorId = dtmId;
            LastDTMError = message;
        }

        /// <summary>
        /// Opens in disconnected mode without a progress handler.
        /// </summary>
        public bool OpenProject( string projectName )
        {
            return OpenProject(projectName, DataAccessModeEnum.DisconnectedMode, null);
        }

        /// <summary>
        /// Opens a frame project without wrapping it, validating it or changing any state of this
        /// service. Returns null when the frame returns null or throws; the exception is traced,
        /// not rethrown. The caller holds the only reference to the result.
        /// </summary>
        public IFrameProject OpenProjectInternal(string projectName)
        {
            if (string.IsNullOrEmpty(projectName))
            {
                throw new ArgumentNullException("projectName", Properties.Resources.DT_Exception_ProjectNameIsEmpty);
            }

            RuntimeFrame frameContainer = fdtContainerService.FdtContainer;
            IFrameProject proj = null;
            
            try
            {
                UserInformation[] userInformation;
                // Open the project through the Runtime Frame.
                proj = frameContainer.OpenProject(projectName, environment, DataAccessModeEnum.DisconnectedMode, out userInformation, Loglistener.Instance);

                if (proj == null)
                {
                    Trace.WriteLine("SoMove::ProjectService::OpenProject() Error While Opening the Project");
                    return null;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("[Error]SoMove::ProjectService::OpenProject() Error=" + ex.Message);
            }

            return proj;
        }

        /// <summary>
        /// Returns true at once when no real project is set. ProjectClosing is published while
        /// project is still set. Then the handlers are detached, the project is closed and cleared,
        /// the flags are reset, the shadow project becomes active again and the frame is asked to
        /// collect its objects before ProjectClosed is published.
        /// </summary>
        public bool CloseProject(bool forced)
        {
            if (project == null)
            {
                return true;
            }

            events.InvokeProjectClosing(new ProjectEventArgs());

            // Unregister for project events.
            UnRegisterEvents();

            // Close the project
            project.CloseProject(forced);

            // Clear the project
            project = null;
            this.activeNode = null;

            // The IsDirty = false below publishes ProjectClean with an empty name, because project
            // is already null.
            this.isTransient = false;

            // reset the service
            IsDirty = false;
            TransientMode = true;

            // Garbage collector to finally remove the FDT objects.
            fdtContainerService.FdtContainer.ForceGarbageCollection();

            events.InvokeProjectClosed(new ProjectEventArgs());

            return true;
        }

        /// <summary>
        /// Returns false without a frame project. Otherwise it stamps the dates, writes the wrapper
        /// to storage through the visitor, saves the frame project, and copies it through storage
        /// in place or under newName. Then it publishes ProjectSaved and clears the dirty and new
        /// flags.
        /// </summary>
        public bool SaveProject(string newName, ProgressEventHandler progressHandler)
        {
            if (project == null || project.ProjectInternal == null)
            {
                return false;
            }

            DateTime transactionDate = DateTime.Now;
            project.ModifiedDate = transactionDate;
            project.AccessedDate = transactionDate;

            ((IVisitable)storageService).VisitToUpdate(project);
            project.SaveProject(true);

            // A null or empty newName saves in place; any other value goes through SaveProjectAs.
            if (string.IsNullOrEmpty(newName))
            {
                storageService.SaveProject(project.ProjectInternal.ProjectID, project.Name);
            }
            else
            {
                storageService.SaveProjectAs(project.ProjectInternal.ProjectID, project.Name, newName);
            }

            events.InvokeProjectSaved(new ProjectEventArgs(project.Name));
            IsDirty = false;
            isTransient = false;

            return true;
        }

        /// <summary>
        /// True from CreateProject until the first SaveProject or CloseProject; false after
        /// OpenProject's load.
        /// </summary>
        private bool isTransient;
        public bool IsNew
        {
            get { return isTransient; }
            set { isTransient = value; }
        }

        /// <summary>
        /// The setter publishes on every assignment, even when the value is unchanged. Setting true
        /// reads project.Name, so it needs a real project to be set.
        /// </summary>
        private bool isDirty;
        public bool IsDirty
        {
            get
            {
                return isDirty;
            }
            set
            {
                isDirty = value;

                // notify listeners that this state changed
                if (isDirty)
                {
                    events.InvokeProjectDirty(new ProjectEventArgs(project.Name));
                }
                else
                {
                    if (project != null && project.ProjectInternal != null)
                    {
                        // notify the listeners
                        events.InvokeProjectClean(new ProjectEventArgs(project.Name));
                    }
                    else
                    {
                        // notify the listener with an empty string
                        events.InvokeProjectClean(new ProjectEventArgs(string.Empty));
                    }
                }
            }
        }

        /// <summary>
        /// The real project only; null while just the shadow project exists. ActiveProject covers
        /// both cases.
        /// </summary>
        public IProject Project
        {
            get { return project; }
        }

        private bool busy;
        public bool Busy
        {
            get { return busy; }
            set { busy = value; }
        }

        public string SchemaPath
        {
            get
            {
                return fdtContainerService.FdtSchemaPath;
            }
        }

        private OperationContext operationContext;
        public OperationContext OperationContext
        {
            get { return operationContext; }
            set { operationContext = value; }
        }

        /// <summary>
        /// True only when every bit of context is also set in operationContext. With
        /// operationContext A|B, the context A passes and A|C fails; a zero context always passes.
        /// </summary>
        public bool IsValidOperationContext(OperationContext context)
        {
            return ((operationContext & context) == context);
        }

        public ILogicalDevice AddDevice(DTMDeviceTypeInfo deviceInfo, IConnectionPoint parent, string channelID, bool validate)
        {
            // Let others know about this new device.
            events.InvokeDeviceAdded(new DeviceEventArgs(string.Empty));
            IsDirty = true;

            return null;
        }

        /// <summary>
        /// Needs a real project. The context is registered before DeviceAdded is published, so the
        /// device is already known to the context service when listeners run.
        /// </summary>
        public ILogicalDevice AddDevice(DeviceTypeInfo deviceTypeInfo)
        {
            ILogicalDevice device = project.AddLogicalDevice(deviceTypeInfo);

            this.AssignContext(device);

            this.events.InvokeDeviceAdded(new DeviceEventArgs(string.Empty));
            IsDirty = true;

            return device;
        }

        /// <summary>
        /// Creates a new DevicePropertyProviderProxy inside the WorkItem on each call. It points
        /// the proxy at the device's DTM, attaches it to the device as its IPropertyProvider and
        /// registers the device with the context service.
        /// </summary>
        public void AssignContext(ILogicalDevice device)
        {
            var proxy = workItem.Items.AddNew<DevicePropertyProviderProxy>();

            // Pass the DTM to the Proxy
            proxy.DTM = device.DTMListItem;

            device.RegisterProxy(typeof(IPropertyProvider), proxy);
            this.contextService.RegisterContext(device);
        }

        public bool RemoveDevice(ILogicalDevice node)
        {
            events.InvokeDeviceRemoved(new DeviceEventArgs(string.Empty));
            IsDirty = true;

            return true;
        }

        public bool ValidateMapping(DTMDeviceTypeInfo deviceInfo, IConnectionPoint parent)
        {
            throw new NotSupportedException();
        }


        public bool ValidateMappingRemoval(ILogicalDevice node, IConnectionPoint parent)
        {
            throw new NotSupportedException();
        }

        public ILogicalDevice GetLogicalDevice(string dtmID)
        {
            return null;
        }

        /// <summary>
        /// Set by the device-creating CreateProject overload and by OpenProject, and cleared by
        /// CloseProject. DisplayFunction and CheckAndUpdateDefaultConnection depend on it.
        /// </summary>
        private ILogicalDevice activeNode;
        public ILogicalDevice ActiveNode
        {
            get { return activeNode; }
            set { activeNode = value; }
        }

        /// <summary>
        /// Disposes every DTM of the frame project when it has any. A forced close swallows
        /// failures. A non-forced one replaces the original exception with a generic localized one.
        /// GC.Collect runs in both cases, and the project wrapper stays set.
        /// </summary>
        public bool CloseAllDevices(bool force)
        {
            if (project == null)
            {
                return true;
            }

            if ( project.ProjectInternal.DTMs.Count() > 0 )
            {
                try
                {
                    project.ProjectInternal.DisposeRequest( force );
                }
                catch (Exception)
                {
                    if ( ! force )
                    {
                        throw new Exception(Properties.Resources.DT_Exception_ErrorClosingDtms);
                    }
                }
                finally
                {
                    GC.Collect();
                }
            }
            return true;
        }

        /// <summary>
        /// Applies only to the real project; without one this does nothing.
        /// </summary>
        public void ChangeCulture(System.Globalization.CultureInfo culture)
        {
            if (project == null)
            {
                return;
            }

            project.ProjectInternal.ChangeCulture(culture);
        }
#endregion

        /// <summary>
        /// Counts the frame project's DTMs, not topology nodes, and needs a real project to be set.
        /// </summary>
        public int NodesCount
        {
            get
            {
                return project.ProjectInternal.DTMs.Count();
            }
        }

        private const string shadowDirectoryName = "ProjectData";
        /// <summary>
        /// With a temp path "C:\Temp\" and name "abc" the file is "C:\Temp\ProjectData\abc". The
        /// project is returned, not stored; the parameterless overload wraps it.
        /// </summary>
        public IFrameProject CreateShadowProject(string projectName)
        {
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), shadowDirectoryName) + "\\" + projectName;

            return fdtContainerService.FdtContainer.CreateProject(file, environment, Loglistener.Instance);
        }
       
     

        /// <summary>
        /// Either the shadow or the real project, as chosen by the TransientMode setter.
        /// </summary>
        public IProject ActiveProject
        {
            get { return this.activeProject; }
        }

        public IProject TransientProject
        {
            get { return this.transientProject; }
        }

        #region [Private Methods]

        /// <summary>
        /// Does nothing without a project. Create and Open call it once, after the wrapper is set,
        /// subscribing to frame project, DTM list and topology events.
        /// </summary>
        private void RegisterEvents()
        {
            if (project != null)
            {
                // Registers the events of the frame project.
                var projectEvents = project.ProjectInternal.Events;
                projectEvents.Disposed += OnProjectDisposed;
                projectEvents.Progress += OnProjectProgress;
                projectEvents.DataChanged += OnProjectDataChanged;

                // Registers the events of the frame project DTMs.
                var dtmEvents = project.ProjectInternal.DTMs.Events;

                // Register to DTMAdded Event When Compund Device is Dragged.
                project.ProjectInternal.DTMs.Events.DTMAdded +=
                        new DTMListAddedEventHandler(DTMAddedEventHandler);

                dtmEvents.DTMError += OnDTMError;
                dtmEvents.DTMChanged += OnDTMChanged;
                dtmEvents.DTMDownloadFinished += OnDTMDownloadFinished;
                dtmEvents.DTMParameterChanged += OnDTMParameterChanged;
                dtmEvents.DTMProgress += OnDTMProgress;
                dtmEvents.DTMStateChanged += OnDTMStateChanged;
                dtmEvents.DTMUploadFinished += OnDTMUploadFinished;
                dtmEvents.DTMPrint += OnDTMPrint;
                dtmEvents.DTMNavigation += OnDTMNavigation;
                dtmEvents.DTMFunctionFinished += OnDTMFunctionFinished;
                dtmEvents.DTMFunctionChanged += OnDTMFunctionChanged;

                // Register the events on the frame project topology.
                var topologyEvents = project.ProjectInternal.Topology.Events;
                topologyEvents.NodeAdded += OnNodeAdded;
                topologyEvents.NodeMoved += OnNodeMoved;
                topologyEvents.NodeRemoved += OnNodeRemoved;
                topologyEvents.Progress += OnNodeProgress;
            }
        }

        /// <summary>
        /// Scans the root nodes, looking only at each root's first child. A root whose first child
        /// is childNodeId and whose DTM ProgID equals connectionPointName wins at once. Otherwise
        /// the last matching root is used, or an empty string if none matches. With roots R1 (child
        /// D, ProgID "X") and R2 (child D, ProgID "Y"), asking for (D, "Y") or (D, "Z") both give
        /// R2.
        /// </summary>
        public string GetParentNodeId(string childNodeId, string connectionPointName)
        {
            string parentNodeId = string.Empty;
            string fallbackNodeId = string.Empty;

            foreach (ITopologyNode rootNode in Project.ProjectInternal.Topology.RootNodes)
            {
                // Prefer the root node holding the child that uses the requested connection.
                if (rootNode.ChildNodes.Count() > 0 &&
                    rootNode.ChildNodes[0].NodeID.Equals(childNodeId) &&
                    project.ProjectInternal.DTMs[rootNode.NodeID].DTMDeviceTypeInfo.DTMProgID.Equals(connectionPointName))
                {
                    parentNodeId = rootNode.NodeID;
                    break;
                }

                // Otherwise remember any root node holding the child.
                if (rootNode.ChildNodes.Count() > 0 && rootNode.ChildNodes[0].NodeID.Equals(childNodeId))
                {
                    fallbackNodeId = rootNode.NodeID;
                }
            }

            if (string.IsNullOrEmpty(parentNodeId))
            {
                parentNodeId = fallbackNodeId;
            }

            return parentNodeId;
        }

        private void CheckAndUpdateDefaultConnection()
        {
            // Runs only after activeNode was set from the first machine device; if the project has
            // no devices activeNode is still null here and nothing is done.
            if (activeNode == null)
            {
                return;
            }
            // project.DefaultConnection is compared with the root DTM's ProgID. An empty result
            // leaves every IsDefault flag untouched.
            string defaultParentId = GetParentNodeId(activeNode.DTMListItem.DTMID, project.DefaultConnection);
            if (string.IsNullOrEmpty(defaultParentId))
            {
                return;
            }

            // Mark the default connection point and group the connection points by their ProgID.
            var connectionPointsByProgId = new Dictionary<string, List<IConnectionPoint>>();
            foreach (IConnectionPoint connectionPoint in project.ConnectionPoints)
            {
                // Every connection point's IsDefault is recomputed here, so any earlier default
                // mark is replaced.
                connectionPoint.IsDefault = connectionPoint.DTMListItem.DTMID.Equals(defaultParentId);

                string progId = connectionPoint.DeviceTypeInformation.DTMProgID;
                if (connectionPointsByProgId.ContainsKey(progId))
                {
                    connectionPointsByProgId[progId].Add(connectionPoint);
                }
                else
                {
                    connectionPointsByProgId.Add(progId, new List<IConnectionPoint> { connectionPoint });
                }
            }

            // Collect the duplicated connection points that are not part of the topology.
            var unusedConnectionPoints = new List<IConnectionPoint>();
            foreach (KeyValuePair<string, List<IConnectionPoint>> group in connectionPointsByProgId)
            {
                // Groups with a single connection point are never pruned.
                if (group.Value.Count > 1)
                {
                    foreach (IConnectionPoint connectionPoint in group.Value)
                    {
                        try
                        {
                            // The lookup serves only as a membership test: any exception from the
                            // indexer counts as "not in the topology".
                            var node = project.ProjectInternal.Topology.AllNodes[connectionPoint.Id];
                        }
                        catch (Exception)
                        {
                            // The default connection point is kept even when it is absent from the
                            // topology.
                            if (!connectionPoint.IsDefault)
                            {
                                unusedConnectionPoints.Add(connectionPoint);
                            }
                        }
                    }
                }
            }

            // Remove them from the project.
            foreach (IConnectionPoint connectionPoint in unusedConnectionPoints)
            {
                // Each removed point leaves both the wrapper's list and the frame's DTM list.
                project.ConnectionPoints.Remove(connectionPoint);
                project.ProjectInternal.DTMs.RemoveDTM(connectionPoint.Id, true);
            }

            if (unusedConnectionPoints.Count > 0)
            {
                // Saves only when something was removed, so an unchanged project is not written on
                // open.
                project.SaveProject(true);
            }
        }

        private void DTMAddedEventHandler(object sender, string dtmId)
        {
        }

        private void OnDTMFunctionChanged(object sender, string dtmID)
        {
            // Forwards the DTM ID so listeners can tell which device's functions changed.
            DeviceEventArgs evt = new DeviceEventArgs(dtmID);
            events.InvokeDeviceFunctionChanged(evt);
       }

        private void OnDTMFunctionFinished(object sender, string dtmID, string functionID, bool success)
        {
            // Forwards the DTM ID, the function ID and the success flag.
            DeviceFunctionEventArgs evt = new DeviceFunctionEventArgs(dtmID, success, functionID);
            events.InvokeDeviceFunctionFinished(evt);

        }
        #endregion

        #region [Events Supporting IServiceRealization]

        private void UnRegisterEvents()
        {
            // Detaches only OnProjectDisposed and needs project still set, so callers run it
            // before clearing project.
            if (project != null && project.ProjectInternal != null)
            {
                project.ProjectInternal.Events.Disposed -= OnProjectDisposed;
            }
        }

        private void OnNodeRemoved(object sender, string nodeID, string parentNodeID)
        {
        }

        private void OnNodeProgress(object sender, ProgressEventArgs args)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        private void OnNodeMoved(object sender, string nodeID, string fromTopologyNodeID, string fromChannelID, string toTopologyNodeID, string toChannelID)
        {
        }

        void OnNodeAdded(object sender, string nodeID, string parentNodeID)
        {
        }

        void OnDTMNavigation(object sender, string dtmID)
        {
            // Republished as DeviceDataChanged with no DTM ID. Unlike OnDTMChanged, it does not
            // mark the project dirty.
            events.InvokeDeviceDataChanged(new DeviceEventArgs());
        }

        //to hadle DTMPRint event
        void OnDTMPrint(object sender, string dtmID, string functionID)
        {
            // Published without the DTM ID or the function ID.
            events.InvokeDevicePrintRequested(new DeviceEventArgs());
        }
        void OnDTMUploadFinished(object sender, string dtmID, bool success)
        {
            // The state is fixed to DTMStateUploaded, whatever the DTM reports.
            DeviceEventArgs evt = new DeviceEventArgs(dtmID, success, DTMStateEnum.DTMStateUploaded);
            events.InvokeDeviceUploadFinished(evt);
        }

        void OnDTMStateChanged(object sender, string dtmID, DTMStateEnum dtmState, CommunicationError error)
        {
            // Recorded for OnDTMDownloadFinished before the state change is published with success
            // set to true.
            lastDtmState = dtmState;
            events.InvokeDeviceStateChanged(new DeviceEventArgs(dtmID, true, dtmState));
        }

        void OnDTMProgress(object sender, string dtmID, int progress, string message, bool show)
        {
            // The show flag is not forwarded.
            DeviceProgressEventArgs evt = new DeviceProgressEventArgs(dtmID, progress, message);
            events.InvokeDeviceProgress(evt);
        }

        private void OnDTMParameterChanged(object sender, string dtmID)
        {
            // Publishes with this service as sender and no DTM ID, then marks the project dirty.
            events.InvokeDeviceParametersChanged(this, new DeviceEventArgs());
            IsDirty = true;
        }

        private void OnDTMDownloadFinished(object sender, string dtmID, bool success)
        {
            // lastDtmState holds the last state any DTM reported, which may belong to a different
            // DTM.
            DeviceEventArgs evt = new DeviceEventArgs(dtmID, success, lastDtmState);
            events.InvokeDeviceDownloadFinished(evt);
        }

        void OnDTMChanged(object sender, string dtmID)
        {
            // Any DTM data change marks the project dirty, which republishes ProjectDirty each
            // time.
            events.InvokeDeviceDataChanged(new DeviceEventArgs());
            IsDirty = true;
        }

        void OnDTMError(object sender, string dtmID, string message)
        {
            // Errors travel as progress arguments with progress 0 and the error text as message.
            DeviceProgressEventArgs evt = new DeviceProgressEventArgs(dtmID, 0, message);
            events.InvokeDeviceError(evt);
        }

        private void OnProjectDataChanged(object sender)
        {
            // Every frame data change republishes ProjectDirty through the IsDirty setter.
            IsDirty = true;
        }

        private void OnProjectProgress(object sender, ProgressEventArgs args)
        {
            // The frame's progress arguments are dropped; listeners get a fixed label only.
            events.InvokeProjectProgress(new ProjectEventArgs("Project Progress"));
        }

        private void OnProjectDisposed(object sender)
        {
        }



        public void DisplayFunction(string dtmType, string id)
        {
            // Does nothing without an active node. The main client area is refreshed before the
            // function runs, and exceptions from ExecuteFunction reach the caller.
            if (ActiveNode != null)
            {
                // Manually refresh the main client area.
                if (ShellService != null)
                { 
                    ShellService.RefreshMainClientArea();
                }

                // Execute the function immediately, let the DTM handle the UI
                // Throw any Exceptions to the caller
                ActiveNode.ExecuteFunction(id);
            }
        }

        #endregion



        # region [ Implementation of Connection Points ]

        public IConnectionPoint AddConnectionPoint(DeviceTypeInfo deviceInfo)
        {
            // Needs a real project; the wrapper does the work.
            return project.AddConnectionPoint(deviceInfo);
        }

        public IConnectionPoint AddConnectionPoint(IDTMListItem dtmListItem)
        {
            return project.AddConnectionPoint(dtmListItem);
        }

        /// <summary>
        /// Parses the XML into import data, imports the DTM into the frame's DTM list and wraps it
        /// as a connection point. Returns null when the import yields no DTM.
        /// </summary>
        public IConnectionPoint AddConnectionPoint(string xmlBuffer)
        {
            DTMImportExportData importExportData = new DTMImportExportData();
            importExportData.ImportFromXML( xmlBuffer );
        
            // Import the protocol DTM stored on the database.
            IDTMListItem dtmListItem = project.ProjectInternal.DTMs.ImportDTM( importExportData );

            // Add the DTM to the project.
            if (dtmListItem != null)
            {
                return project.AddConnectionPoint(dtmListItem);
            }

            return null;
        }

        public bool RemoveConnectionPoint(DeviceTypeInfo deviceInfo)
        {
            throw new NotSupportedException();
        }

        public IConnectionPoint DefaultConnectionPoint
        {
            get
            {
                // Searches activeProject, so it returns the shadow project's default while
                // TransientMode is on. Returns the first point flagged default, or null if none is
                // flagged.
                foreach (IConnectionPoint cp in activeProject.ConnectionPoints)
                {
                    if (cp.IsDefault)
                        return cp;
                }

                return null;
            }
        }

        # endregion


        #region [ IProjectService Data Members ]
        /// <summary>
        /// The publisher created in the constructor's WorkItem; every notification of this service
        /// goes through it.
        /// </summary>
        private readonly ProjectEvents events;

        /// <summary>
        /// Shadow project, created in the constructor and made active whenever TransientMode is set
        /// to true.
        /// </summary>
        private IProject transientProject;
        /// <summary>
        /// The real project; null when none is open or created.
        /// </summary>
        private IProject project;
        /// <summary>
        /// Whichever of the two above the TransientMode setter last picked.
        /// </summary>
        private IProject activeProject;

        private readonly IfdtContainerService fdtContainerService;

        // The persistence dependency
        private readonly IProjectStorageService storageService;

        // The Context Service
        private readonly IContextService contextService;
        /// <summary>
        /// Built in the constructor over the storage service and passed to every frame create and
        /// open call.
        /// </summary>
        private IEnvironment environment;

        // The parent WorkItem
        private readonly WorkItem workItem;

        /// <summary>
        /// Backing field for TransientMode; change it only through the property so activeProject
        /// stays in step.
        /// </summary>
        private bool isTransientMode;

        private readonly ILookAndFeel lookAndFeelService;
        #endregion
    }
}
