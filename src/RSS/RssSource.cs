using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

namespace RSS
{
	/// <summary>
	/// Represents the source channel of an RSS item.
	/// </summary>
	[Serializable]
	[XmlType( "source" )]
	[System.ComponentModel.TypeConverter( typeof( ExpandableObjectConverter ) )]
	public class RssSource : IRssSource
	{

		#region IXmlSerializable Members

		/// <summary>
		/// Initializes a new RssSource instance from the given XmlTextReader.
		/// </summary>
		/// <param name="xmlTextReader"></param>
		public RssSource( XmlReader xmlTextReader )
			: this()
		{
			// Attributes are read first, which leaves the reader on an attribute. MoveToElement
			// returns it to the element so the text content can then be decoded into Value.
			while( xmlTextReader.MoveToNextAttribute() )
				XmlSerializationUtil.DecodeXmlTextReaderValue( this, xmlTextReader );
			xmlTextReader.MoveToElement();
			XmlSerializationUtil.DecodeXmlTextReaderValue( this, this.GetType().GetProperty( "Value" ), xmlTextReader );
		}

		#endregion

		#region IRssSource Members

		/// <summary>
		/// Gets or sets the Url of the source.
		/// </summary>
		/// <value>The Url of the source.</value>
		[XmlAttribute( "url" )]
		[Description( "The RSS channel url that the item came from." )]
		[ Category( "RssSource" ) ]
		public string Url
		{
			get
			{
				return this.m_uri;
			}
			set
			{
				// Object.Equals accepts null on either side. The field is always assigned, but the
				// event fires only on a real change.
				bool diff = !Object.Equals( this.m_uri, value );
				this.m_uri = value;
				if ( diff )
					this.OnPropertyChanged( new PropertyChangedEventArgs( Fields.Url ) );
			}
		}


		/// <summary>
		/// Gets or sets the name of the source.
		/// </summary>
		/// <value>The name of the source.</value>
		[XmlText]
		[ Category( "RssSource" ) ]
		[Description( "The RSS channel name that the item came from." )]
		public string Value
		{
			get
			{
				return this.m_value;
			}

			set
			{
				bool diff = !Object.Equals( this.m_value, value );
				this.m_value = value;
				// The change is announced as "_value", the string in Fields.Value, not as "Value".
				// Handlers that filter by name must match "_value".
				if ( diff )
					this.OnPropertyChanged( new PropertyChangedEventArgs( Fields.Value ) );
			}
		}
		#endregion

		/// <summary>
		/// Returns the name and the Url of the source.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Concatenation turns a null part into an empty string. Value "News" with Url "x"
			// gives "News_x"; with a null Url it gives "News_".
			return this.Value + ( "_" ) + this.Url;
		}

		#region INotifyPropertyChanged Members


		/// <summary>
		/// Raises the PropertyChanged event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnPropertyChanged( PropertyChangedEventArgs e )
		{
			if ( m_propertyChanged != null )
				m_propertyChanged( this, e );
		}

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			// Synchronized accessors lock on this instance, so concurrent subscribe and
			// unsubscribe calls do not lose handlers.
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				m_propertyChanged += value;
			}

			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				m_propertyChanged -= value;
			}
		}

		#endregion

		#region Private Data

		private PropertyChangedEventHandler m_propertyChanged;

		private string m_uri;

		private string m_value;

		#endregion

		#region Constructors

		/// <summary>
		/// Default constructor.
		/// </summary>
		public RssSource() : base()
		{
		}

		#endregion

		#region Fields

		/// <summary>
		/// Class to describe the fields of a RssSource instance.
		/// </summary>
		public class Fields
		{
			/// <summary>
			/// The field name of the RssSource.Url field
			/// </summary>
			public const string Url = "Url";

			/// <summary>
			/// The field name of the RssSource.Value field
			/// </summary>
			public const string Value = "_value";
		}
		#endregion
	}
}
