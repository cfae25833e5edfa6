/*
 * One language's text for a phrase, written to XML as an entry element with a lang attribute and
 * the text as content. A type converter lets a property editor show and enter entries as
 * "lang:text" strings.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Globalization;

namespace ZalsaVel.Genealogy.Utility
{   
    [XmlType("entry")]
    [TypeConverter(typeof(PhraseEntryConverter))]
    [Serializable]
    public class PhraseEntry
    {
        public PhraseEntry()
        {
        }
        /// <summary>
        /// Splits at the first colon: "en-za:Time: now" gives LangId "en-za" and Text "Time: now".
        /// Input without a colon leaves both fields null.
        /// </summary>
        public PhraseEntry(string phraseEntryDef)
        {
            if (phraseEntryDef.Contains(":"))
            {
                LangId = phraseEntryDef.Substring(0, phraseEntryDef.IndexOf(":"));
                Text = phraseEntryDef.Substring(phraseEntryDef.IndexOf(":") + 1);
            }
        }

        [XmlAttribute("lang")]
        [Category("Phrase entry")]
        [DefaultValue("")]
        [Browsable(true)]
        [Description( "Language")]
        public string LangId { get; set; }

        [Category("Phrase entry")]
        [DefaultValue("")]
        [Browsable(true)]
        [Description("Text")]
        [XmlText]
        public string Text { get; set; }

        /// <summary>
        /// Inverse of the parsing constructor. Null fields concatenate as empty, giving ":" for a
        /// blank entry.
        /// </summary>
        public override string ToString()
        {   
            return LangId+":"+Text;
        }
    }
    /// <summary>
    /// Extends ExpandableObjectConverter, so the property editor can also expand an entry into its
    /// LangId and Text fields.
    /// </summary>
    internal class PhraseEntryConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(PhraseEntry))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// A null value yields an empty entry, and a string is parsed by the colon-splitting
        /// constructor.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value == null)
            {
                return new PhraseEntry();
            }

            if (value is string)
            {
                return new PhraseEntry(value as string);
            }

            if (value is PhraseEntry)
            {
                return (value as PhraseEntry).ToString();
            }

            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Any non-null value that is not a PhraseEntry throws. For a string target, null becomes
        /// empty text and an entry becomes its lang:text form.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value != null && !(value is PhraseEntry))
            {
                throw new Exception(string.Format("Error converting {0}",value.ToString()));
            }

            if (destinationType == typeof(string))
            {
                if (value == null)
                {
                    return string.Empty;
                }

                return (value as PhraseEntry).ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
