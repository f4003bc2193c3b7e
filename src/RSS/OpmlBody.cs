/*
 * Holds the outline elements of an OPML body in a collection that keeps a reference back to this
 * body, and SetDocument passes the owning document down to that collection as well. Items is
 * serialized as repeated outline elements, while the document reference is left out of XML.
 * Changes to the body and to its sub-items are both reported through the one PropertyChanged
 * event.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using System.Xml;
using System.ComponentModel;
using System.Collections.Generic;

namespace RSS
{
	#region Body

	/// <summary>
	/// Represents the body section of an OpmlDocument.
	/// </summary>	
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class OpmlBody : IOpmlBody
	{
		// common
		public class Fields
		{
			public const string Items = "Items";
		}

		private OpmlOutlineCollection m_items;

		public OpmlBody()
		{
			m_items = new OpmlOutlineCollection( this );
		}

		public event PropertyChangedEventHandler PropertyChanged;

		[XmlIgnore()]
		[Category("Data")]
		[Description("Gets the document that the body is assigned to.")]
		[Browsable( false )]
		public OpmlDocument Document
		{
			get { return m_document; }
		}
		private OpmlDocument m_document;

		internal void SetDocument( OpmlDocument value )
		{
			m_document = value;
			m_items.SetDocument( value );
		}

		[XmlIgnore]
		IOpmlDocument IOpmlBody.Document
		{
			get{ return this.Document; }
		}

		[Description("Outline elements.")]
		[XmlElement("outline")]
        [Category("OpmlBody")]
        public virtual OpmlOutlineCollection Items
		{
			get{ return m_items; }
		}
		
		System.Collections.ICollection IOpmlBody.Items
		{
			get{ return this.Items; }
		}

		public override string ToString()
		{
			return "Outlines: " + m_items.Count.ToString();
		}

		protected virtual void OnPropertyChanged( PropertyChangedEventArgs e )
		{
			if( null != PropertyChanged )
				PropertyChanged( this, e );
		}


		/// <summary>
		/// Raises PropertyChanged with the sub-item as sender rather than this body, so handlers
		/// can tell which outline changed.
		/// </summary>
		protected internal virtual void OnSubItemPropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			if( null != PropertyChanged )
				PropertyChanged( sender, e );
		}
		
	}

	#endregion
	
	
}
