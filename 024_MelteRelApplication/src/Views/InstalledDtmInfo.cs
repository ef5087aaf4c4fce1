/*
 * Displays the installed DTM libraries as a scrolling, single-column stack of InstalledDTMLibrary
 * controls inside a modal window. The injected presenter gets this view as its View and supplies
 * the list through ShowInstalledDtmInfo, while GetSmartPartInfo sizes the window the workspace
 * opens.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.ObjectBuilder;
using MelteRel.Application.Properties;
using MelteRel.Infrastructure.Libraries.UI.SmartPartInfos;

namespace MelteRel.Application.Views
{
    /// <summary>
    /// Modal list of the installed DTM libraries, each with its device types (start page link
    /// "Installed Device Information").
    /// </summary>
    [SmartPart]
    public class InstalledDtmInfo : UserControl, IInstalledDtmInfo, ISmartPartInfoProvider
    {
        private readonly FlowLayoutPanel libraries = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, FlowDirection = FlowDirection.TopDown, WrapContents = false };
        private InstalledDtmInfoPresenter presenter;

        public InstalledDtmInfo()
        {
            Controls.Add(libraries);
        }

        /// <summary>
        /// The builder creates a new presenter for this view, and the setter links it back so it
        /// can call ShowInstalledDtmInfo.
        /// </summary>
        [CreateNew]
        public InstalledDtmInfoPresenter Presenter
        {
            get { return presenter; }
            set { presenter = value; presenter.View = this; }
        }

        public void ShowInstalledDtmInfo(List<DtmLibraryInfo> installedDtmInfoList)
        {
            // Earlier entries are removed first, so a repeated call replaces the list rather than
            // appending to it; libraries appear in the order of the given list.
            libraries.Controls.Clear();
            foreach (DtmLibraryInfo libraryInfo in installedDtmInfoList)
            {
                InstalledDTMLibrary library = new InstalledDTMLibrary(libraryInfo.Name, libraryInfo.Version);
                library.AddDtms(libraryInfo.GetSortedDtmList());
                libraries.Controls.Add(library);
            }
        }

        public ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType)
        {
            FormSmartPartInfo info = FormSmartPartInfo.CreateModalDialog(Resources.Title_DTM, string.Empty);
            info.Width = 520;
            info.Height = 480;
            info.ShowInTaskBar = false;
            return info;
        }
    }
}
