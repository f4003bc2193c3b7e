using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace RSS
{
	/// <summary>
	/// The channel's logo: where it is on the web, where it links to, and the picture once
	/// RssCacheMgr has downloaded it to ImageFilePath.
	/// </summary>
	[Serializable, TypeConverter(typeof(ExpandableObjectConverter))]
	[XmlType("image")]
	public class RssImage
	{
		private string m_url;
		private string m_link;
		private string m_imageFilePath;
		[NonSerialized]
		private System.Drawing.Image m_image;

		public RssImage()
		{
		}

		/// <summary>
		/// Reads the image element the reader is on; the reader is left on its last node.
		/// </summary>
		public RssImage(XmlReader xmlTextReader)
		{
			RssChannel.ReadChildren(xmlTextReader, this, null);
		}

		[XmlElement("url")]
		[Category("RssImage"), Description("The URL of the GIF, JPEG or PNG image that represents the channel.")]
		public string Url
		{
			get { return m_url; }
			set { m_url = value; }
		}

		[XmlElement("link")]
		[Category("RssImage"), Description("The URL of the site the image links to.")]
		public string Link
		{
			get { return m_link; }
			set { m_link = value; }
		}

		/// <summary>
		/// The file in the feed cache that holds the downloaded image, named after the hash of
		/// Url with Url's extension; null while Url is not set.
		/// </summary>
		[XmlIgnore, Browsable(false)]
		public string ImageFilePath
		{
			get
			{
				if (m_imageFilePath == null && !string.IsNullOrEmpty(m_url))
				{
					string extension = string.Empty;
					Uri uri;
					if (Uri.TryCreate(m_url, UriKind.Absolute, out uri))
					{
						extension = Path.GetExtension(uri.LocalPath);
					}
					m_imageFilePath = Path.Combine(RssCacheMgr.RssCachePathRoot, m_url.GetHashCode().ToString("X") + extension);
				}
				return m_imageFilePath;
			}
		}

		[XmlIgnore, Browsable(false)]
		public System.Drawing.Image Image
		{
			get { return m_image; }
			set { m_image = value; }
		}

		internal void Write(XmlWriter writer)
		{
			writer.WriteStartElement("image");
			RssChannel.WriteElement(writer, "url", m_url);
			RssChannel.WriteElement(writer, "link", m_link);
			writer.WriteEndElement();
		}

		public override string ToString()
		{
			return Url;
		}
	}
}
