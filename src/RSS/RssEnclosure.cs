#region using

using System;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Runtime.CompilerServices;

#endregion using


namespace RSS
{
  /// <summary>
  /// An RSS enclosure
  /// </summary>
  [Serializable]
  [TypeConverter(typeof(ExpandableObjectConverter))]
  [XmlType("enclosure")]
  public class RssEnclosure : IRssEnclosure
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the RssEnclosure class.
    /// </summary>
    public RssEnclosure()
    {
    }

    /// <summary>
    /// The reader must sit on the enclosure element. Each attribute is decoded into this instance,
    /// then the reader moves past the start tag to the next content node.
    /// </summary>
    public RssEnclosure(XmlReader xmlTextReader)
    {
      while (xmlTextReader.MoveToNextAttribute())
      {
        XmlSerializationUtil.DecodeXmlTextReaderValue(this, xmlTextReader);
      }

      xmlTextReader.Read();
      xmlTextReader.MoveToContent();
    }
    #endregion Constructors

    #region Properties

    /// <summary>
    /// Gets or sets the url of the enclosure.
    /// </summary>
    [Category("RssEnclosure"), XmlAttribute("url", DataType = "anyURI")]
    [Description(" The url must be an http url.")]
    public String Url
    {
      get
      {
        return m_url;
      }
      set
      {
        bool hasChanged_ = !Object.Equals(m_url, value);
        m_url = value;

        if (hasChanged_)
        {
          OnPropertyChanged(new PropertyChangedEventArgs("Url"));
        }
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="length"/> of the enclosure.  <para>Length says how big it is in bytes, </para>
    /// </summary>
    [Category("RssEnclosure"), XmlAttribute("length")]
    [Description("length says how big it is in bytes,")]
    public int Length
    {
      // Negative values are clamped, so Length is never below 0.
      get { return Math.Max(0, m_length); }
      set
      {
        // Change is judged on the raw value before clamping. Setting -5 while 0 is stored raises
        // Length even though the stored value stays 0.
        bool hasChanged_ = !Object.Equals(m_length, value);
        m_length = Math.Max(0, value);

        if (hasChanged_)
        {
          OnPropertyChanged(new PropertyChangedEventArgs("Length"));
        }
      }
    }

    /// <summary>
    /// Used by the XmlSerializer.
    /// </summary>
    [XmlIgnore]
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool LengthSpecified
    {
      // XmlSerializer writes the length attribute only when this is true, so a length of 0 is
      // omitted. The setter ignores input.
      get { return (m_length > 0); }
      set { }
    }

    /// <summary>
    /// Gets or sets the <see cref="type"/> of the enclosure.<para>type says what its type is, a standard MIME type.</para>
    /// </summary>
    [Category("RssEnclosure"), XmlAttribute("type")]
    [Description("type says what its type is, a standard MIME type.")]
    public String Type
    {
      get { return m_type; }
      set
      {
        // Object.Equals handles null and compares strings by value, so assigning the same text
        // raises no event.
        bool hasChanged_ = !Object.Equals(m_type, value);
        m_type = value;

        if (hasChanged_)
        {
          OnPropertyChanged(new PropertyChangedEventArgs("Type"));
        }
      }
    }
    #endregion Properties

    #region Implementation

    /// <summary>
    /// Gets the string representation of the enclosure, which is the URL.
    /// </summary>
    public override string ToString()
    {
      // Returns null when no Url is set.
      return Url;
    }

    #endregion Implementation

    #region Properties that are XML attributes

    #region private Fields

    private String m_url;
    private int m_length = 0;
    private String m_type;

    #endregion private Fields

    #region Fields class
    /// <summary>
    /// Field names
    /// </summary>
    public class Fields
    {
      public const string Url = "Url";
      public const string Length = "Length";
      public const string Type = "Type";
      public const string Path = "Path";
    }

    #endregion Fields class
    #endregion Properties that are XML attributes
    
    #region Event Handling

    private PropertyChangedEventHandler m_propertyChanged;

    /// <summary>
    ///  Notifies listeners when a property is changed.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged
    {
      // Synchronized locks the instance, so concurrent subscribe and unsubscribe calls cannot lose
      // handlers.
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        m_propertyChanged += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        m_propertyChanged -= value;
      }
    }

    /// <summary>
    /// Raises the <see cref="PropertyChanged"/> event.
    /// </summary>
    /// <param name="e"></param>
    protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
    {
      if (m_propertyChanged != null)
      {
        m_propertyChanged(this, e);
      }
    }

    #endregion Event Handling
  }
}
