using System.Xml.Serialization;

namespace RSS
{
#if SERIALIZABILITY
	[XmlType("enumeration.cloudProtocol")]
#endif //SERIALIZABILITY
	public enum ECloudProtocol
	{
		None,
		[XmlEnum("xml-rpc")]	XmlRpc,
		[XmlEnum("http-post")]	HttpPost,
		[XmlEnum("soap")]	Soap
	}
}
