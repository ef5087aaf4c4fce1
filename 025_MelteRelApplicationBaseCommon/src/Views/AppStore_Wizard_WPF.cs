/*
 * Hosts a store launcher control, filling the whole user control, and hands the dialog shell its
 * window settings. The shell asks for them through GetSmartPartInfo.
 */
using System;
using System.Windows.Forms;
using MelteRel.Infrastructure.Libraries.UI;
using MelteRel.Infrastructure.Libraries.UI.SmartPartInfos;
using Microsoft.Practices.CompositeUI.SmartParts;
using MelteRel.ApplicationBase.Common.Views;

namespace MelteRel.ApplicationBase.Common.Views
{
    public partial class AppStore_Wizard_WPF : UserControl, ISmartPartInfoProvider, IAppStoreView
    {
        public AppStore_Wizard_WPF()
        {
            InitializeComponent();
        }
        #region Public Methods

        /// <summary>
        /// The requested type must be FormSmartPartInfo or a base type of it. The dialog is sized
        /// from the launcher, whose designer size is 1000 x 650, so it opens at 1100 x 700.
        /// </summary>
        public ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType)
        {
            FormSmartPartInfo smartPartInfo = null;
            // Only a request for a form info type gets settings; any other type gets null.
            if (smartPartInfoType != null && smartPartInfoType.IsAssignableFrom(typeof(FormSmartPartInfo)))
            {
                smartPartInfo = FormSmartPartInfo.CreateModalDialog();
                smartPartInfo.AllowResize = true;
                smartPartInfo.MaximizeBox = true;
                smartPartInfo.MinimizeBox = true;
                smartPartInfo.Width = StoreBrick.Width + 100;
                smartPartInfo.Height = StoreBrick.Height + 50;
                // This later assignment wins over the earlier true, so the dialog ends up not
                // resizable.
                smartPartInfo.AllowResize = false;
            }
            return smartPartInfo;
        }



        #endregion

    }
}
