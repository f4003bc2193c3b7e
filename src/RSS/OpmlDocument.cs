using System;
using System.IO;
using System.Net;
using System.Xml;

namespace RSS
{
	/// <summary>
	/// An OPML 1.x document read from a file or from the web, and saved back to a file.
	/// Unlike RssChannel, a document that can't be read throws.
	/// </summary>
	[Serializable]
	public class OpmlDocument : IOpmlDocument
	{
		private OpmlHead m_head = new OpmlHead();
		private OpmlBody m_body = new OpmlBody();

		public OpmlDocument()
		{
			m_body.SetDocument(this);
		}

		/// <summary>
		/// Reads the document from a file path or a file URL.
		/// </summary>
		public OpmlDocument(string filePath)
			: this()
		{
			// A path is opened as a file: read as a URL, its backslashes would turn into slashes.
			using (XmlReader xmlReader = File.Exists(filePath)
				? XmlReader.Create(File.OpenRead(filePath), RssChannel.ReaderSettings)
				: XmlReader.Create(filePath, RssChannel.ReaderSettings))
			{
				Read(xmlReader);
			}
		}

		/// <summary>
		/// Downloads the document through the given proxy, or the default one when proxy is null.
		/// </summary>
		public OpmlDocument(Uri uri, IWebProxy proxy)
			: this()
		{
			using (WebResponse response = RssChannel.GetResponse(uri, proxy))
			using (Stream stream = response.GetResponseStream())
			using (XmlReader xmlReader = XmlReader.Create(stream, RssChannel.ReaderSettings))
			{
				Read(xmlReader);
			}
		}

		public OpmlHead Head
		{
			get { return m_head; }
		}

		IOpmlHead IOpmlDocument.Head
		{
			get { return m_head; }
			set { m_head = (OpmlHead)value; }
		}

		public OpmlBody Body
		{
			get { return m_body; }
		}

		IOpmlBody IOpmlDocument.Body
		{
			get { return m_body; }
			set
			{
				m_body = (OpmlBody)value;
				m_body.SetDocument(this);
			}
		}

		private void Read(XmlReader xmlReader)
		{
			XmlDocument document = new XmlDocument();
			document.Load(xmlReader);
			XmlElement opml = document.DocumentElement;
			if (opml.Name != "opml")
			{
				throw new XmlException("Not an OPML document: " + opml.Name);
			}
			XmlElement head = opml["head"];
			if (head != null)
			{
				if (head["title"] != null)
				{
					m_head.Title = head["title"].InnerText;
				}
				if (head["dateCreated"] != null)
				{
					m_head.DateCreated = head["dateCreated"].InnerText;
				}
			}
			XmlElement body = opml["body"];
			if (body != null)
			{
				ReadOutlines(body, m_body.Items);
			}
		}

		private static void ReadOutlines(XmlElement parent, OpmlOutlineCollection items)
		{
			foreach (XmlNode node in parent.ChildNodes)
			{
				if (node.NodeType == XmlNodeType.Element && node.Name == "outline")
				{
					OpmlOutline outline = new OpmlOutline();
					outline.Read((XmlElement)node);
					items.Add(outline);
					ReadOutlines((XmlElement)node, outline.Items);
				}
			}
		}

		/// <summary>
		/// Writes the document as an OPML 1.1 file.
		/// </summary>
		public void Save(string path)
		{
			using (XmlWriter writer = RssChannel.CreateWriter(path))
			{
				writer.WriteStartDocument();
				writer.WriteStartElement("opml");
				writer.WriteAttributeString("version", "1.1");
				writer.WriteStartElement("head");
				RssChannel.WriteElement(writer, "title", m_head.Title);
				RssChannel.WriteElement(writer, "dateCreated", m_head.DateCreated);
				writer.WriteEndElement();
				writer.WriteStartElement("body");
				foreach (OpmlOutline outline in m_body.Items)
				{
					outline.Write(writer);
				}
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndDocument();
			}
		}

		public override string ToString()
		{
			return m_head.Title;
		}
	}
}
