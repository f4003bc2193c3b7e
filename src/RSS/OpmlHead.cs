/*
 * Holds an OPML head's title and creation date as plain strings, for XML serialization and display
 * in a property grid.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace RSS
{
	/// <summary>
	/// Represents the head section of an OpmlDocument.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class OpmlHead : IOpmlHead
	{
		private string m_title;
		private string m_dateCreated;

		[XmlElement("title")]
		[Category("OpmlHead"), Description("The title of the document.")]
		public string Title
		{
			get { return m_title; }
			set { m_title = value; }
		}

		[XmlElement("dateCreated")]
		[Category("OpmlHead"), Description("When the document was created, as an RFC 822 date.")]
		public string DateCreated
		{
			// Kept as raw text; nothing here parses or checks the date format.
			get { return m_dateCreated; }
			set { m_dateCreated = value; }
		}

		public override string ToString()
		{
			// Returns null when no title is set.
			return Title;
		}
	}
}
