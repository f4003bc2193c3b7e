namespace RSS
{
//	<!ELEMENT opml (head, body)> 
//	<!ATTLIST opml version CDATA #REQUIRED> 
//	<!ELEMENT head (title?, dateCreated?, dateModified?, ownerName?, ownerEmail?, 
//		expansionState?, vertScrollState?, windowTop?, windowLeft?, windowBottom?, 
//		windowRight?)> 
//	<!ELEMENT body (outline*)>

	public interface IOpmlDocument : IRssExport
	{
		/// <summary>
		/// The OPML declaration above requires both head and body.
		/// </summary>
		IOpmlHead	Head	{ get; set; }
		IOpmlBody	Body	{ get; set; }
	}
}
