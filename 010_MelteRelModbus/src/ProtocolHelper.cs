using OEMFDTContainer.Runtime;

namespace MelteRel.Modbus
{
    /// <summary>
    /// Class to hold few utilities for identifying protol type
    /// </summary>
    public static class ProtocolHelper
    {
        /// <summary>
        /// Gets the product reference of the device
        /// </summary>
        /// <param name="scanIdentificationInfo">Identification Info object</param>
        /// <returns>Product Reference If found</returns>
        public static string GetProductReference(ScanIdentificationInfo scanIdentificationInfo)
        {
            string productReference = string.Empty;
            // A null info object gives an empty string, not null.
            if (scanIdentificationInfo != null)
            {

                // This protocol ID is compared as text, ignoring case. When it matches, the
                // product reference comes from the device tag; for every other protocol it comes
                // from the type ID.
                if ("5ACF9421-8950-4D76-845D-0DBA019A4944".Equals(scanIdentificationInfo.ProtocolID.ToString(),
                        System.StringComparison.InvariantCultureIgnoreCase))
                {
                    productReference = scanIdentificationInfo.IdDeviceTag.Value;
                }
                else
                {
                    productReference = scanIdentificationInfo.IdType.Value;
                }
            }
            return productReference;
        }
    }
}
