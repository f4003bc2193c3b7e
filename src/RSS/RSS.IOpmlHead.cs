namespace RSS
{
	public interface IOpmlHead
	{
		string	Title		{ get; set; }
		/// <summary>
		/// RFC 822 date text, as the OPML head carries it.
		/// </summary>
		string	DateCreated	{ get; set; }
	}
}
