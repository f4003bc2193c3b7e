using System;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace RSS
{
	#region RssGuid

	/// <summary>
	/// The guid element is a string that uniquely identifies the item.
	/// </summary>

	[ 
	Serializable, 
	XmlType("guid"), 
	TypeConverter(typeof(ExpandableObjectConverter)) 
	] 

	public class RssGuid : IRssGuid
	{
		string m_guid;

		/// <summary>
		/// If the guid element has an attribute named isPermaLink with 
		/// a value of true, the reader may assume that it is a permalink 
		/// to the item, that is, a url that can be opened in a Web browser, 
		/// that points to the full item described by the  item element.
		/// </summary>
		bool m_isPermaLink = true;

		public RssGuid()
		{
		}
		/// <summary>
		/// Builds the guid from a reader on the guid element: its attributes first, then the
		/// element's text as Value.
		/// </summary>
		public RssGuid(System.Xml.XmlReader xmlTextReader):this()
		{
			// With no isPermaLink attribute in the XML, IsPermaLink keeps its default of true.
			while(xmlTextReader.MoveToNextAttribute())
			{
				XmlSerializationUtil.DecodeXmlTextReaderValue(this, xmlTextReader);
			}
			// The attribute loop leaves the reader on the last attribute, so return to the element
			// before reading its text.
			xmlTextReader.MoveToElement();

			XmlSerializationUtil.DecodeXmlTextReaderValue(this, GetType().GetProperty("Value"), xmlTextReader);
		}

		/// <summary> 
		/// If the guid element has an attribute named isPermaLink with 
		/// a value of true, the reader may assume that it is a permalink 
		/// to the item, that is, a url that can be opened in a Web browser, 
		/// that points to the full item described by the  item element.
		/// </summary>

		[
		Category("RssGuid"),
		Description ("If the guid element has an attribute named isPermaLink with a value of true, the reader may assume that it is a permalink to the item, that is, a url that can be opened in a Web browser, that points to the full item described by the item element."),
		XmlAttribute("isPermaLink"),
		]
		public bool IsPermaLink
		{
			get{ return m_isPermaLink;}
			set
			{
				// The comparison happens before assigning, so PropertyChanged fires only on a real
				// change and setting the same value raises nothing.
				bool changed = !Object.Equals(m_isPermaLink, value);
				m_isPermaLink = value;
				if(changed)
					OnPropertyChanged(new PropertyChangedEventArgs("IsPermaLink"));
			}
		}

		/// <summary>
		/// Guid stands for globally unique identifier.
		/// It's a string that uniquely identifies the item. 
		/// When present, an aggregator may choose to use this 
		/// string to determine if an item is new.
		/// </summary>
		/// Example: <guid>http://some.server.com/weblog/item1</guid>

		[
		Category("RssGuid"),
		Description ("Guid stands for globally unique identifier. It's a string that uniquely identifies the item. When present, an aggregator may choose to use this string to determine if an item is new."),
		XmlText
		]
		public string Value
		{
			get{ return m_guid;}
			set 
			{  
				// Object.Equals compares strings by value and accepts null, so setting null over
				// null raises no event.
				bool changed = !Object.Equals(m_guid, value);
				m_guid = value; 
				if(changed)
					OnPropertyChanged(new PropertyChangedEventArgs("Guid"));
			}
		}

		public class Fields
		{
			public const string IsPermaLink = "IsPermaLink";
			public const string Guid = "Guid";
		}

		/// <summary>
		/// Returns null when no text was read or set.
		/// </summary>
		public override string ToString()
		{
			return this.Value;
		}

		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, e);
			}
		}

		#endregion
	}
	#endregion //RssGuid
}
