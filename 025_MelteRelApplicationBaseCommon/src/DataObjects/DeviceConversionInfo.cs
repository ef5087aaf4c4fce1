/*
 * Holds the details of one device to be converted: its ID, ProgID, source project file, image and
 * a list of target entries. Every property reads and writes its field or auto-property directly
 * with no checks, so a null value is stored and returned unchanged.
 */
namespace MelteRel.ApplicationBase.Common.DataObjects
{
    using System.Collections.Generic;
    using System.Drawing;

    using MelteRel.ApplicationBase.Common.Views;

    /// <summary>
    /// This class contains the device details for conversion, like the Device progId, image, sourceProjectFile, candidate Dtm col
    /// </summary>
    public class DeviceConversionInfo
    {
        #region Members

        private string deviceProgID;
        private string sourceProjectFile;
        private string deviceID;
        private List<MyObject> targetDtms;

        #endregion

        public string DeviceID
        {
            get
            {
                return this.deviceID;
            }

            set
            {
                this.deviceID = value;
            }
        }

        public string DeviceProgID
        {
            get
            {
                return this.deviceProgID;
            }

            set
            {
                this.deviceProgID = value;
            }
        }

        public string SourceProjectFile
        {
            get
            {
                return this.sourceProjectFile;
            }

            set
            {
                this.sourceProjectFile = value;
            }
        }

        public Image DeviceImage { get; set; }

        /// <summary>
        /// The getter returns the stored list itself, not a copy, so callers that add or remove
        /// items change this object's list. The list is null until it is assigned.
        /// </summary>
        public List<MyObject> TargetDtms
        {
            get
            {
                return this.targetDtms;
            }

            set
            {
                this.targetDtms = value;
            }
        }
    }
}
