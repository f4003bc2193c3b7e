/*
 * Splits HTML text into plain characters and tags for a caller that loops while Eof is false.
 * Parse hands back each ordinary character, and returns (char)0 once it has consumed a '<' that
 * opens a tag; the caller must then call GetTag before calling Parse again. GetTag reads the tag
 * name and attributes, and copies the text that follows into the result. All reading advances the
 * single shared index m_idx, and assigning SourceText rewinds it. AttributeList carries one tag's
 * result, with attribute lookup that ignores case.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace MediaManager
{
    /// <summary>
    /// One name="value" pair of an HTML tag.
    /// </summary>
    public class ParseAttribute
    {
        public string Name;
        public string Value;

        public ParseAttribute(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }

    /// <summary>
    /// A parsed HTML tag: its name (KeyName), its attributes by name ignoring case, and in Value
    /// the text that follows the tag up to the next tag.
    /// </summary>
    public class AttributeList
    {
        private List<ParseAttribute> m_list = new List<ParseAttribute>();

        public string KeyName = string.Empty;
        public string Value = string.Empty;

        public void Add(ParseAttribute a)
        {
            m_list.Add(a);
        }

        /// <summary>
        /// Scans the attributes in the order they were added, so with duplicate names the first one
        /// wins; returns null when the name is absent.
        /// </summary>
        public ParseAttribute this[string name]
        {
            get
            {
                foreach (ParseAttribute a in m_list)
                {
                    if (a.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                    {
                        return a;
                    }
                }
                return null;
            }
        }
    }

    /// <summary>
    /// Walks HTML text: Parse returns each text character, or (char)0 at the start of a tag, which
    /// GetTag then reads.
    /// </summary>
    public class ParseHTML
    {
        private string m_source = string.Empty;
        private int m_idx;

        public string SourceText
        {
            get { return m_source; }
            set
            {
                // A null source becomes empty, so Eof is true at once.
                m_source = value ?? string.Empty;
                m_idx = 0;
            }
        }

        public bool Eof()
        {
            return m_idx >= m_source.Length;
        }

        /// <summary>
        /// Indexes m_source directly, so call it only while Eof is false.
        /// </summary>
        public char Parse()
        {
            char ch = m_source[m_idx];
            // A '<' followed by whitespace, or sitting as the last character, is plain text, so "a
            // < b" yields '<' itself.
            if (ch == '<' && m_idx + 1 < m_source.Length && !char.IsWhiteSpace(m_source[m_idx + 1]))
            {
                m_idx++;
                return (char)0;
            }
            m_idx++;
            return ch;
        }

        public AttributeList GetTag()
        {
            AttributeList tag = new AttributeList();
            // Starts just past the '<'. A comment skips to after "-->", or to the end if it is
            // unclosed, and yields KeyName "!--" with no attributes and an empty Value.
            if (string.CompareOrdinal(m_source, m_idx, "!--", 0, 3) == 0)
            {
                int end = m_source.IndexOf("-->", m_idx + 3, StringComparison.Ordinal);
                m_idx = end < 0 ? m_source.Length : end + 3;
                tag.KeyName = "!--";
                return tag;
            }
            // A closing tag keeps its slash in the name ("</p>" gives "/p"), because ReadName
            // stops at '/' only after the first character.
            tag.KeyName = ReadName();
            while (!Eof())
            {
                SkipWhiteSpace();
                if (Eof())
                {
                    break;
                }
                char ch = m_source[m_idx];
                if (ch == '>')
                {
                    m_idx++;
                    break;
                }
                // Steps over a self-closing slash, as in "<br/>".
                if (ch == '/')
                {
                    m_idx++;
                    continue;
                }
                string name = ReadName();
                // An empty name only comes from a stray '='; stepping past it keeps the loop from
                // spinning in place.
                if (name.Length == 0)
                {
                    m_idx++;
                    continue;
                }
                string value = string.Empty;
                SkipWhiteSpace();
                // An attribute without '=' (such as "checked") gets an empty value.
                if (!Eof() && m_source[m_idx] == '=')
                {
                    m_idx++;
                    SkipWhiteSpace();
                    value = ReadValue();
                }
                tag.Add(new ParseAttribute(name, value));
            }
            // Value runs up to the next '<' and is trimmed, so "<b> hi </b>" gives "hi". m_idx is
            // not advanced, so Parse still returns those characters one by one.
            int next = m_source.IndexOf('<', m_idx);
            tag.Value = (next < 0 ? m_source.Substring(m_idx) : m_source.Substring(m_idx, next - m_idx)).Trim();
            return tag;
        }

        private void SkipWhiteSpace()
        {
            while (!Eof() && char.IsWhiteSpace(m_source[m_idx]))
            {
                m_idx++;
            }
        }

        private string ReadName()
        {
            int start = m_idx;
            while (!Eof())
            {
                char ch = m_source[m_idx];
                if (char.IsWhiteSpace(ch) || ch == '>' || ch == '=' || (ch == '/' && m_idx > start))
                {
                    break;
                }
                m_idx++;
            }
            return m_source.Substring(start, m_idx - start);
        }

        /// <summary>
        /// A quoted value runs to the matching quote, or to the end if unclosed, and the quotes are
        /// dropped. An unquoted value stops at whitespace or '&gt;'.
        /// </summary>
        private string ReadValue()
        {
            if (Eof())
            {
                return string.Empty;
            }
            char quote = m_source[m_idx];
            if (quote == '"' || quote == '\'')
            {
                int end = m_source.IndexOf(quote, m_idx + 1);
                if (end < 0)
                {
                    end = m_source.Length;
                }
                string value = m_source.Substring(m_idx + 1, end - m_idx - 1);
                m_idx = Math.Min(end + 1, m_source.Length);
                return value;
            }
            StringBuilder sb = new StringBuilder();
            while (!Eof() && !char.IsWhiteSpace(m_source[m_idx]) && m_source[m_idx] != '>')
            {
                sb.Append(m_source[m_idx++]);
            }
            return sb.ToString();
        }
    }
}
