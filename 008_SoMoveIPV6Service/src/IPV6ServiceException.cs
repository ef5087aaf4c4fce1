/*
 * Plain data contract, not an Exception subclass, that carries an error id, message and details
 * for serialization.
 */
using System.Runtime.Serialization;

namespace SoMoveIPV6Service
{
	[DataContract]
	public class IPV6ServiceException
	{
		[DataMember]
		public int	  Id        { get; set;}
		[DataMember]
		public string Message   { get; set;}
		[DataMember]
		public string Details   { get; set;}

		public IPV6ServiceException() { }
	};
}
