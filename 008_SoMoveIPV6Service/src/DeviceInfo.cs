/*
 * Data contract holding a snapshot of one device for DataContractSerializer; only the [DataMember]
 * properties are serialized. The Emb_ and Opt_ pairs keep embedded and option-card IP settings
 * apart, which Device cannot do because it holds one IP set. OptPresent carries a flag such as
 * IsOptionBoardPresent returns, and Status uses the same EStatus values as Device.
 */
using System.ServiceModel;
using System.Runtime.Serialization;

namespace SoMoveIPV6Service
{
	[DataContract]
	public class DeviceInfo
	{
		[DataMember]
		public string DeviceName           { get; set; }
		[DataMember]
		public string DeviceReference      { get; set; }
		[DataMember]
		public string FirmwareVersion      { get; set; }
		[DataMember]
		public string FriendlyName         { get; set; }
		[DataMember]
		public string Emb_Gateway	         { get; set; }
		[DataMember]
		public string Opt_Gateway          { get; set; }
		[DataMember]
		public string HMI                  { get; set; }
		[DataMember]
		public string Emb_IP	             { get; set; }
		[DataMember]
		public string Opt_IP               { get; set; }
		[DataMember]
		public EIPMode Emb_IPMode          { get; set; }
		[DataMember]
		public EIPMode Opt_IPMode          { get; set; }
		[DataMember]
		public string Manufacturer         { get; set; }
		[DataMember]
		public string Emb_Mask	           { get; set; }
		[DataMember]
		public string Opt_Mask	           { get; set; }
		[DataMember]
		public bool OptPresent          { get; set; }
		[DataMember]
		public string ModelName            { get; set; }
		[DataMember]
		public string ModelNumber          { get; set; }
		[DataMember]
		public string SerialNumber         { get; set; }
		[DataMember]
		public EStatus Status              { get; set; }
		[DataMember]
		public string MappedIP             { get; set; }
	}
}
