/*
 * One translatable text, serialized to XML as an ID attribute, a set of per-language entry
 * elements and a fallback default attribute.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;

namespace ZalsaVel.Genealogy.Utility
{
    [XmlType("phrase")]
    [Serializable]
    public class Phrase :IComparable
    {
        [XmlAttribute("id")]
        [Category("Identifier")]
        [DefaultValue("")]
        [Browsable(true)]
        [ReadOnly(true)]
        [Description("Phrase ID")]
        public string LanguagePhraseID { get; set; }
        
        [XmlElement("phraseEntry")]
        [Category("Value details")]
        [DefaultValue("")]
        [Browsable(true)]
        [Description("Phrase entries")]
        public List<PhraseEntry> Phrases { get; set; }

        [XmlAttribute("default")]
        [Category("Value details")]
        [DefaultValue("")]
        [Browsable(true)]
        [Description("Default value. Use '\\r\\n' to indicate crlf.")]
        public string DefaultValue { get; set; }

        /// <summary>
        /// Orders phrases by ID with string.CompareTo, which is the ordering SavePhraseList uses.
        /// obj must be a Phrase and both IDs non-null, or the cast or the call throws.
        /// </summary>
        public int CompareTo(object obj)
        {
            Phrase p2 = (Phrase)obj;
            return this.LanguagePhraseID.CompareTo(p2.LanguagePhraseID);
        }
    }
}
