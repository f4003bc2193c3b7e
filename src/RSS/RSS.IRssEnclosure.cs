/*
 * RSS enclosure contract: the URL, length and media type, each read-write.
 */
using System;

namespace RSS
{
	public interface IRssEnclosure
	{
		string		Url		{ get; set; }
		int			Length	{ get; set; }
		string		Type	{ get; set; }
	}
}
