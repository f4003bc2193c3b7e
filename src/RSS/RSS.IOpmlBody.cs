/*
 * OPML body contract: the document that owns it plus an untyped collection of items.
 */
using System.Collections;

namespace RSS
{
	public interface IOpmlBody
	{
		IOpmlDocument	Document	{ get; }
		ICollection		Items		{ get; }
	}
}
