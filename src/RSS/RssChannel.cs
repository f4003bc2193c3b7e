using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using MediaManager;
//log4net.dll
using log4net;

namespace RSS
{
	/// <summary>
	/// An RSS 2.0 channel read from a file or from the web, and saved back to a file.
	/// A channel that could not be fetched or read is empty: no title, no description, no items.
	/// </summary>
	[Serializable, TypeConverter(typeof(ExpandableObjectConverter))]
	[XmlType("channel")]
	public class RssChannel : IRssChannel, IRssExport
	{
		private static readonly ILog m_log = LogManager.GetLogger(typeof(RssChannel));

		internal const string ItunesNamespace = "http://www.itunes.com/dtds/podcast-1.0.dtd";
		internal const string MediaNamespace = "http://search.yahoo.com/mrss/";
		internal const string DcNamespace = "http://purl.org/dc/elements/1.1/";

		/// <summary>
		/// Milliseconds a feed or OPML download may take.
		/// </summary>
		private const int RequestTimeout = 30000;

		private string m_title;
		private string m_description;
		private string m_link;
		private string m_managingEditor;
		private string m_webMaster;
		private string m_rating;
		private int m_ttl;
		private DateTime m_pubDateTime = DateTime.MinValue;
		private DateTime m_lastBuildDateTime = DateTime.MinValue;
		private RssImage m_image;
		private List<RssItem> m_items = new List<RssItem>();

		#region Constructors

		public RssChannel()
		{
		}

		/// <summary>
		/// Reads the channel from an RSS file.
		/// </summary>
		public RssChannel(string filePath)
		{
			try
			{
				// Opened as a file: read as a URL, a path's backslashes would turn into slashes.
				using (XmlReader xmlTextReader = XmlReader.Create(File.OpenRead(filePath), ReaderSettings))
				{
					Read(xmlTextReader);
				}
			}
			catch (Exception e)
			{
				m_log.Error("Unable to read feed " + filePath, e);
				Clear();
			}
		}

		/// <summary>
		/// Downloads the channel through the given proxy, or the default one when proxy is null.
		/// </summary>
		public RssChannel(Uri uri, IWebProxy proxy)
		{
			try
			{
				using (WebResponse response = GetResponse(uri, proxy))
				using (Stream stream = response.GetResponseStream())
				using (XmlReader xmlTextReader = XmlReader.Create(stream, ReaderSettings))
				{
					Read(xmlTextReader);
				}
			}
			catch (Exception e)
			{
				m_log.Error("Unable to download feed " + uri, e);
				Clear();
			}
		}

		#endregion

		#region Properties

		[XmlElement("title")]
		[Category("RssChannel"), Description("The name of the channel.")]
		public string Title
		{
			get { return m_title; }
			set { m_title = value; }
		}

		[XmlElement("description")]
		[Category("RssChannel"), Description("Phrase or sentence describing the channel.")]
		public string Description
		{
			get { return m_description; }
			set { m_description = value; }
		}

		[XmlElement("link")]
		[Category("RssChannel"), Description("The URL to the HTML website corresponding to the channel.")]
		public string Link
		{
			get { return m_link; }
			set { m_link = value; }
		}

		[XmlElement("managingEditor")]
		[Category("RssChannel"), Description("Email address for person responsible for editorial content.")]
		public string ManagingEditor
		{
			get { return m_managingEditor; }
			set { m_managingEditor = value; }
		}

		[XmlElement("webMaster")]
		[Category("RssChannel"), Description("Email address for person responsible for technical issues relating to channel.")]
		public string WebMaster
		{
			get { return m_webMaster; }
			set { m_webMaster = value; }
		}

		/// <summary>
		/// A rating the program knows comes as the name of its ERating value, which is the key of
		/// its text ("ERating_PG_13"); any other as the feed gives it (rating, media:rating, or
		/// itunes:explicit read as "Explicit", "Explicit-No" or "Clean").
		/// </summary>
		[XmlElement("rating")]
		[Category("RssChannel"), Description("The rating of the channel.")]
		public string Rating
		{
			get { return (RatingEnum == ERating.ERating_None) ? m_rating : RatingEnum.ToString(); }
			set { m_rating = value; }
		}

		/// <summary>
		/// Rating as an ERating; ERating_None when the channel has none or one the program does not know.
		/// </summary>
		[XmlIgnore, Browsable(false)]
		public ERating RatingEnum
		{
			get { return ToRatingEnum(m_rating); }
		}

		[XmlElement("ttl")]
		[Category("RssChannel"), Description("Number of minutes the channel can be cached before refreshing from the source.")]
		public int TTL
		{
			get { return m_ttl; }
			set { m_ttl = value; }
		}

		/// <summary>
		/// In UTC; DateTime.MinValue when the channel has none.
		/// </summary>
		[XmlIgnore]
		[Category("RssChannel"), Description("The publication date for the content in the channel.")]
		public DateTime PubDateTime
		{
			get { return m_pubDateTime; }
			set { m_pubDateTime = value; }
		}

