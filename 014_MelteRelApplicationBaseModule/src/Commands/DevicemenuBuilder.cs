/*
 * Builds a WinForms "Functions" menu for a device from two XML sources and dispatches clicks on
 * its items to the project service. The constructor loads an XML menu template, and each
 * GetMenuFromDTM call parses the device's function XML into a tree of DTMFuncHelper*4CET objects.
 * GenerateMenu then runs four passes in order: lay out the template skeleton, merge the device
 * functions into it by application id, swap in localized captions and tooltips, and trim
 * separators at the ends. The menu, the template name list and the branch that receives loose
 * top-level functions are instance state that each pass reads and the next build resets, so one
 * builder serves one menu build at a time. Clicking an item calls ProjectService.DisplayFunction
 * with the builder's device type and the item's FunctionID.
 */
using System;
using System.Windows.Forms;
using OEMFDTContainer.Runtime;
using System.Xml;
using System.Text;
using System.Collections;
using System.Drawing;
using System.IO;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.ApplicationBase.Module.Services;
using MelteRel.ApplicationBase.Module.Properties;

namespace MelteRel.ApplicationBase.Module.Commands
{
    #region DevicemenuBuilder class
    /// <summary>
    /// Holds one template and one device type, and rebuilds its root menu on each GetMenuFromDTM
    /// call.
    /// </summary>
    public class DevicemenuBuilder
    {
        #region public interface

        /// <summary>
        /// Returns the root built by the most recent GenerateMenu, or null before any build has
        /// created one.
        /// </summary>
        public virtual ToolStripMenuItem DTMFunctionMenu
        {
            get { return menu; }
        }

        #endregion

        #region data fields

        // all resource strings carrying the menu Captions start with the following prefix
        // for example: 
        //  "Command_Functions = Functions" is the resource item of the topmost menu label
        //  "Command_ProductCatalogFunction = Product catalog" describes one standard function

        const string COMMAND_RES_PREFIX = "Command_";

        // all resource strings carrying the menu Tooltips start with the following refix
        // for example: 
        //  "Tooltip_Command_Functions = Functions" is the resource item of the topmost menu label
        //  "Tooltip_Command_ProductCatalogFunction = Product catalog" describes one standard function

        const string COMMAND_TOOLTIP_RES_PREFIX = "Tooltip_Command_";

        /// <summary>
        /// Root of the menu tree. Each build replaces it, and the lookups, redirects and caption
        /// passes all start from it.
        /// </summary>
        ToolStripMenuItem menu;

        //used for xml type template Parsing
        const string standardMenu = "StandardMenu";
        const string separator = "Separator";
        const string subMenu = "SubMenu";
        const string dtmFunctions = "DTMFunctions";

        /// <summary>
        /// Stays null when the project service is not a ProjectService. It is passed as is to the
        /// device function parser.
        /// </summary>
        readonly FDTValidator validator;

        /// <summary>
        /// Concrete project service used by the click handler. The cast leaves it null for any
        /// other IProjectService implementation.
        /// </summary>
        readonly ProjectService proj;

        readonly string dtmType;

        /// <summary>
        /// Parsed device functions from the last successful GetMenuFromDTM. A failed parse leaves
        /// the previous value in place.
        /// </summary>
        DTMFuncHelper4CET functionDefinition;

        /// <summary>
        /// Submenu marked by the first DTMFunctions element found inside a template submenu.
        /// Functions that would land directly on the root are added here instead.
        /// </summary>
        DTMMenuItem4CET additionalCommandBranch;

        readonly string xmlTemplate;
        /// <summary>
        /// Parsed once in the constructor and walked again on every build, so a template change
        /// needs a new builder.
        /// </summary>
        readonly XmlDocument xmlDoc;

        #endregion

        #region constructor

        public DevicemenuBuilder(string DTMType, string functions, IProjectService projectservice)
        {
            xmlTemplate = functions;
            xmlDoc = new XmlDocument();
            // LoadXml throws on malformed XML, so a bad template fails here in the constructor and
            // not later during a build.
            xmlDoc.LoadXml(xmlTemplate);
            proj = projectservice as ProjectService;
            if (proj != null)
            {
                validator = new FDTValidator(proj.SchemaPath, false);
            }
            dtmType = DTMType;
        }

        #endregion

        #region public methods

