/*
 * Holds the application's translated texts in a static list of phrases, each with per-language
 * entries, and the current language ID used to pick among them. Lookups load the list from
 * PhraseSource on first use, then return the current language's text or the phrase default. The
 * SetControlTextAndTip overloads put that text on menu items, controls and list columns. The
 * remaining members let an editor list, fetch, add, delete and save phrases in the same shared
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;

using ZalsaVel.Utility;
using ZalsaVel.Serialization;
using ZalsaVel.Genealogy;
using ZalsaVel.Genealogy.Properties;

namespace ZalsaVel.Genealogy.Utility
{
    public static class LanguageHandler
    {
        private static List<Phrase> phraseList = new List<Phrase>();
        /// <summary>
        /// Current language ID, matched against each entry's LangId; it starts as English.
        /// </summary>
        private static string languageID = @"en-za";
        /// <summary>
        /// Only "af" and "en-za" map to enum values. Any other ID reads back as Afrikaans, while
        /// the setter turns any value other than the two known ones into "en-za".
        /// </summary>
        public static Language AppLanguage
        {
            get 
            {
                switch (languageID)
                {
                    case "af":
                        return Language.Afrikaans;
                    case "en-za":
                        return Language.English;
                    default:
                        return Language.Afrikaans;
                } 
            }
            set
            {
                switch (value)
                {
                    case Language.Afrikaans:
                        languageID = "af";
                        break;
                    case Language.English:
                        languageID = "en-za";
                        break;
                    default:
                        languageID = "en-za";
                        break;
                }
            }
        }
        public static string PhraseSource { get; set; }

        public static void LoadPhrases()
        {
            // With no source set, nothing loads and any earlier list stays in place.
            if (PhraseSource != null && PhraseSource.Length > 0)
            {
                phraseList = SerializationUtils.DeserializeXML<List<Phrase>>(PhraseSource);
            }
        }
        public static string GetLanguagePhrase(string languagePhraseID)
        {

            // The list loads lazily only while it is empty, so with no source set every lookup
            // reaches the throw below.
            if (phraseList.Count == 0)
            {
                LoadPhrases();
            }
            Phrase phrase = phraseList.Where(p => p.LanguagePhraseID == languagePhraseID).FirstOrDefault();
            if (phrase != null)
            {
                // Falls back to DefaultValue, or to empty text without one, when no entry exists
                // for the current language.
                PhraseEntry pe = phrase.Phrases.Where(pe1 => pe1.LangId == languageID).FirstOrDefault();
                string ret = "";
                if (pe != null)
                {
                    ret = pe.Text;
                }
                else
                {
                    ret = phrase.DefaultValue;
                }

                // Trims CR, LF and spaces from both ends, then turns each literal
                // backslash-r-backslash-n sequence into a real line break. For example, "
                // Line1\r\nLine2 " becomes Line1, a CRLF, then Line2.
                return (ret ?? "").Trim(new Char[] { '\r', '\n', ' ' }).Replace(@"\r\n", "\r\n");
            }
            throw new Exception(string.Format("Undefined language phrase ID ({0})", languagePhraseID));
        }

        /// <summary>
        /// The phrase text is a format string with var1 as {0}. "Save {0}" with "report" gives
        /// "Save report" as both the text and the tooltip.
        /// </summary>
        public static void SetControlTextAndTip(string languagePhraseID, string var1, params ToolStripItem[] tsis)
        {
            string phraseText = GetLanguagePhrase(languagePhraseID);
            foreach (ToolStripItem item in tsis)
            {
                item.Text = string.Format(phraseText, var1);
                item.ToolTipText = string.Format(phraseText, var1);
            }
        }

        public static void SetControlTextAndTip(string languagePhraseID,params ToolStripItem[] tsis)
        {
            string phraseText = GetLanguagePhrase(languagePhraseID);
            foreach (ToolStripItem item in tsis)
            {
                item.Text = phraseText;
                item.ToolTipText = phraseText;
            }
        }

        public static void SetControlTextAndTip(string languagePhraseID, params Control[] crtls)
        {
            string phraseText = GetLanguagePhrase(languagePhraseID);
            foreach (Control item in crtls)
            {
                item.Text = phraseText;
            }
        }

        public static void SetControlTextAndTip(string languagePhraseID, params ColumnHeader[] columnHeaders)
        {
            string phraseText = GetLanguagePhrase(languagePhraseID);
            foreach (ColumnHeader item in columnHeaders)
            {
                item.Text = phraseText;
            }
        }

        /// <summary>
        /// Language IDs come from the entries of the first phrase only. This method does not load
        /// the list, and an empty list yields just "af".
        /// </summary>
        public static List<string> GetLanguages()
        {
            List<string> ret = new List<string>();
            if (phraseList.Count > 0)
            {
                foreach (PhraseEntry pe in phraseList[0].Phrases)
                {
                    ret.Add(pe.LangId);
                }
            }
            else
            {
                ret.Add("af");
            }
            return ret;
        }

        /// <summary>
        /// Returns the IDs of the list as it stands, sorted, without loading it.
        /// </summary>
        public static List<string> GetAllPhraseIDs()
        {
            List<string> ret = new List<string>();
            foreach (Phrase p in phraseList)
            {
                ret.Add(p.LanguagePhraseID);
            }
            ret.Sort();
            return ret;
        }

        /// <summary>
        /// Returns the stored instance itself, so changes made through it show up in later lookups
        /// and in SavePhraseList.
        /// </summary>
        public static Phrase GetPhrase4Edit(string languagePhraseID)
        {
            if (phraseList.Count == 0)
            {
                LoadPhrases();
            }
            Phrase phrase = phraseList.Where(p => p.LanguagePhraseID == languagePhraseID).First();
            if (phrase != null)
            {
                return phrase;
            }
            throw new Exception("Undefined language phrase ID");
        }
        /// <summary>
        /// Sorts the shared list in place by ID through Phrase.CompareTo before writing it, so the
        /// file lists phrases in ID order.
        /// </summary>
        public static void SavePhraseList(string fileName)
        {
            phraseList.Sort();
            SerializationUtils.SerializeXMLToFile<List<Phrase>>(fileName, phraseList);
        }

        public static void AddPhrase(Phrase phrase)
        {
            // IDs compare exactly and case-sensitively. A repeated ID is refused rather than
            // replacing the existing phrase.
            if (phraseList.Where(p => p.LanguagePhraseID == phrase.LanguagePhraseID).Count() > 0)
            {
                throw new Exception("Phrase already exists in list. Phrase id must be unique!");
            }
            phraseList.Add(phrase);
        }
        /// <summary>
        /// An unknown ID is ignored. With a duplicated ID, only the first match is removed.
        /// </summary>
        public static void DeletePhrase(string languagePhraseID)
        {
            if ( phraseList.Where(p => p.LanguagePhraseID == languagePhraseID).Count() > 0)
            {
                Phrase phrase = phraseList.Where(p => p.LanguagePhraseID == languagePhraseID).First();
                phraseList.Remove(phrase);
            }
        }
    }
}
