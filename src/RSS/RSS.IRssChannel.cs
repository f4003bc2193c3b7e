using System;
using System.Collections;

namespace RSS
{
	public interface IRssChannel
	{
		string		Title				{ get; set; }
		string		Description			{ get; set; }
		string		Link				{ get; set; }
		string		ManagingEditor		{ get; set; }
		string		WebMaster			{ get; set; }
		/// <summary>
		/// The rating text as the feed gives it.
		/// </summary>
		string		Rating				{ get; set; }
		RssImage	Image				{ get; set; }
		/// <summary>
		/// Minutes the channel may be cached; 0 when the feed gives none.
		/// </summary>
		int			TTL					{ get; set; }
		DateTime	PubDateTime			{ get; set; }
		DateTime	LastBuildDateTime	{ get; set; }
		ICollection	Items				{ get; }
	}
}
