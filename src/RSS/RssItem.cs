using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;
using MediaManager;

namespace RSS
{
	/// <summary>
	/// One item of a channel, with the extension elements the program reads: dc:creator,
	/// itunes:duration, itunes:block, itunes:explicit, media:rating and media:thumbnail.
	/// </summary>
	[Serializable, TypeConverter(typeof(ExpandableObjectConverter))]
	[XmlType("item")]
	public class RssItem
	{
		private string m_title;
		private string m_author;
		private string m_creator;
		private string m_rating;
		private DateTime m_pubDateTime = DateTime.MinValue;
		private TimeSpan m_duration = TimeSpan.Zero;
		private bool m_blocked;
		private RssMediaThumbnail m_mediaThumbnail;
		private List<RssEnclosure> m_enclosures = new List<RssEnclosure>();

		public RssItem()
		{
		}

		/// <summary>
		/// Reads the item element the reader is on; the reader is left on its last node.
		/// </summary>
		public RssItem(XmlReader xmlTextReader)
		{
			RssChannel.ReadChildren(xmlTextReader, this, ReadChild);
		}

		private bool ReadChild(XmlReader xmlTextReader)
		{
			if (xmlTextReader.NamespaceURI.Length == 0)
			{
				switch (xmlTextReader.LocalName)
				{
					case "enclosure":
						// The enclosure leaves the reader past its start tag.
						m_enclosures.Add(new RssEnclosure(xmlTextReader));
						return true;
					case "pubDate":
						m_pubDateTime = RssChannel.ParseDate(xmlTextReader.ReadElementContentAsString());
						return true;
				}
				return false;
			}

			switch (xmlTextReader.LocalName)
			{
				case "creator":
					m_creator = xmlTextReader.ReadElementContentAsString().Trim();
					return true;
				case "duration":
					m_duration = ParseDuration(xmlTextReader.ReadElementContentAsString());
					return true;
				case "block":
					string block = xmlTextReader.ReadElementContentAsString().Trim();
					m_blocked = block.Equals("yes", StringComparison.OrdinalIgnoreCase) || block.Equals("true", StringComparison.OrdinalIgnoreCase);
					return true;
				case "explicit":
					m_rating = RssChannel.ExplicitRating(m_rating, xmlTextReader.ReadElementContentAsString());
					return true;
				case "rating":
					m_rating = xmlTextReader.ReadElementContentAsString().Trim();
					return true;
				case "thumbnail":
					m_mediaThumbnail = new RssMediaThumbnail(xmlTextReader);
					return true;
			}
			return false;
		}

