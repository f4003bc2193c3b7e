/*
 * Fills one public property of an object from the current XML element. The element name picks the
 * property, matched case-insensitively with colons turned into underscores. The element's inner
 * text has its CDATA markers stripped and HTML entities decoded, then goes through the property
 * type's TypeConverter.
 */
using System;
using System.Xml;
using System.Web;
using System.Reflection;
using System.ComponentModel;
//log4net.dll
using log4net;

namespace RSS
{
	class XmlSerializationUtil
	{
		private static readonly ILog m_log = LogManager.GetLogger(typeof(XmlSerializationUtil));

		internal static bool DecodeXmlTextReaderValue(object instance, XmlReader xmlTextReader)
		{
			return DecodeXmlTextReaderValue(instance, null, xmlTextReader);
		}
		internal static bool DecodeXmlTextReaderValue(object instance, PropertyInfo propertyInfo, XmlReader xmlTextReader)
		{
			if (propertyInfo == null)
			{
				string name = xmlTextReader.Name.Replace(":", "_");
				propertyInfo = instance.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
			}

			if (propertyInfo == null)
				return false;

			bool ok = false;
			// Once a property is found, this moves the reader past the whole element.
			string value = xmlTextReader.ReadInnerXml().Trim();
			if (value.IndexOf("CDATA") >= 0)
			{
				value = value.Replace("<![CDATA[", "");
				value = value.Replace("]]>", "");
			}

			value = HttpUtility.HtmlDecode(value);

			try
			{
				propertyInfo.SetValue(instance, TypeDescriptor.GetConverter(propertyInfo.PropertyType).ConvertFromString(value), null);
				ok = true;
			}
			catch (Exception e)
			{
				// Conversion or setter failures are logged and reported as false.
				m_log.Error("Unable to parse: " + propertyInfo.Name + " '" + value + "'", e);
			}

			return ok;

		}
	}
}
