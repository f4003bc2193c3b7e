/*
 * RSS item source contract: the source URL and its text value.
 */
namespace RSS
{
	public interface IRssSource
	{
		string	Url		{ get; set; }
		string	Value	{ get; set; }
	}
}