        /// <summary>
        /// Any exception from parsing or menu generation is reported in a message box and not
        /// rethrown. The caller still gets whatever DTMFunctionMenu holds at that point.
        /// </summary>
        public ToolStripMenuItem GetMenuFromDTM(IDTMProxy dtmProxy)
        { 
            try
            {
                // The proxy must implement IProxyBaseFunctions. Otherwise the cast throws and the
                // message box path is taken.
                functionDefinition = new DTMFuncHelper4CET(((IProxyBaseFunctions)dtmProxy).FDTXmlFunctions, validator);
                GenerateMenu();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "SoMove", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            // If the failure came before GenerateMenu reassigned the root, this returns the menu
            // from an earlier build, or null.
            return DTMFunctionMenu;
        }

        #endregion

        #region private methods

        // common event handler for all functions
        private void Item_Click(object sender, EventArgs e)
        {
            // Template placeholders are built without a helper and so have a null Tag. Items whose
            // FunctionID was never filled in also have nothing to display, so both are ignored.
            DTMMenuItem4CET functionItem = (DTMMenuItem4CET)sender;
            if (functionItem.Tag == null || string.IsNullOrEmpty(functionItem.FunctionID))
            {
                return;
            }
            try
            {
                // Exceptions from displaying a function are swallowed, so a failing click has no
                // visible effect.
                proj.DisplayFunction(dtmType, functionItem.FunctionID);
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region operations

        /// <summary>
        /// Order matters. The template skeleton is placed first so that functions merge into it,
        /// then functions are inserted, template captions replace the provisional texts, and
        /// separators are trimmed last so that separators left at the ends after insertion are
        /// removed.
        /// </summary>
        void GenerateMenu()
        {
            // Creates a fresh root every time so that items from an earlier device are never
            // reused. Its caption is the localized Command_Functions resource.
            menu = new ToolStripMenuItem(Resources.Command_Functions);

            // Without a parsed definition the caller gets an empty root with only its caption.
            if (functionDefinition == null)
                return;
            DTMFuncHelperFunctions4CET topMenuFunctions = functionDefinition.Functions;
            GenerateTemplateMenu();
            // top is true, so the device's outer Functions element adds its children straight to
            // the root, and the root gets no item of its own.
            InsertFunctions(menu, topMenuFunctions, true);
            ReplaceTempAppEntries(menu);
            RemoveUnnecessarySeparators(menu);
        }

        DTMMenuItem4CET FindStandardFunction(string appId)
        {
            return FindStandardFunction(menu.DropDownItems, appId);
        }

        /// <summary>
        /// Depth-first, pre-order search of the whole tree for the first DTMMenuItem4CET whose
        /// ApplID equals appId. Separators and plain items are skipped. An empty id never matches,
        /// which makes every call that passes string.Empty create a new item.
        /// </summary>
        static DTMMenuItem4CET FindStandardFunction(ToolStripItemCollection collection, string appId)
        {
            if (appId.Length == 0)
            {
                return null;
            }

            foreach (object obj in collection)
            {
                DTMMenuItem4CET menuItem = obj as DTMMenuItem4CET;
                if (menuItem == null) continue;

                // Checks the item itself before its children, so an id that appears at two depths
                // resolves to the shallower, earlier one.
                if (menuItem.ApplID == appId)
                {
                    return menuItem;
                }


                DTMMenuItem4CET m = FindStandardFunction(menuItem.DropDownItems, appId);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }

        /// <summary>
        /// Rebuilds the id-to-caption table and the template skeleton from the stored XML. Both are
        /// reset first so nothing carries over from a previous build.
        /// </summary>
        void GenerateTemplateMenu()
        {
            additionalCommandBranch = null;

            nameList = new ArrayList();

            if (string.IsNullOrEmpty(xmlTemplate))
            {
                return;
            }

            XmlNode root = xmlDoc.SelectSingleNode("Main");
            // The template must have a Main root element. Otherwise no skeleton is built and
            // device functions land on the root or its redirect target.
            if (root == null) return;

            // The MenuTemplate layout is only processed inside this block, so a template without
            // StandardFunctionNames also gets no skeleton.
            XmlNode toolListNode = root.SelectSingleNode("StandardFunctionNames");
            if (toolListNode != null)
            {
                XmlNodeList resourceList = toolListNode.SelectNodes("Data");
                if (resourceList != null)
                {
                    foreach (XmlNode node in resourceList)
                    {
                        // The exact type test skips comments, text and other non-element nodes
                        // between the Data entries.
                        if (node.GetType() != typeof(XmlElement)) continue;

                        XmlElement resourceElement = (XmlElement)node;
                        string appId;
                        string caption = string.Empty;
                        string help = string.Empty;

                        XmlAttribute resourceAppID = resourceElement.GetAttributeNode("appID");
                        if (resourceAppID != null)
                        {
                            appId = resourceAppID.Value;
                            // Data entries with an empty appID are skipped, since an empty id
                            // could never match a menu item.
                            if (appId.Length == 0) continue;

                            // Looks up "Command_" plus the id for the caption and
                            // "Tooltip_Command_" plus the id for the tooltip in the current
                            // resource culture. A missing resource leaves an empty string. For id
                            // "X" the keys are "Command_X" and "Tooltip_Command_X".
                            string value = Resources.ResourceManager.GetString(COMMAND_RES_PREFIX + appId, Resources.Culture);
                            if (value != null)
                            {
                                caption = value;
                            }

                            value = Resources.ResourceManager.GetString(COMMAND_TOOLTIP_RES_PREFIX + appId, Resources.Culture);
                            if (value != null)
                            {
                                help = value;
                            }

                            DTMStdFunctionTemplateNames4CET names = new DTMStdFunctionTemplateNames4CET(appId, caption, help);

                            // Entries are kept in document order, and ReplaceTempAppEntries later
                            // uses the first one whose id matches an item.
                            nameList.Add(names);
                        }
                    }
                }

                XmlNode menuLayoutNode = root.SelectSingleNode("MenuTemplate");
                foreach (XmlNode node in menuLayoutNode.ChildNodes)
                {
                    if (node.GetType() != typeof(XmlElement)) continue;
                    XmlElement xmlElm = (XmlElement)node;
                    // Each top-level layout element is added directly to the root menu, and
                    // submenus recurse from there.
                    InsertTemplateElement(xmlElm, menu);
                }
            }
        }

        DTMMenuItem4CET GetAdditionalCommandsMenuItem()
        {
            return additionalCommandBranch;
        }

        /// <summary>
        /// Adds a device function at most once, merging it into an existing item with the same
        /// appID if there is one. This lets a template placeholder take over the device's helper,
        /// status and click target.
        /// </summary>
        DTMMenuItem4CET MakeOrUseMenuItem(ToolStripMenuItem currentBranch, string appID, string caption, DTMFuncHelperBase4CET funcBase)
        {
            DTMMenuItem4CET menuItem = FindStandardFunction(appID);
            if (menuItem == null)
            {
                // A separator entry puts a real ToolStripSeparator into the branch and returns a
                // detached item. SetStatus then only changes that unattached object. The separator
                // itself is not redirected to the additional command branch.
                if (funcBase.Status.Separator)
                {
                    menuItem = new DTMMenuItem4CET(appID, "-", string.Empty);
                    currentBranch.DropDownItems.Add(new ToolStripSeparator());
                    return menuItem;
                }

                menuItem = new DTMMenuItem4CET(appID, caption, funcBase);
                // Only items created here get MouseDown focus handling. Template placeholders get
                // only the click handler.
                menuItem.Click += Item_Click;

                menuItem.MouseDown += ItemMouseDown;

                // Only the root is a plain ToolStripMenuItem, so a new item that would sit
                // directly on the root goes into the template's DTMFunctions submenu when one was
                // marked.
                if (currentBranch.GetType() != typeof(DTMMenuItem4CET))
                {
                    DTMMenuItem4CET firstHit = GetAdditionalCommandsMenuItem();
                    if (firstHit != null)
                    {
                        currentBranch = firstHit;
                    }
                }

                currentBranch.DropDownItems.Add(menuItem);
            }
            else
            {
                // not set already => we're mutating a template
                // set already => second occurance of this function
                if (!menuItem.AlreadySet)
                {
                    // The first device entry to reach a template item binds its helper. Assigning
                    // Tag also refreshes ApplID and FunctionID from that helper, and later
                    // duplicates leave it unchanged.
                    menuItem.Tag = funcBase;
                }

                menuItem.AlreadySet = true;
            }

            return menuItem;
        }

        /// <summary>
        /// On mouse down, the ToolStrip that hosts the top-level menu gets focus when it can take
        /// it.
        /// </summary>
        void ItemMouseDown(object sender, MouseEventArgs e)
        {
            ToolStripItem toolStrip = sender as ToolStripItem;
            if (toolStrip == null) return;

            Control ownerControl = GetOwnerControl(toolStrip);

            if (ownerControl != null)
            {
                if (ownerControl.CanFocus)
                {
                    ownerControl.Focus();
                }
            }
        }

        /// <summary>
        /// Walks OwnerItem links up to the top-level item and returns that item's Owner. An item
        /// with no owner item and no owner gives null.
        /// </summary>
        internal Control GetOwnerControl(ToolStripItem toolStrip)
        {
            if (toolStrip.OwnerItem == null)
            {
                return toolStrip.Owner; //can't search beyond toplevel menu
            }

            return GetOwnerControl(toolStrip.OwnerItem);
        }

        /// <summary>
        /// Template variant. It creates a disabled placeholder with a tooltip, so the entry stays
        /// greyed out until a device function with the same id enables it through SetStatus.
        /// </summary>
        DTMMenuItem4CET MakeOrUseMenuItem(ToolStripDropDownItem currentBranch, string appID, string caption, string tooltip)
        {
            DTMMenuItem4CET menuItem = FindStandardFunction(appID);
            if (menuItem == null)
            {
                menuItem = new DTMMenuItem4CET(appID, caption, tooltip);
                menuItem.Click += Item_Click;
                // Placeholders are added to the given branch as is, without the
                // root-to-DTMFunctions redirect of the other overload.
                currentBranch.DropDownItems.Add(menuItem);
            }
            else
            {
                //since there are not always entries in GenerateMenu methods with standardfunctions
                //it's necessary to set this flag !
                menuItem.AlreadySet = false;
            }

            return menuItem;
        }

        /// <summary>
        /// Maps one template element onto the menu. StandardMenu adds a placeholder, Separator a
        /// separator, SubMenu a nested branch, and DTMFunctions marks the redirect target. Other
        /// element names are ignored.
        /// </summary>
        void InsertTemplateElement(XmlElement xmlElm, ToolStripMenuItem menu)
        {
            switch (xmlElm.Name)
            {
                case standardMenu:
                    {
                        string appId = string.Empty;
                        XmlAttribute standardMenuAppIDAttribute = xmlElm.GetAttributeNode("appID");
                        if (standardMenuAppIDAttribute != null)
                        {
                            appId = standardMenuAppIDAttribute.Value;
                        }

                        // Uses the raw appId as caption and tooltip. ReplaceTempAppEntries swaps
                        // in the localized caption later if the id appears in
                        // StandardFunctionNames.
                        MakeOrUseMenuItem((ToolStripDropDownItem)menu, appId, appId, appId);
                        break;
                    }

                case separator:
                    {
                        // Template separators are added as is. Leftovers at either end of a branch
                        // are trimmed in the last pass.
                        menu.DropDownItems.Add(new ToolStripSeparator());
                        break;
                    }

                case subMenu:
                    {
                        string caption = string.Empty;
                        string tooltip = string.Empty;
                        string id = string.Empty;
                        // A SubMenu without an ID attribute adds nothing, and its children are not
                        // processed.
                        XmlAttribute submenuIDAttribute = xmlElm.GetAttributeNode("ID");
                        if (submenuIDAttribute != null)
                        {
                            id = submenuIDAttribute.Value;
                            string value = Resources.ResourceManager.GetString(COMMAND_RES_PREFIX + id, Resources.Culture);
                            if (value != null)
                            {
                                caption = value;
                            }

                            value = Resources.ResourceManager.GetString(COMMAND_TOOLTIP_RES_PREFIX + id, Resources.Culture);
                            if (value != null)
                            {
                                tooltip = value;
                            }

                            DTMMenuItem4CET subMenuItem = MakeOrUseMenuItem((ToolStripDropDownItem)menu, id, caption, tooltip);
                            // Marks the branch so that SetStatus derives its Enabled state from
                            // its children.
                            subMenuItem.TemplateSubmenu = true;

                            foreach (XmlNode node in xmlElm.ChildNodes)
                            {
                                if (node.GetType() != typeof(XmlElement))
                                    return;
                                XmlElement element = (XmlElement)node;
                                InsertTemplateElement(element, subMenuItem);
                            }
                        }

                        break;
                    }

                case dtmFunctions:
                    {
                        // Only the first DTMFunctions element inside a template submenu counts. At
                        // root level the menu is a plain ToolStripMenuItem and the marker is
                        // ignored.
                        if (menu.GetType() == typeof(DTMMenuItem4CET) && additionalCommandBranch == null)
                        {
                            additionalCommandBranch = (DTMMenuItem4CET)menu;
                        }

                        break;
                    }
            }
        }


        /// <summary>
        /// Copies a device function's status and icon onto its item. It returns false and changes
        /// nothing for a null status or for the plain root item, which is why top-level status
        /// never reaches the root.
        /// </summary>
        bool SetStatus(ToolStripMenuItem menu, DTMFuncHelperStatus4CET status, DTMFuncHelperIcon4CET icon)
        {
            if (status == null)
                return false;

            if (menu.GetType() != typeof(DTMMenuItem4CET))
                return false;

            DTMMenuItem4CET item = (DTMMenuItem4CET)menu;

            item.Checked = status.Checked;
            item.Enabled = status.Enabled;

            // A template submenu is enabled exactly when at least one of its children is enabled,
            // re-evaluated each time a child's status changes. Only ToolStripMenuItem children are
            // considered; separators are skipped.
            ToolStripMenuItem parentItem = (ToolStripMenuItem)item.OwnerItem;
            if (parentItem != null && typeof(DTMMenuItem4CET) == parentItem.GetType())
            {
                DTMMenuItem4CET parentToolMenuItem = (DTMMenuItem4CET)parentItem;
                if (parentToolMenuItem.TemplateSubmenu)
                {
                    bool enabled = false;
                    foreach (ToolStripItem child in parentItem.DropDownItems)
                    {
                        if (child is ToolStripMenuItem)
                            enabled |= child.Enabled;
                    }
                    parentToolMenuItem.Enabled = enabled;
                }
            }

            // A hidden status hides the item, although it stays in the tree and still counts for
            // separator trimming.
            item.Visible = !status.Hidden;

            // The icon is loaded only if the path names an existing file. A missing Icon element
            // leaves the path null, and File.Exists returns false for that. Load errors are
            // ignored and the item keeps no image.
            if (icon != null && File.Exists(icon.IconPath))
            {
                try
                {
                    item.Image = Image.FromFile(icon.IconPath);
                }
                catch
                {
                }
            }
            return true;
        }

        /// <summary>
        /// Dispatches each child helper of a Functions element by its FunctionType. Hidden entries
        /// are skipped here, so they get no item at all.
        /// </summary>
        void InsertDataFunctions(ToolStripMenuItem parent, ArrayList funcList)
        {
            foreach (DTMFuncHelperBase4CET funcBase in funcList)
            {
                if (funcBase.Status.Hidden)
                    continue;
                switch (funcBase.FunctionType)
                {
                    case DTMFunctionType.StandardFunctions:
                        InsertStandardFunctions(parent, (DTMFuncHelperStandardFunctions4CET)funcBase);
                        break;

                    case DTMFunctionType.Functions:
                        InsertFunctions(parent, (DTMFuncHelperFunctions4CET)funcBase, false);
                        break;

                    case DTMFunctionType.StandardFunction:
                        InsertStandardFunction(parent, (DTMFuncHelperStandardFunction4CET)funcBase);
                        break;

                    case DTMFunctionType.Function:
                        InsertFunction(parent, (DTMFuncHelperFunction4CET)funcBase);
                        break;

                    case DTMFunctionType.Document:
                        InsertDocument(parent, (DTMFuncHelperDocument4CET)funcBase);
                        break;
                }
            }
        }

        /// <summary>
        /// With top set, the children go straight into parent and no item is made for this element.
        /// Otherwise one item is made or reused under Label, and the children nest under it.
        /// </summary>
        void InsertFunctions(ToolStripMenuItem parent, DTMFuncHelperFunctions4CET funcs, bool top)
        {
            ToolStripMenuItem menu;
            if (top)
            {
                menu = parent;
            }
            else
            {
                // AppId of a Functions helper stays at its empty initial value, so this always
                // creates a new item and never merges with the template.
                menu = MakeOrUseMenuItem(parent, funcs.AppId, funcs.Label, funcs);
            }

            SetStatus(menu, funcs.Status, funcs.Icon);

            if (funcs.DataList != null)
                InsertDataFunctions(menu, funcs.DataList);
        }

        /// <summary>
        /// Makes or reuses an item captioned with fdt:name. Its appId comes from the ApplicationId
        /// child, which is what lets it merge with a template placeholder of the same id.
        /// </summary>
        void InsertStandardFunctions(ToolStripMenuItem parent, DTMFuncHelperStandardFunctions4CET stdfunc)
        {
            DTMMenuItem4CET menu = MakeOrUseMenuItem(parent, stdfunc.AppId, stdfunc.FdtName, stdfunc);
            SetStatus(menu, stdfunc.Status, stdfunc.Icon);

            // Only Functions and Function children are handled, and unlike InsertDataFunctions,
            // hidden ones are not skipped here. Their items are hidden later by SetStatus.
            foreach (DTMFuncHelperBase4CET funcBase in stdfunc.FunctionList)
            {
                switch (funcBase.FunctionType)
                {
                    case DTMFunctionType.Functions:
                        InsertFunctions(menu, (DTMFuncHelperFunctions4CET)funcBase, false);
                        break;

                    case DTMFunctionType.Function:
                        InsertFunction(menu, (DTMFuncHelperFunction4CET)funcBase);
                        break;
                }
            }
        }

        void InsertFunction(ToolStripMenuItem parent, DTMFuncHelperFunction4CET func)
        {
            // The empty id always creates a new item under parent, or under the redirect target
            // when parent is the root.
            DTMMenuItem4CET menu = MakeOrUseMenuItem(parent, string.Empty, func.Label, func);
            SetStatus(menu, func.Status, func.Icon);
        }

        void InsertStandardFunction(ToolStripMenuItem parent, DTMFuncHelperStandardFunction4CET func)
        {
            // The AppId is passed as both id and provisional caption, so a matching template
            // placeholder takes over. Otherwise the new item shows the id until
            // ReplaceTempAppEntries finds a localized name.
            DTMMenuItem4CET menu = MakeOrUseMenuItem(parent, func.AppId, func.AppId, func);
            SetStatus(menu, func.Status, func.Icon);
        }

        /// <summary>
        /// Creates the document's item. Its FunctionID is the path, optionally followed by ";" and
        /// a MIME type or program name, and this string is passed as is to DisplayFunction.
        /// </summary>
        void InsertDocument(ToolStripMenuItem parent, DTMFuncHelperDocument4CET func)
        {
            DTMMenuItem4CET menu = MakeOrUseMenuItem(parent, string.Empty, func.Label, func);
            menu.FunctionID = func.Path;
            menu.Text = func.Label;
            StringBuilder functionID = new StringBuilder(func.Path);
                
            // A MIME type takes precedence over any OpenWith programs. For example, path "a.pdf"
            // with MIME type "application/pdf" gives the FunctionID "a.pdf;application/pdf".
            if (func.MimeType.Length > 0)
            {
                menu.FunctionID = functionID.Append(";").Append(func.MimeType).ToString();
                return;
            }
              
            if (func.OpenWith == null)
                return;

            // With two or more programs, each gets a child item whose FunctionID is the path, ";"
            // and the program name. The parent keeps the bare path as its own FunctionID.
            if (func.OpenWith.Count > 1)
            {
                foreach (string item in func.OpenWith)
                {
                    MakeOrUseMenuItem(menu, string.Empty, item, func).FunctionID = new StringBuilder(func.Path).Append(";").Append(item).ToString();
                }
            }
            else if(func.OpenWith.Count == 1)
            {
                // A single program is folded into the document item itself, for example
                // "a.pdf;Viewer", so no submenu is built.
                menu.FunctionID = functionID.Append(";").Append(func.OpenWith[0]).ToString();
            }
        }

        /// <summary>
        /// Recursively replaces the text and tooltip of every DTMMenuItem4CET whose ApplID matches
        /// a StandardFunctionNames entry. This applies to template placeholders and merged device
        /// items alike, so localized names win over names from the device. The root itself is
        /// skipped.
        /// </summary>
        void ReplaceTempAppEntries(ToolStripMenuItem menu)
        {
            if (typeof(DTMMenuItem4CET) == menu.GetType())
            {
                DTMMenuItem4CET menuItem = (DTMMenuItem4CET)menu;
                foreach (DTMStdFunctionTemplateNames4CET names in nameList)
                {
                    if (names.Id == menuItem.ApplID)
                    {
                        // The bound helper's Help is overwritten too, so helper and item agree
                        // after localization.
                        if (menuItem.Tag != null)
                        {
                            menuItem.Tag.Help = names.Help;
                        }

                        menuItem.Help = names.Help;
                        // A missing Command_ resource was stored as an empty caption, so a
                        // matching item ends up with empty text.
                        menuItem.Text = names.Caption;
                        break;
                    }
                }
            }

            foreach (object obj in menu.DropDownItems)
            {
                DTMMenuItem4CET menuItem = obj as DTMMenuItem4CET;
                if (menuItem != null)
                {
                    ReplaceTempAppEntries(menuItem);
                }
            }
        }

        /// <summary>
        /// Removes at most one separator at the start and one at the end of each branch, then
        /// recurses into child DTMMenuItem4CET branches. For example, [sep, A, sep, sep] becomes
        /// [A, sep]. Separators in the middle are kept.
        /// </summary>
        static void RemoveUnnecessarySeparators(ToolStripMenuItem menu)
        {
            if (menu.DropDownItems.Count == 0)
                return;

            if (menu.DropDownItems[0] is ToolStripSeparator)
            {
                menu.DropDownItems.RemoveAt(0);
            }

            // The count is read again after the first removal, so a branch that held only one
            // separator is left empty and the trailing check is skipped.
            int iLast = menu.DropDownItems.Count;
            if (iLast > 0 && menu.DropDownItems[iLast-1] is ToolStripSeparator)
            {
                menu.DropDownItems.RemoveAt(iLast-1);
            }

            foreach (ToolStripItem item in menu.DropDownItems)
            {
                if (item is DTMMenuItem4CET)
                    RemoveUnnecessarySeparators((DTMMenuItem4CET)item);
            }
        }
        #endregion

        /// <summary>
        /// Localized caption and tooltip entries from the template's StandardFunctionNames section.
        /// GenerateTemplateMenu fills it and ReplaceTempAppEntries reads it.
        /// </summary>
        ArrayList nameList = new ArrayList();
    }
    #endregion

    #region DTMStdFunctionTemplateNames4CET
    /// <summary>
    /// Immutable set of template id, localized caption and localized tooltip.
    /// </summary>
    internal class DTMStdFunctionTemplateNames4CET
    {
        private readonly string id;
        private readonly string caption;
        private readonly string help;

        public DTMStdFunctionTemplateNames4CET(string id, string caption, string help)
        {
            this.id = id;
            this.caption = caption;
            this.help = help;
        }

        public string Id
        {
            get { return id; }
        }

        public string Caption
        {
            get { return caption; }
        }

        public string Help
        {
            get { return help; }
        }
    }
    #endregion

    #region DTMMenuItem class
    // extended (DTM) MenuItem
    internal class DTMMenuItem4CET : ToolStripMenuItem
    {
        /// <summary>
        /// Item for a device function. uniqueName keeps the id passed in, while ApplID, FunctionID
        /// and help are filled by the helper's SetData. That help goes into the field only, and the
        /// tooltip is not set from it.
        /// </summary>
        public DTMMenuItem4CET(string appID, string text, DTMFuncHelperBase4CET dtmfunchelperbase4cet): base(text)
        {
            tag = dtmfunchelperbase4cet;
            uniqueName = appID;
            if (tag != null)
            {
                tag.SetIDs(ref appId, ref functionId, ref help);
            }
        }

        public DTMMenuItem4CET()
        {
        }
        /// <summary>
        /// Template placeholder. It has no helper, starts disabled, and shows the given help as its
        /// tooltip.
        /// </summary>
        internal DTMMenuItem4CET(string appID, string text, string help): base(text)
        {
            uniqueName = appID;
            tag = null;

            this.appId = appID;
            this.help = help;

            ToolTipText = help;
            Enabled = false;
        }


        internal string UniqueName
        {
            get { return uniqueName; }
        }

        /// <summary>
        /// This member hides the base ToolStripItem.Tag, so code that holds the item as a
        /// ToolStripItem sees the base object Tag and not this helper.
        /// </summary>
        public DTMFuncHelperBase4CET Tag
        {
            get { return tag; }
            set
            {
                tag = value;
                if (tag != null)
                {
                    string help = string.Empty;
                    // Only ApplID and FunctionID are refreshed from the new helper. The help it
                    // returns goes into a local and is dropped, so the item keeps its current
                    // tooltip.
                    tag.SetIDs(ref appId, ref functionId, ref help);
                }
            }
        }

        public string ApplID
        {
            get { return appId; }
        }

        public string FunctionID
        {
            get { return functionId; }
            set { functionId = value; }
        }

        public string Help
        {
            get { return help; }
            set
            {
                help = value;
                ToolTipText = help;
            }
        }

        /// <summary>
        /// Set once a device function has bound to this item. Any later entry with the same id then
        /// reuses the item without changing its helper.
        /// </summary>
        internal bool AlreadySet
        {
            get { return set; }
            set { set = value; }
        }

        /// <summary>
        /// True for template SubMenu branches, whose Enabled state SetStatus recomputes from their
        /// children.
        /// </summary>
        internal bool TemplateSubmenu
        {
            get { return templateSubmenu; }
            set { templateSubmenu = value; }
        }

        protected DTMFuncHelperBase4CET tag;
        protected string uniqueName;
        protected string appId;
        protected string functionId;
        protected string help;

        protected bool set;
        protected bool templateSubmenu;
    }
    #endregion

    #region DTMFunctionBaseData
    /// <summary>
    /// Base for all parsed device function elements. It keeps the element's outer XML and parses
    /// the optional Status and Icon children. Derived constructors set the FunctionType after this
    /// base constructor has run.
    /// </summary>
    internal abstract class DTMFuncHelperBase4CET
    {
        public DTMFuncHelperBase4CET(XmlElement xml, XmlNamespaceManager nsMgr) : this(xml, nsMgr, null)
        {
        }

        protected string help = string.Empty;
        protected string xmlData = string.Empty;
        /// <summary>
        /// nsMgr must define the "ns" prefix used by the Status and Icon lookups, because an
        /// undefined prefix makes SelectSingleNode throw.
        /// </summary>
        public DTMFuncHelperBase4CET(XmlElement xml, XmlNamespaceManager nsMgr, string Id)
        {
            xmlData = xml.OuterXml;
            fdtNodeId = Id;

            status = new DTMFuncHelperStatus4CET();
            status.GenerateStatusData(xml, nsMgr);

            icon = new DTMFuncHelperIcon4CET();
            icon.GenerateIconData(xml, nsMgr);
        }
        internal string FdtNodeId
        {
            get { return fdtNodeId; }
            set { fdtNodeId = value; }
        }

        internal string Help
        {
            get { return help; }
            set { help = value; }
        }


        internal DTMFuncHelperStatus4CET Status
        {
            get { return status; }
        }


        internal DTMFuncHelperIcon4CET Icon
        {
            get { return icon; }
        }

        internal DTMFunctionType FunctionType
        {
            get { return type; }
        }

        internal string XmlData
        {
            get { return xmlData; }
            set { xmlData = value; }
        }

        /// <summary>
        /// Lets the menu item take its ids from the helper without knowing the concrete helper
        /// type. Each subclass decides which of the three values it fills.
        /// </summary>
        internal void SetIDs(ref string appId, ref string functionId, ref string help)
        {
            SetData(ref appId, ref functionId, ref help);
        }

        protected abstract void SetData(ref string appId, ref string functionId, ref string help);

        protected DTMFunctionType type;
        protected string fdtNodeId;
        DTMFuncHelperStatus4CET status;
        DTMFuncHelperIcon4CET icon;

    }
    #endregion

    #region DTMFunctionStatus
    /// <summary>
    /// Status flags of one function. Without a Status element the defaults apply: enabled, visible,
    /// not checked, not a separator.
    /// </summary>
    internal class DTMFuncHelperStatus4CET
    {
        bool isChecked;
        bool isHidden;
        bool separator;
        bool isEnabled = true;

        public DTMFuncHelperStatus4CET()
        {
        }

        internal bool Checked
        {
            get { return isChecked; }
        }

        internal bool Enabled
        {
            get { return isEnabled; }
        }

        internal bool Hidden
        {
            get { return isHidden; }
        }

        internal bool Separator
        {
            get { return separator; }
        }

        /// <summary>
        /// Returns false when no Status element exists. When a separator attribute is present it
        /// returns that flag's value, and otherwise true.
        /// </summary>
        internal bool GenerateStatusData(XmlElement xmlData, XmlNamespaceManager nsMgr)
        {
            XmlElement statusXml = (XmlElement)xmlData.SelectSingleNode("ns:Status", nsMgr);
            if (statusXml == null)
                return false;

            XmlAttribute attr = statusXml.GetAttributeNode("checked");
            if (attr != null)
            {
                // XmlConvert.ToBoolean accepts "true", "false", "1" and "0", and throws
                // FormatException for anything else, so a bad attribute aborts parsing.
                isChecked = XmlConvert.ToBoolean(attr.Value);
            }
            else
            {
                isChecked = false;
            }
            attr = statusXml.GetAttributeNode("enabled");
            if (attr != null)
            {
                isEnabled = XmlConvert.ToBoolean(attr.Value);
            }
            attr = statusXml.GetAttributeNode("hidden");
            if (attr != null)
            {
                isHidden = XmlConvert.ToBoolean(attr.Value);
            }
            attr = statusXml.GetAttributeNode("separator");
            if (attr != null)
            {
                return separator = XmlConvert.ToBoolean(attr.Value);
            }
            return true;
        }
    }
    #endregion

    #region DTMFunctionIcon
    /// <summary>
    /// Optional icon path of a function.
    /// </summary>
    internal class DTMFuncHelperIcon4CET
    {
        string iconPath;

        public DTMFuncHelperIcon4CET()
        {
        }

        internal string IconPath
        {
            get { return iconPath; }
        }

        internal bool GenerateIconData(XmlElement xmlData, XmlNamespaceManager nsMgr)
        {
            XmlElement iconXml = (XmlElement)xmlData.SelectSingleNode("ns:Icon", nsMgr);
            if (iconXml == null)
                return false;
            XmlAttribute attr = iconXml.GetAttributeNode("path");
            // A missing path attribute gives an empty path. A missing Icon element leaves it null.
            // In both cases SetStatus loads no image.
            iconPath = attr != null ? attr.Value : string.Empty;
            // icon path could be empty if picture was imported

            return true;
        }
    }
    #endregion

    #region DTMFuncHelperDocument4CET
    /// <summary>
    /// Parsed Document element. It holds the label, help and path, an optional MIME type, and the
    /// program names from its OpenWith children.
    /// </summary>
    internal class DTMFuncHelperDocument4CET : DTMFuncHelperBase4CET
    {
        readonly string label = string.Empty;
        string path = string.Empty;
        string iconPath = string.Empty;
        readonly ArrayList openWith;
        readonly string mimeType = string.Empty;

        internal DTMFuncHelperDocument4CET(XmlElement xmlFunc, XmlNamespaceManager nsMgr): base(xmlFunc, nsMgr)
        {
            type = DTMFunctionType.Document;

            XmlAttribute node = xmlFunc.GetAttributeNode("label");
            if (node != null)
            {
                label = node.Value;
            }

            node = xmlFunc.GetAttributeNode("help");
            if (node != null)
            {
                Help = node.Value;
            }

            node = xmlFunc.GetAttributeNode("path");
            if (node != null)
            {
                path = node.Value;
            }

            node = xmlFunc.GetAttributeNode("Icon");
            if (node != null)
            {
                iconPath = node.Value;
            }

            XmlElement mimeNode = (XmlElement)xmlFunc.SelectSingleNode("ns:MimeType", nsMgr);
            if (mimeNode != null)
            {
                node = mimeNode.GetAttributeNode("mime-type");
                if (node != null)
                {
                    mimeType = node.Value;
                }
            }

            // openWith is only created once a programName is found. Without any, it stays null,
            // and InsertDocument then keeps the bare path.
            XmlNodeList openList = xmlFunc.SelectNodes("ns:OpenWith", nsMgr);
            if (openList != null)
            {
                foreach (XmlNode childNode in openList)
                {
                    if (typeof(XmlElement) == childNode.GetType())
                    {
                        node = ((XmlElement)childNode).GetAttributeNode("programName");
                        if (node != null)
                        {
                            if (openWith == null)
                                openWith = new ArrayList();
                            openWith.Add(node.Value);
                        }
                    }
                }
            }
        }

        internal string Label
        {
            get { return label; }
        }

        internal string Path
        {
            get { return path; }
        }

        internal string MimeType
        {
            get { return mimeType; }
        }

        internal ArrayList OpenWith
        {
            get { return openWith; }
        }

        /// <summary>
        /// The document path becomes the item's ApplID. FunctionID is left untouched here and is
        /// set by InsertDocument.
        /// </summary>
        protected override void SetData(ref string appId, ref string functionId, ref string help)
        {
            appId = path;
            help = this.help;
        }
    }
    #endregion

    #region DTMFuncHelperFunctions4CET
    // represents the Functions element in DTM
    internal class DTMFuncHelperFunctions4CET : DTMFuncHelperBase4CET
    {
        string appId = string.Empty;
        string fdtName = string.Empty;
        string label = string.Empty;

        /// <summary>
        /// Parses a Functions element and, through GenerateListData, its whole subtree of nested
        /// helpers, all at construction time.
        /// </summary>
        internal DTMFuncHelperFunctions4CET(XmlElement xmlFunction, XmlNamespaceManager nsMgr): base(xmlFunction, nsMgr)
        {
            type = DTMFunctionType.Functions;

            XmlAttribute attribute = xmlFunction.GetAttributeNode("label");
            if (attribute != null)
            {
                label = attribute.Value;
            }
            // GetAttributeNode matches the qualified name, so the attribute has to be written with
            // the "fdt" prefix exactly.
            attribute = xmlFunction.GetAttributeNode("fdt:name");
			if (attribute != null)
			{
				fdtName = attribute.Value;
			}

            attribute = xmlFunction.GetAttributeNode("help");
            if (attribute != null)
            {
                Help = attribute.Value;
            }
            GenerateListData(xmlFunction, nsMgr);
        }

        internal string AppId
        {
            get { return appId; }
        }

        internal string FdtName
        {
            get { return fdtName; }
        }

        internal string Label
        {
            get { return label; }
        }

        internal ArrayList DataList
        {
            get { return dataList; }
        }

        /// <summary>
        /// appId is never assigned from the XML in this class, so an item built from this helper
        /// gets an empty ApplID.
        /// </summary>
        protected override void SetData(ref string appId, ref string functionId, ref string help)
        {
            appId = AppId;
            help = this.help;
        }

        ArrayList dataList;
        /// <summary>
        /// Turns child elements into helpers by their qualified Name, keeping document order.
        /// Unknown names are skipped.
        /// </summary>
        void GenerateListData(XmlElement xmlData, XmlNamespaceManager nsMgr)
        {
            foreach (XmlNode node in xmlData.ChildNodes)
            {
                if (typeof(XmlElement) == node.GetType())
                {
                    XmlElement childXmlData = (XmlElement)node;
                    // The list is created at the first element child of any name, so a Functions
                    // element with only unrecognized children yields an empty list, not null.
                    if (dataList == null)
                        dataList = new ArrayList();
                    switch (childXmlData.Name)
                    {
                        case "Function":
                            {
                                DTMFuncHelperFunction4CET data = new DTMFuncHelperFunction4CET(childXmlData, nsMgr);
                                dataList.Add(data);
                                break;
                            }
                        case "StandardFunction":
                            {
                                DTMFuncHelperStandardFunction4CET data = new DTMFuncHelperStandardFunction4CET(childXmlData, nsMgr);
                                dataList.Add(data);
                                break;
                            }
                        case "Document":
                            {
                                DTMFuncHelperDocument4CET data = new DTMFuncHelperDocument4CET(childXmlData, nsMgr);
                                dataList.Add(data);
                                break;
                            }
                        case "Functions":
                            {
                                DTMFuncHelperFunctions4CET data = new DTMFuncHelperFunctions4CET(childXmlData, nsMgr);
                                dataList.Add(data);
                                break;
                            }
                        case "StandardFunctions":
                            {
                                DTMFuncHelperStandardFunctions4CET data = new DTMFuncHelperStandardFunctions4CET(childXmlData, nsMgr);
                                dataList.Add(data);
                                break;
                            }
                    }
                }
            }
        }
    }
    #endregion

    #region DTMFuncHelperStandardFunctions4CET
    // represents the StandardFunctions element in DTM
    internal class DTMFuncHelperStandardFunctions4CET : DTMFuncHelperBase4CET
    {
        string fdtName = string.Empty;
        string appId = string.Empty;

        /// <summary>
        /// Parses a StandardFunctions element. Its nested Function and Functions children are
        /// parsed at construction time.
        /// </summary>
        internal DTMFuncHelperStandardFunctions4CET(XmlElement xmlFunction, XmlNamespaceManager nsMgr): base(xmlFunction, nsMgr)
        {
            type = DTMFunctionType.StandardFunctions;

            XmlAttribute attribute = xmlFunction.GetAttributeNode("fdt:name");
            if (attribute != null)
            {
                fdtName = attribute.Value;
            }

            attribute = xmlFunction.GetAttributeNode("help");
            if (attribute != null)
            {
                Help = attribute.Value;
            }

            // Reads the ApplicationId child under the "appId" prefix. Without one, appIdNode is
            // null and appId stays empty.
            XmlElement appIdNode = (XmlElement)xmlFunction.SelectSingleNode("appId:ApplicationId", nsMgr);
            attribute = appIdNode != null ? appIdNode.GetAttributeNode("applicationId") : null;
            if (attribute != null)
            {
                appId = attribute.Value;
            }
            // functionList is only created when at least one element child exists.
            GenerateListFunction(xmlFunction, nsMgr);
        }

        internal string AppId
        {
            get { return appId; }
        }

        internal string FdtName
        {
            get { return fdtName; }
        }

        internal ArrayList FunctionList
        {
            get { return functionList; }
        }

        protected override void SetData(ref string appId, ref string functionId, ref string help)
        {
            appId = AppId;
            help = this.help;
        }

        ArrayList functionList;
        /// <summary>
        /// Only Function and Functions children are taken, in document order. Other element names
        /// are ignored.
        /// </summary>
        void GenerateListFunction(XmlElement xmlData, XmlNamespaceManager nsMgr)
        {
            foreach (XmlNode node in xmlData.ChildNodes)
            {
                if (typeof(XmlElement) == node.GetType())
                {
                    XmlElement childXmlData = (XmlElement)node;
                    if (functionList == null)
                        functionList = new ArrayList();
                    switch (childXmlData.Name)
                    {
                        case "Function":
                            {
                                DTMFuncHelperFunction4CET data = new DTMFuncHelperFunction4CET(childXmlData, nsMgr);
                                functionList.Add(data);
                                break;
                            }
                        case "Functions":
                            {
                                DTMFuncHelperFunctions4CET data = new DTMFuncHelperFunctions4CET(childXmlData, nsMgr);
                                functionList.Add(data);
                                break;
                            }
                    }
                }
            }
        }
    }
    #endregion
}
