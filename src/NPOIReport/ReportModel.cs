/*
 * XML-serializable report descriptors: ReportVariable maps Position, ValueType and Value to XML
 * attributes, and FillStyle holds three integer fill settings for a cell.
 */
using System;
using System.Xml.Serialization;

namespace NPOIReport
{
    public struct ReportVariable
    {
        [XmlAttribute("Position")]
        public string Position;
        [XmlAttribute("ValueType")]
        public ReportValueType ValueType;
        [XmlAttribute("Value")]
        public string Value;
    }

    public enum ReportValueType
    {
        Number,
        Text,
        Formula
    }

    public struct FillStyle
    {
        public int FillPattern;
        public int BgColor;
        public int ForeColor;
    }
}