		/// <summary>
		/// In UTC; DateTime.MinValue when the channel has none.
		/// </summary>
		[XmlIgnore]
		[Category("RssChannel"), Description("The last time the content of the channel changed.")]
		public DateTime LastBuildDateTime
		{
			get { return m_lastBuildDateTime; }
			set { m_lastBuildDateTime = value; }
		}

		[XmlElement("image")]
		[Category("RssChannel"), Description("An image that can be displayed with the channel.")]
		public RssImage Image
		{
			get { return m_image; }
			set { m_image = value; }
		}

		[XmlElement("item")]
		[Category("RssChannel"), Description("The items of the channel.")]
		public List<RssItem> Items
		{
			get { return m_items; }
		}

		ICollection IRssChannel.Items
		{
			get { return m_items; }
		}

		#endregion

		#region Reading

		internal static XmlReaderSettings ReaderSettings
		{
			get
			{
				XmlReaderSettings settings = new XmlReaderSettings();
				// Old feeds carry a DOCTYPE; it is neither fetched nor applied.
				settings.DtdProcessing = DtdProcessing.Ignore;
				settings.XmlResolver = null;
				settings.CloseInput = true;
				return settings;
			}
		}

		private void Read(XmlReader xmlTextReader)
		{
			if (xmlTextReader.ReadToFollowing("channel"))
			{
				ReadChildren(xmlTextReader, this, ReadChild);
			}
		}

		private void Clear()
		{
			m_title = null;
			m_description = null;
			m_image = null;
			m_items.Clear();
		}

		private bool ReadChild(XmlReader xmlTextReader)
		{
			if (xmlTextReader.NamespaceURI.Length == 0)
			{
				switch (xmlTextReader.LocalName)
				{
					case "item":
						m_items.Add(new RssItem(xmlTextReader));
						xmlTextReader.Read();
						return true;
					case "image":
						m_image = new RssImage(xmlTextReader);
						xmlTextReader.Read();
						return true;
					case "pubDate":
						m_pubDateTime = ParseDate(xmlTextReader.ReadElementContentAsString());
						return true;
					case "lastBuildDate":
						m_lastBuildDateTime = ParseDate(xmlTextReader.ReadElementContentAsString());
						return true;
				}
				return false;
			}

			switch (xmlTextReader.LocalName)
			{
				case "explicit":
					m_rating = ExplicitRating(m_rating, xmlTextReader.ReadElementContentAsString());
					return true;
				case "rating":
					m_rating = xmlTextReader.ReadElementContentAsString().Trim();
					return true;
			}
			return false;
		}

		internal delegate bool ReadChildHandler(XmlReader xmlTextReader);

