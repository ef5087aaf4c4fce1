using System;
using Microsoft.Practices.CompositeUI.Commands;
using System.Windows.Forms;

namespace MelteRel.ApplicationBase.Common.Commands
{
    #region SupportsCompareEx
    /// <summary>
    /// Identifies if a device supports the Compare Ex action.
    /// CompareEx provides the ability to compare a device DTM with multiple device DTMs at the same time.
    /// The device can after this add other commands to support the compare result(s).
    /// </summary>
    /// <example>
    /// CompareEx compares the devices in the project with the devices on the uploaded from the selected network.
    /// Upload a project with a device on it to a network. after that, right click the device, select Compare Ex
    /// to see what compare can do.
    /// </example>
    [Flags]
    public enum SupportsCompareEx
    {
        /// <summary>
        /// This element not supports the Compare Ex action.
        /// </summary>
        NoSupport = 0x01,

        /// <summary>
        /// This element supports the Compare Ex action add one 'CompareEx' tools
        /// for this element.
        /// </summary>        
        ProjectCompare = 0x02,

        /// <summary>
        /// This element supports the Compare Ex action add both 'CompareEx' and 'CompareEx(Upload)' 
        ///tools for this element.
        /// </summary>
        UploadCompare = 0x04,

        /// <summary>
        /// This element supports the Compare Ex action add both 'CompareEx' and 'CompareEx(Download)' 
        ///tools for this element.
        /// </summary>
        DownloadCompare = 0x08,
    }
    #endregion
}
