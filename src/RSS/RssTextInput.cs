/*
 * Holds the title, description, name and link of an RSS textInput element and raises
 * PropertyChanged when a setter receives a value different from the stored one. The XmlReader
 * constructor fills the object from the reader's current textInput element. It hands each child
 * element to XmlSerializationUtil.DecodeXmlTextReaderValue and stops at the closing textInput tag.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace RSS {
	/// <summary>
	/// Summary description for RssTextInput.
	/// </summary>
	[Serializable, TypeConverter(typeof(ExpandableObjectConverter))]
	[XmlType("textInput")]
	public class RssTextInput: IRssTextInput
	{
		#region Private Variables

		private String m_title;
		private String m_description;
		private String m_name;
		private String m_link;

		#endregion

		#region Property Change Notification

		#region OnPropertyChanged

		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) 
		{	
			if (PropertyChanged != null)
			{
				PropertyChanged(this, e);
			}
		}
		#endregion

		#region PropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#endregion

		#region Property Fields

		[XmlElement("title")]
		[Category("RssTextInput"), Description("The label of the Submit button in the text input area. ")]
		public String Title
		{
			get
			{
				return m_title;
			}
			set
			{
				PropertyChangedEventArgs e  = new PropertyChangedEventArgs("Title");
				// The comparison is made before assignment, and object.Equals copes with null on
				// either side, so assigning an equal value raises no event.
				bool isPropertyChanged      = !object.Equals( m_title , value );
				m_title = value;
				if ( isPropertyChanged )
				{
					OnPropertyChanged(e);
				}
			}
		}

		[XmlElement("description")]
		[Category("RssTextInput"), Description("Explains the text input area. ")]
		public String Description
		{
			get
			{
				return m_description;
			}
			set
			{
				PropertyChangedEventArgs e  = new PropertyChangedEventArgs("Description");
				bool isPropertyChanged      = !object.Equals( m_description , value );
				m_description = value;
				if ( isPropertyChanged )
				{
					OnPropertyChanged(e);
				}
			}
		}

		[XmlElement("name")]
		[Category("RssTextInput"), Description(" The name of the text object in the text input area. ")]
		public String Name
		{
			get
			{
				return m_name;
			}
			set
			{
				PropertyChangedEventArgs e  = new PropertyChangedEventArgs("Name");
				bool isPropertyChanged      = !object.Equals( m_name , value );
				m_name = value;
				if ( isPropertyChanged )
				{
					OnPropertyChanged(e);
				}
			}
		}

		[XmlElement("link")]
		[Category("RssTextInput"), Description("The URL of the CGI script that processes text input requests. ")]
		public String Link
		{
			get
			{
				return m_link;
			}
			set
			{
				PropertyChangedEventArgs e  = new PropertyChangedEventArgs("Link");
				bool isPropertyChanged      = !object.Equals( m_link , value );
				m_link = value;
				if ( isPropertyChanged )
				{
					OnPropertyChanged(e);
				}
			}
		}
	#endregion

		#region Constructors

		public RssTextInput()
		{
		}

		public RssTextInput(XmlReader xmlTextReader)
		{
			// An empty <textInput/> has no closing tag, which the loop's exit test needs, so it is
			// skipped entirely.
			if (!xmlTextReader.IsEmptyElement)
			{
				bool isRead = false;
				while(!(xmlTextReader.Name=="textInput" && xmlTextReader.NodeType == XmlNodeType.EndElement))
				{
					// When the previous decode returned true, the reader is not advanced again, so
					// the node it was left on is still examined.
					if(!isRead)
						xmlTextReader.Read();
					// Skips whitespace, comments and similar nodes to the next content node, so
					// only elements reach the decoder.
					xmlTextReader.MoveToContent();
					isRead = false;
					if(xmlTextReader.NodeType == XmlNodeType.Element)
						isRead = XmlSerializationUtil.DecodeXmlTextReaderValue(this,xmlTextReader);
				}
			}
		}
		#endregion

		#region Class Fields

		/// <summary>
		/// These strings equal the property names passed to PropertyChangedEventArgs by the
		/// setters.
		/// </summary>
		public class Fields
		{
			public const string Title = "Title";
			public const string Description = "Description";
			public const string Name = "Name";
			public const string Link = "Link";
		}
		#endregion

		#region Public methods		
		public override string ToString()
		{
			// Title "News" and Description "Search" give "News_Search"; a null Title concatenates
			// as empty, giving "_Search".
			return Title + "_" + Description;
		}
		
		#endregion
	}
}