		/// <summary>
		/// Reads the child elements of the element the reader is on into instance: first through
		/// readChild, which returns true when it has read the child and moved past it, then
		/// into the public property named like an element without prefix. Other elements are
		/// skipped. The reader is left on the element's end tag (or on the element when empty).
		/// </summary>
		internal static void ReadChildren(XmlReader xmlTextReader, object instance, ReadChildHandler readChild)
		{
			if (xmlTextReader.IsEmptyElement)
			{
				return;
			}
			int depth = xmlTextReader.Depth;
			xmlTextReader.Read();
			while (!xmlTextReader.EOF && xmlTextReader.Depth > depth)
			{
				if (xmlTextReader.NodeType != XmlNodeType.Element)
				{
					xmlTextReader.Read();
					continue;
				}
				if (readChild != null && readChild(xmlTextReader))
				{
					continue;
				}
				PropertyInfo propertyInfo = null;
				if (xmlTextReader.NamespaceURI.Length == 0)
				{
					propertyInfo = instance.GetType().GetProperty(xmlTextReader.LocalName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
				}
				if (propertyInfo != null && propertyInfo.CanWrite && propertyInfo.GetIndexParameters().Length == 0)
				{
					// Reads past the element whether or not its text converts.
					XmlSerializationUtil.DecodeXmlTextReaderValue(instance, propertyInfo, xmlTextReader);
				}
				else
				{
					xmlTextReader.Skip();
				}
			}
		}

		/// <summary>
		/// Reads an RFC 822 date ("Tue, 10 Jun 2003 04:00:00 GMT", or with a numeric or North
		/// American zone) as UTC; DateTime.MinValue when it can't be read.
		/// </summary>
		internal static DateTime ParseDate(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return DateTime.MinValue;
			}
			text = text.Trim();
			// The day name is left out: a wrong one would fail the whole date.
			int comma = text.IndexOf(',');
			if (comma >= 0 && comma < 10)
			{
				text = text.Substring(comma + 1).Trim();
			}
			int space = text.LastIndexOf(' ');
			if (space > 0)
			{
				int zone = Array.IndexOf(ZoneNames, text.Substring(space + 1).ToUpperInvariant());
				if (zone >= 0)
				{
					text = text.Substring(0, space + 1) + ZoneOffsets[zone];
				}
			}
			DateTime result;
			if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out result))
			{
				return result;
			}
			m_log.Warn("Unable to parse date '" + text + "'");
			return DateTime.MinValue;
		}

		private static readonly string[] ZoneNames = { "UT", "Z", "EST", "EDT", "CST", "CDT", "MST", "MDT", "PST", "PDT" };
		private static readonly string[] ZoneOffsets = { "+00:00", "+00:00", "-05:00", "-04:00", "-06:00", "-05:00", "-07:00", "-06:00", "-08:00", "-07:00" };

		internal static string FormatDate(DateTime value)
		{
			return value.ToUniversalTime().ToString("r", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The rating an itunes:explicit value stands for, unless a rating is set already.
		/// </summary>
		internal static string ExplicitRating(string rating, string explicitValue)
		{
			if (!string.IsNullOrEmpty(rating))
			{
				return rating;
			}
			switch (explicitValue.Trim().ToLowerInvariant())
			{
				case "yes":
				case "true":
				case "explicit":
					return "Explicit";
				case "no":
				case "false":
					return "Explicit-No";
				case "clean":
					return "Clean";
			}
			return rating;
		}

		/// <summary>
		/// Matches the rating text against the names ERating is written under ("PG-13", "TV-Y7",
		/// "Explicit", ...), ignoring case.
		/// </summary>
		internal static ERating ToRatingEnum(string rating)
		{
			if (!string.IsNullOrEmpty(rating))
			{
				rating = rating.Trim();
				foreach (FieldInfo field in typeof(ERating).GetFields(BindingFlags.Public | BindingFlags.Static))
				{
					foreach (XmlEnumAttribute name in field.GetCustomAttributes(typeof(XmlEnumAttribute), false))
					{
						if (string.Equals(name.Name, rating, StringComparison.OrdinalIgnoreCase))
						{
							return (ERating)field.GetValue(null);
						}
					}
				}
			}
			return ERating.ERating_None;
		}

		/// <summary>
		/// Sends a GET for uri through proxy (the default proxy when null).
		/// </summary>
		internal static WebResponse GetResponse(Uri uri, IWebProxy proxy)
		{
			WebRequest request = WebRequest.Create(uri);
			if (proxy != null)
			{
				request.Proxy = proxy;
			}
			request.Timeout = RequestTimeout;
			HttpWebRequest httpRequest = request as HttpWebRequest;
			if (httpRequest != null)
			{
				httpRequest.UserAgent = System.Windows.Forms.Application.ProductName;
			}
			return request.GetResponse();
		}

		#endregion

		#region Writing

		/// <summary>
		/// Writes the channel as an RSS 2.0 file.
		/// </summary>
		public void Save(string path)
		{
			using (XmlWriter writer = CreateWriter(path))
			{
				writer.WriteStartDocument();
				writer.WriteStartElement("rss");
				writer.WriteAttributeString("version", "2.0");
				writer.WriteAttributeString("xmlns", "itunes", null, ItunesNamespace);
				writer.WriteAttributeString("xmlns", "media", null, MediaNamespace);
				writer.WriteAttributeString("xmlns", "dc", null, DcNamespace);
				writer.WriteStartElement("channel");
				WriteElement(writer, "title", m_title);
				WriteElement(writer, "link", m_link);
				WriteElement(writer, "description", m_description);
				WriteElement(writer, "managingEditor", m_managingEditor);
				WriteElement(writer, "webMaster", m_webMaster);
				WriteElement(writer, "rating", m_rating);
				if (m_ttl > 0)
				{
					WriteElement(writer, "ttl", m_ttl.ToString(CultureInfo.InvariantCulture));
				}
				if (m_pubDateTime != DateTime.MinValue)
				{
					WriteElement(writer, "pubDate", FormatDate(m_pubDateTime));
				}
				if (m_lastBuildDateTime != DateTime.MinValue)
				{
					WriteElement(writer, "lastBuildDate", FormatDate(m_lastBuildDateTime));
				}
				if (m_image != null)
				{
					m_image.Write(writer);
				}
				foreach (RssItem item in m_items)
				{
					item.Write(writer);
				}
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndDocument();
			}
		}

		/// <summary>
		/// An indenting UTF-8 writer to path.
		/// </summary>
		internal static XmlWriter CreateWriter(string path)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.Encoding = new UTF8Encoding(false);
			return XmlWriter.Create(path, settings);
		}

		/// <summary>
		/// Writes an element without prefix, unless value is null.
		/// </summary>
		internal static void WriteElement(XmlWriter writer, string name, string value)
		{
			if (value != null)
			{
				writer.WriteElementString(name, value);
			}
		}

		#endregion

		public override string ToString()
		{
			return Title;
		}
	}
}
