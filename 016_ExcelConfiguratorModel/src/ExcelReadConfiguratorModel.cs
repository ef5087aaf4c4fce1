/*
 * Holds one configuration record as plain get/set properties, with no defaults or checks. The
 * Serializable attribute lets .NET serializers that honour it copy the whole object, including the
 * three option module slot strings.
 */
using System;

namespace ExcelConfiguratorModel {
    [Serializable()]
    public class ExcelReadConfiguratorModel {
        public string Code { get; set; }
        public string LongLabel { get; set; }
        public decimal Address { get; set; }
        public string Value { get; set; }
        public string DeviceReference { get; set; }
        public string DataString { get; set; }
        public string Version { get; set; }

        public string OptionModuleSlotA { get; set; }
        public string OptionModuleSlotB { get; set; }
        public string OptionModuleSlotC { get; set; }
    }
}