		/// <summary>
		/// Reads "H:MM:SS", "MM:SS" or a number of seconds; anything else is no duration.
		/// </summary>
		private static TimeSpan ParseDuration(string text)
		{
			double seconds = 0;
			foreach (string part in text.Trim().Split(':'))
			{
				double value;
				if (!double.TryParse(part, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
				{
					return TimeSpan.Zero;
				}
				seconds = seconds * 60 + value;
			}
			return TimeSpan.FromSeconds(seconds);
		}

		[XmlElement("title")]
		[Category("RssItem"), Description("The title of the item.")]
		public string Title
		{
			get { return m_title; }
			set { m_title = value; }
		}

		[XmlElement("author")]
		[Category("RssItem"), Description("Email address of the author of the item.")]
		public string Author
		{
			get { return m_author; }
			set { m_author = value; }
		}

		[XmlElement("creator", Namespace = RssChannel.DcNamespace)]
		[Category("RssItem"), Description("The creator of the item (dc:creator).")]
		public string Creator
		{
			get { return m_creator; }
			set { m_creator = value; }
		}

		/// <summary>
		/// The rating text as the feed gives it (media:rating, or itunes:explicit as "Explicit",
		/// "Explicit-No" or "Clean").
		/// </summary>
		[XmlElement("rating")]
		[Category("RssItem"), Description("The rating of the item.")]
		public string Rating
		{
			get { return m_rating; }
			set { m_rating = value; }
		}

		/// <summary>
		/// Rating as an ERating; ERating_None when the item has none or one the program does not know.
		/// </summary>
		[XmlIgnore, Browsable(false)]
		public ERating RatingEnum
		{
			get { return RssChannel.ToRatingEnum(m_rating); }
		}

		/// <summary>
		/// The publication date in UTC; DateTime.MinValue when the item has none.
		/// </summary>
		[XmlIgnore]
		[Category("RssItem"), Description("Indicates when the item was published.")]
		public DateTime PubDateTime
		{
			get { return m_pubDateTime; }
			set { m_pubDateTime = value; }
		}

		[XmlIgnore]
		[Category("RssItem"), Description("The length of the media (itunes:duration).")]
		public TimeSpan Duration
		{
			get { return m_duration; }
			set { m_duration = value; }
		}

		/// <summary>
		/// True when the feed asks that the item is not shown (itunes:block).
		/// </summary>
		[XmlIgnore]
		[Category("RssItem"), Description("The item is blocked (itunes:block).")]
		public bool Blocked
		{
			get { return m_blocked; }
			set { m_blocked = value; }
		}

		[XmlIgnore]
		[Category("RssItem"), Description("The thumbnail of the item (media:thumbnail).")]
		public RssMediaThumbnail Media_Thumbnail
		{
			get { return m_mediaThumbnail; }
			set { m_mediaThumbnail = value; }
		}

		[XmlElement("enclosure")]
		[Category("RssItem"), Description("Media objects attached to the item.")]
		public List<RssEnclosure> Enclosures
		{
			get { return m_enclosures; }
		}

		[XmlIgnore, Browsable(false)]
		public bool EnclosureSpecified
		{
			get { return m_enclosures.Count > 0; }
		}

		public RssEnclosure this[int index]
		{
			get { return m_enclosures[index]; }
		}

		internal void Write(XmlWriter writer)
		{
			writer.WriteStartElement("item");
			RssChannel.WriteElement(writer, "title", m_title);
			RssChannel.WriteElement(writer, "author", m_author);
			if (m_pubDateTime != DateTime.MinValue)
			{
				RssChannel.WriteElement(writer, "pubDate", RssChannel.FormatDate(m_pubDateTime));
			}
			RssChannel.WriteElement(writer, "rating", m_rating);
			foreach (RssEnclosure enclosure in m_enclosures)
			{
				writer.WriteStartElement("enclosure");
				writer.WriteAttributeString("url", enclosure.Url);
				writer.WriteAttributeString("length", enclosure.Length.ToString(CultureInfo.InvariantCulture));
				writer.WriteAttributeString("type", enclosure.Type);
				writer.WriteEndElement();
			}
			if (m_creator != null)
			{
				writer.WriteElementString("creator", RssChannel.DcNamespace, m_creator);
			}
			if (m_duration != TimeSpan.Zero)
			{
				writer.WriteElementString("duration", RssChannel.ItunesNamespace,
					string.Format(CultureInfo.InvariantCulture, "{0}:{1:00}:{2:00}", (int)m_duration.TotalHours, m_duration.Minutes, m_duration.Seconds));
			}
			if (m_blocked)
			{
				writer.WriteElementString("block", RssChannel.ItunesNamespace, "yes");
			}
			if (m_mediaThumbnail != null && m_mediaThumbnail.Url != null)
			{
				writer.WriteStartElement("thumbnail", RssChannel.MediaNamespace);
				writer.WriteAttributeString("url", m_mediaThumbnail.Url);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		public override string ToString()
		{
			return Title;
		}
	}

	/// <summary>
	/// A media:thumbnail element: the address of a picture of the item.
	/// </summary>
	[Serializable, TypeConverter(typeof(ExpandableObjectConverter))]
	[XmlType("thumbnail", Namespace = RssChannel.MediaNamespace)]
	public class RssMediaThumbnail
	{
		private string m_url;

		public RssMediaThumbnail()
		{
		}

		/// <summary>
		/// Reads the attributes of the element the reader is on and moves past the element.
		/// </summary>
		public RssMediaThumbnail(XmlReader xmlTextReader)
		{
			while (xmlTextReader.MoveToNextAttribute())
			{
				XmlSerializationUtil.DecodeXmlTextReaderValue(this, xmlTextReader);
			}
			xmlTextReader.MoveToElement();
			xmlTextReader.Skip();
		}

		[XmlAttribute("url")]
		[Category("RssMediaThumbnail"), Description("The URL of the thumbnail.")]
		public string Url
		{
			get { return m_url; }
			set { m_url = value; }
		}

		public override string ToString()
		{
			return Url;
		}
	}
}
