/*
 * Lists scanned devices as WPFThumbNail controls in deviceHostPanel and picks which one starts
 * selected. Callers add thumbnails, or replace them matched by their DtmInfo Address.
 * SetDeviceSelection then marks one as default and raises its Click event, so the same handler
 * runs as for a user click. The background image comes from an optional IProtocolUiUpdater.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using MelteRel.ApplicationBase.Common.DataObjects;
using MelteRel.ApplicationBase.Common.WPFControls;

namespace MelteRel.Modbus.Views
{
    /// <summary>
    /// Interaction logic for ScanDeviceList.xaml
    /// </summary>
    public partial class ScanDeviceList : UserControl
    {
        public ScanDeviceList()
        {
            InitializeComponent();            
            // Uniform stretch keeps the background image's aspect ratio.
            backGroundImage.Stretch = Stretch.Uniform;
        }

        public void ClearControls()
        {
            deviceHostPanel.Children.Clear();
        }

        public void SetDeviceSelection()
        {
            var isDefaultSet = false;
            // The foreach casts every child to WPFThumbNail, so any other element in the panel
            // throws. Every thumbnail that is both last-selected and an exact match is marked and
            // clicked, not only the first.
            foreach (WPFThumbNail item in deviceHostPanel.Children)
            {             
                var deviceInfo = item.DtmInfo as DtmInfo;
                if (deviceInfo != null && deviceInfo.IsLastSelectedDevice && deviceInfo.IsExactMatch)
                {
                    item.btnThumbNail.IsDefault = true;
                    isDefaultSet = true;
                    item.btnThumbNail.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, item.btnThumbNail));
                }
            }

            // Fallback when the first pass selected nothing. Both branches do the same thing, so
            // the first child with a DtmInfo wins. For example, with children [A without DtmInfo,
            // B not exact, C exact], B is selected.
            if (!isDefaultSet && deviceHostPanel.Children.Count > 0 )
            {
                foreach (WPFThumbNail item in deviceHostPanel.Children)
                {
                    var deviceInfo = item.DtmInfo as DtmInfo;
                    if (deviceInfo != null && deviceInfo.IsExactMatch)
                    {
                        item.btnThumbNail.IsDefault = true;
                        item.btnThumbNail.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, item.btnThumbNail));
                        break;
                    }
                    else if (deviceInfo != null && !deviceInfo.IsExactMatch)
                    {
                        item.btnThumbNail.IsDefault = true;
                        item.btnThumbNail.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, item.btnThumbNail));
                        break;
                    }
                  
                }
            }
        }

        /// <summary>
        /// Clearing IsLastSelectedDevice means the next SetDeviceSelection skips its first pass and
        /// uses the fallback.
        /// </summary>
        public void ClearDeviceSelection()
        {
            foreach (WPFThumbNail item in deviceHostPanel.Children)
            {
                var deviceInfo = item.DtmInfo as DtmInfo;
                if (deviceInfo != null)
                {
                  deviceInfo.IsLastSelectedDevice = false;
                }
                item.btnThumbNail.IsDefault = false;
            }
        }

        public void AddControl(WPFThumbNail deviceInfo)
        {
            if (deviceInfo != null)
            {
                deviceHostPanel.Children.Add(deviceInfo);
            }
        }

        /// <summary>
        /// Replaces a thumbnail that has the same Address at the same position, keeping the list
        /// order, and otherwise appends. For example, updating [A(10), B(20)] with B' at address 20
        /// finds index 1 and gives [A, B']. A thumbnail without a DtmInfo is ignored.
        /// </summary>
        public void UpdateControl(WPFThumbNail deviceInfo)
        {
            int index = -1;
            DtmInfo dtmInfo = deviceInfo.DtmInfo as DtmInfo;
            if (dtmInfo != null)
            {
                foreach (var item in deviceHostPanel.Children)
                {
                    if (item is WPFThumbNail)
                    {
                        WPFThumbNail control = item as WPFThumbNail;
                        if (control != null && control.DtmInfo as DtmInfo != null && (control.DtmInfo as DtmInfo).Address == dtmInfo.Address)
                        {
                            index = deviceHostPanel.Children.IndexOf(item as UIElement);
                            break;
                        }
                    }
                }
                if (index > -1)
                {
                    deviceHostPanel.Children.RemoveAt(index);
                    deviceHostPanel.Children.Insert( index,deviceInfo);
                }
                else
                {
                    deviceHostPanel.Children.Add(deviceInfo);
                }
            }
        }

        #region Fields
        public IProtocolUiUpdater UiUpdater { get; set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Without an updater, the current background stays as it is.
        /// </summary>
        public void UpdateBackGround()
        {
            if (UiUpdater != null)
            {
              backGroundImage.ImageSource =  UiUpdater.BackgroundImage;
            }
        }

        #endregion

        /// <summary>
        /// Reruns SetDeviceSelection, which picks the selection from the flags on the panel's
        /// DtmInfo objects.
        /// </summary>
        internal void UpdateSelectedControlInfo(DtmInfo dtmInfo)
        {
            SetDeviceSelection();
        }
    }
}
