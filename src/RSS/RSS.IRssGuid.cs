/*
 * RSS guid contract: a string value plus whether it is a permalink.
 */
namespace RSS
{
	public interface IRssGuid
	{
		bool	IsPermaLink { get; set; }
		string	Value { get; set; }
	}
}
