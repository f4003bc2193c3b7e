/*
 * Models one OPML outline as a node in a tree: its own attributes and feed settings, a child
 * collection it owns, and links to its parent and document. Property setters raise PropertyChanged
 * only when the value really changes, while Read and Clone fill fields directly and raise nothing.
 * Read takes attributes from a DOM element. Write streams the element and, recursively, its
 * children, leaving out feed settings at their defaults; Read restores those defaults when an
 * attribute is absent.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;

namespace RSS
{
	/// <summary>
	/// An outline element of an OpmlDocument: a folder, a feed (type "rss"), a linked OPML
	/// document (type "opml") or a link, with the settings the feed screen keeps for a feed.
	/// Outlines sort by title.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class OpmlOutline : ICloneable, IComparable
	{
		/// <summary>
		/// The names carried by PropertyChanged events. They match property names, not XML
		/// attribute names; XmlUrl differs in case from the xmlUrl attribute, for example.
		/// </summary>
		public class Fields
		{
			public const string Text = "Text";
			public const string Title = "Title";
			public const string Description = "Description";
			public const string Type = "Type";
			public const string Url = "Url";
			public const string XmlUrl = "XmlUrl";
			public const string LastTimeRefreshed = "LastTimeRefreshed";
			public const string MaxItemsToDownload = "MaxItemsToDownload";
			public const string MaxItemsToKeep = "MaxItemsToKeep";
			public const string AutomaticallySyncFreshContent = "AutomaticallySyncFreshContent";
		}

		// The settings start as UpdateFeedJob's own defaults.
		private const int DefaultMaxItemsToDownload = 1;
		/// <summary>
		/// Write compares against both constants, so changing one changes which values saved files
		/// leave out and what an absent attribute means on reading.
		/// </summary>
		private const int DefaultMaxItemsToKeep = 10000;

		private string m_text;
		private string m_title;
		private string m_description;
		private string m_type;
		private string m_url;
		private string m_xmlUrl;
		/// <summary>
		/// MinValue marks a feed that was never refreshed; Write leaves the attribute out in that
		/// case.
		/// </summary>
		private DateTime m_lastTimeRefreshed = DateTime.MinValue;
		private int m_maxItemsToDownload = DefaultMaxItemsToDownload;
		private int m_maxItemsToKeep = DefaultMaxItemsToKeep;
		/// <summary>
		/// Starts true; only false is ever written out.
		/// </summary>
		private bool m_automaticallySyncFreshContent = true;
		/// <summary>
		/// Created in the constructor with this outline as owner and never replaced, which is why
		/// Items has no setter.
		/// </summary>
		private OpmlOutlineCollection m_items;
		private OpmlOutline m_parent;
		private OpmlDocument m_document;

		/// <summary>
		/// NonSerialized on the backing field keeps subscribers out of binary serialization of the
		/// outline.
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		public OpmlOutline()
		{
			m_items = new OpmlOutlineCollection(this);
		}

		#region Properties

		[XmlAttribute("text")]
		[Category("OpmlOutline"), Description("The text shown for the outline.")]
		public string Text
		{
			get { return m_text; }
			set { SetField(ref m_text, value, Fields.Text); }
		}

		/// <summary>
		/// What the outline is shown and sorted by: Text, which the program sets, or the title
		/// attribute when Text is empty.
		/// </summary>
		[XmlAttribute("title")]
		[Category("OpmlOutline"), Description("The title of the outline.")]
		public string Title
		{
			// Title has no setter; m_title is filled only by Read and Clone.
			get { return string.IsNullOrEmpty(m_text) ? m_title : m_text; }
		}

		[XmlAttribute("description")]
		[Category("OpmlOutline"), Description("Describes the outline.")]
		public string Description
		{
			get { return m_description; }
			set { SetField(ref m_description, value, Fields.Description); }
		}

		[XmlAttribute("type")]
		[Category("OpmlOutline"), Description("\"rss\", \"opml\" or \"link\".")]
		public string Type
		{
			get { return m_type; }
			set { SetField(ref m_type, value, Fields.Type); }
		}

		[XmlAttribute("url")]
		[Category("OpmlOutline"), Description("The address a link or OPML outline points to.")]
		public string Url
		{
			get { return m_url; }
			set { SetField(ref m_url, value, Fields.Url); }
		}

		[XmlAttribute("xmlUrl")]
		[Category("OpmlOutline"), Description("The address of the feed.")]
		public string XmlUrl
		{
			get { return m_xmlUrl; }
			set { SetField(ref m_xmlUrl, value, Fields.XmlUrl); }
		}

		/// <summary>
		/// In UTC; DateTime.MinValue when never refreshed.
		/// </summary>
		[XmlAttribute("lastTimeRefreshed")]
		[Category("OpmlOutline"), Description("When the feed was last refreshed.")]
		public DateTime LastTimeRefreshed
		{
			get { return m_lastTimeRefreshed; }
			set
			{
				// DateTime comparison looks at ticks only, so the same tick count with a different
				// Kind counts as unchanged and raises nothing.
				bool changed = m_lastTimeRefreshed != value;
				m_lastTimeRefreshed = value;
				if (changed)
				{
					OnPropertyChanged(new PropertyChangedEventArgs(Fields.LastTimeRefreshed));
				}
			}
		}

		[XmlAttribute("maxItemsToDownload")]
		[Category("OpmlOutline"), Description("How many new items a refresh downloads.")]
		public int MaxItemsToDownload
		{
			get { return m_maxItemsToDownload; }
			set
			{
				bool changed = m_maxItemsToDownload != value;
				m_maxItemsToDownload = value;
				if (changed)
				{
					OnPropertyChanged(new PropertyChangedEventArgs(Fields.MaxItemsToDownload));
				}
			}
		}

		[XmlAttribute("maxItemsToKeep")]
		[Category("OpmlOutline"), Description("How many downloaded items are kept.")]
		public int MaxItemsToKeep
		{
			get { return m_maxItemsToKeep; }
			set
			{
				bool changed = m_maxItemsToKeep != value;
				m_maxItemsToKeep = value;
				if (changed)
				{
					OnPropertyChanged(new PropertyChangedEventArgs(Fields.MaxItemsToKeep));
				}
			}
		}

		[XmlAttribute("automaticallySyncFreshContent")]
		[Category("OpmlOutline"), Description("New items are downloaded and sent to the device by themselves.")]
		public bool AutomaticallySyncFreshContent
		{
			get { return m_automaticallySyncFreshContent; }
			set
			{
				bool changed = m_automaticallySyncFreshContent != value;
				m_automaticallySyncFreshContent = value;
				if (changed)
				{
					OnPropertyChanged(new PropertyChangedEventArgs(Fields.AutomaticallySyncFreshContent));
				}
			}
		}

		[XmlElement("outline")]
		[Category("OpmlOutline"), Description("Outline elements under this one.")]
		public OpmlOutlineCollection Items
		{
			get { return m_items; }
		}

		/// <summary>
		/// The outline this one is under; null at the top of the body.
		/// </summary>
		[XmlIgnore, Browsable(false)]
		public OpmlOutline Parent
		{
			get { return m_parent; }
		}

		[XmlIgnore, Browsable(false)]
		public OpmlDocument Document
		{
			get { return m_document; }
		}

		#endregion

		internal void SetDocument(OpmlDocument value)
		{
			m_document = value;
			// The document is handed on to the child collection as well as stored here.
			m_items.SetDocument(value);
		}

		internal void SetParent(OpmlOutline value)
		{
			m_parent = value;
		}

		private void SetField(ref string field, string value, string name)
		{
			// object.Equals treats null and an empty string as different, so switching between
			// them raises an event. The field is assigned before the event fires, so handlers read
			// the new value.
			bool changed = !object.Equals(field, value);
			field = value;
			if (changed)
			{
				OnPropertyChanged(new PropertyChangedEventArgs(name));
			}
		}

		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (null != PropertyChanged)
				PropertyChanged(this, e);
		}

		/// <summary>
		/// Re-raises the event with the given sender rather than this outline, so a listener here
		/// can tell which outline changed.
		/// </summary>
		protected internal virtual void OnSubItemPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (null != PropertyChanged)
				PropertyChanged(sender, e);
		}

		/// <summary>
		/// A copy with copies of all outlines under it, in no document and under no parent.
		/// </summary>
		public object Clone()
		{
			// Fields are copied directly, so the clone raises no PropertyChanged while being
			// built. Children are cloned recursively, depth first, and added to the clone's own
			// collection.
			OpmlOutline clone = new OpmlOutline();
			clone.m_text = m_text;
			clone.m_title = m_title;
			clone.m_description = m_description;
			clone.m_type = m_type;
			clone.m_url = m_url;
			clone.m_xmlUrl = m_xmlUrl;
			clone.m_lastTimeRefreshed = m_lastTimeRefreshed;
			clone.m_maxItemsToDownload = m_maxItemsToDownload;
			clone.m_maxItemsToKeep = m_maxItemsToKeep;
			clone.m_automaticallySyncFreshContent = m_automaticallySyncFreshContent;
			foreach (OpmlOutline item in m_items)
			{
				clone.m_items.Add((OpmlOutline)item.Clone());
			}
			return clone;
		}

		/// <summary>
		/// Orders by Title, ignoring case.
		/// </summary>
		public int CompareTo(object obj)
		{
			OpmlOutline other = obj as OpmlOutline;
			if (other == null)
			{
				// Anything that is not an OpmlOutline, null included, counts as smaller, so this
				// outline sorts after it.
				return 1;
			}
			// The current culture decides the order, which can vary between machines. A null Title
			// sorts before any text, and "apple" sorts before "Banana".
			return string.Compare(Title, other.Title, StringComparison.CurrentCultureIgnoreCase);
		}

		#region Reading and writing

		/// <summary>
		/// Only this element's attributes are read; child outline elements are not visited here.
		/// </summary>
		internal void Read(XmlElement element)
		{
			// Fields are assigned directly, so reading raises no events. A missing string
			// attribute sets its field to null, overwriting any earlier value.
			m_text = Attribute(element, "text");
			m_title = Attribute(element, "title");
			m_description = Attribute(element, "description");
			m_type = Attribute(element, "type");
			m_url = Attribute(element, "url");
			m_xmlUrl = Attribute(element, "xmlUrl");
			string value = Attribute(element, "lastTimeRefreshed");
			// A missing lastTimeRefreshed keeps the current value, which is MinValue on a fresh
			// outline. Text that is not an XML date throws FormatException.
			if (value != null)
			{
				m_lastTimeRefreshed = XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.Utc);
			}
			value = Attribute(element, "maxItemsToDownload");
			if (value != null)
			{
				// Absent numbers keep their current values, the defaults 1 and 10000 on a fresh
				// outline. Non-numeric or out-of-range text throws from XmlConvert.
				m_maxItemsToDownload = XmlConvert.ToInt32(value);
			}
			value = Attribute(element, "maxItemsToKeep");
			if (value != null)
			{
				m_maxItemsToKeep = XmlConvert.ToInt32(value);
			}
			value = Attribute(element, "automaticallySyncFreshContent");
			if (value != null)
			{
				// XmlConvert accepts true, false, 1 and 0 here, and throws on anything else.
				m_automaticallySyncFreshContent = XmlConvert.ToBoolean(value);
			}
		}

		private static string Attribute(XmlElement element, string name)
		{
			XmlAttribute attribute = element.Attributes[name];
			return (attribute == null) ? null : attribute.Value;
		}

		internal void Write(XmlWriter writer)
		{
			// Attributes go out in a fixed order, text first. Null strings are left out rather
			// than written as empty.
			writer.WriteStartElement("outline");
			WriteAttribute(writer, "text", m_text);
			WriteAttribute(writer, "title", m_title);
			WriteAttribute(writer, "type", m_type);
			WriteAttribute(writer, "description", m_description);
			WriteAttribute(writer, "xmlUrl", m_xmlUrl);
			WriteAttribute(writer, "url", m_url);
			// The feed settings are written only where they differ from the defaults.
			if (m_lastTimeRefreshed != DateTime.MinValue)
			{
				// Written in UTC, matching the Utc mode that Read uses.
				writer.WriteAttributeString("lastTimeRefreshed", XmlConvert.ToString(m_lastTimeRefreshed, XmlDateTimeSerializationMode.Utc));
			}
			// For example, a maxItemsToDownload of 1 writes nothing while 5 writes "5". Reading an
			// absent attribute gives 1 again, so the value survives the round trip.
			if (m_maxItemsToDownload != DefaultMaxItemsToDownload)
			{
				writer.WriteAttributeString("maxItemsToDownload", XmlConvert.ToString(m_maxItemsToDownload));
			}
			if (m_maxItemsToKeep != DefaultMaxItemsToKeep)
			{
				writer.WriteAttributeString("maxItemsToKeep", XmlConvert.ToString(m_maxItemsToKeep));
			}
			if (!m_automaticallySyncFreshContent)
			{
				// Always writes "false" here, since true is the default.
				writer.WriteAttributeString("automaticallySyncFreshContent", XmlConvert.ToString(m_automaticallySyncFreshContent));
			}
			foreach (OpmlOutline item in m_items)
			{
				// Children are written inside this element, recursively and in collection order,
				// before the element is closed.
				item.Write(writer);
			}
			writer.WriteEndElement();
		}

		private static void WriteAttribute(XmlWriter writer, string name, string value)
		{
			if (value != null)
			{
				writer.WriteAttributeString(name, value);
			}
		}

		#endregion

		public override string ToString()
		{
			// Returns null when neither text nor title is set.
			return Title;
		}
	}
}
