// Stand-in for the maker's ZallanexElectric.SutContracts library: the key (product, version,
// counter group) under which usage counters are kept.
using System;

namespace ZallanexElectric.SutContracts
{
    public class GroupSelector
    {
        public GroupSelector(Guid productCode, string productVersion, string groupName)
        {
            ProductCode = productCode;
            ProductVersion = productVersion;
            GroupName = groupName;
        }

        public Guid ProductCode { get; private set; }
        public string ProductVersion { get; private set; }
        public string GroupName { get; private set; }

        public override string ToString()
        {
            return ProductCode.ToString("D") + "_" + ProductVersion + "_" + GroupName;
        }
    }
}
