using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.IO;

namespace ZalsaVel.Text
{
    /// <summary>
    /// Base class with some basic HTML handling capabilities
    /// </summary>
    public abstract class HTMLWriterBase : IDisposable
    {
        #region Properties

        public string DocumentTitle { get; set; }
        public int Indentation { get; set; }
        public bool AutoFormatting { get; set; }
        public bool AutoIndentation { get; set; }

        /// <summary>
        /// Indent with a number of <IndentationChar> characters
        /// </summary>
        public int IndentationCharCount
        {
            get { return indentationCharCount; }
            set { indentationCharCount = value; }
        }

        /// <summary>
        /// Indent with a specified character (default is space)
        /// </summary>
        public char IndentationChar
        {
            get { return indentationChar; }
            set { indentationChar = value; }
        }

        #endregion

        #region Variables

        private int indentationCharCount = 2;
        private char indentationChar = ' ';

        //HTML string in which all content is appended
        protected StringBuilder sbHtmlContent = new StringBuilder();
        //The inline css will be appended here;
        protected StringBuilder sbStyleContent = new StringBuilder();
        //external CSS stylesheets <link rel="stylesheet" type="text/css" href="mystyle.css" />
        protected List<string> externalStyleSheets = new List<string>();
        /// <summary>
        /// Names of open start tags, the most recent on top.
        /// </summary>
        protected Stack<string> tags = new Stack<string>();

        /// <summary>
        /// Starts true so that, with AutoFormatting, the very first tag gets indented as if it
        /// began a line.
        /// </summary>
        protected bool lastWrittenCRLF = true;
        protected bool lastWrittenIndentation;

        /// <summary>
        /// Filled in enum value order, so the character at index i is the string value of enum
        /// value i. EscapeText relies on this when it casts the index back, so each string value
        /// must be one character and the enum values must run 0, 1, 2 without gaps.
        /// </summary>
        protected static string specialCharacterArray;
        protected static string specialLetterCharacterArray;
        protected static string specialSymbolCharacterArray;

        /// <summary>
        /// Tag names are matched after ToLower, so these arrays must hold lowercase names.
        /// </summary>
        protected string[] startTagsAutoOnNewLine = new string[] { };
        protected string[] tagsAutoIncDecIndentation = new string[] { };
        protected string[] endTagsAutoOnNewLine = new string[] { };
        protected string[] endTagsAutoAppendCRLF = new string[] { };

        #endregion

        #region Constructor and destructor

        /// <summary>
        /// HTML writer which can be used to append to and create an HTML document
        /// </summary>
        public HTMLWriterBase()
        {
            AutoFormatting = false;
            AutoIndentation = false;
            Indentation = 0;
            InitializingSpecialCharacters();
            // Runs the subclass override from the base constructor, before the subclass
            // constructor body has run.
            InitializeTagFormatArrays();
        }

        /// <summary>
        /// HTML writer which can be used to append to and create an HTML document
        /// </summary>
        public HTMLWriterBase(string documentTitle)
            : this()
        {
            DocumentTitle = documentTitle;
        }

        /// <summary>
        /// Cache some escape characters for html documents
        /// </summary>
        static void InitializingSpecialCharacters()
        {
            specialCharacterArray = "";
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < Enum.GetNames(typeof(HTMLSpecialCharacter)).Length; i++)
            {
                sb.Append(StringValueAttributeUtil.GetStringValue(
                    (HTMLSpecialCharacter)i));
            }
            specialCharacterArray = sb.ToString();

            specialLetterCharacterArray = "";
            sb = new StringBuilder();
            for (int i = 0; i < Enum.GetNames(typeof(HTMLSpecialLetterCharacter)).Length; i++)
            {
                sb.Append(StringValueAttributeUtil.GetStringValue(
                    (HTMLSpecialLetterCharacter)i));
            }
            specialLetterCharacterArray = sb.ToString();

            specialSymbolCharacterArray = "";
            sb = new StringBuilder();
            for (int i = 0; i < Enum.GetNames(typeof(HTMLSpecialSymbolCharacter)).Length; i++)
            {
                sb.Append(StringValueAttributeUtil.GetStringValue(
                    (HTMLSpecialSymbolCharacter)i));
            }
            specialSymbolCharacterArray = sb.ToString();
        }

        ~HTMLWriterBase()
        {
            Dispose(false);
        }

        #endregion

        #region Protected methods

        protected abstract void InitializeTagFormatArrays();

        /// <summary>
        /// Perform cleanup if needed
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Only an explicit Dispose suppresses finalization; the finalizer passes false.
            if (disposing)
            {
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Dispose this object
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Append content without any extras
        /// </summary>
        /// <param name="value"></param>
        protected void AppendInternal(string value)
        {
            // Null or empty text leaves both flags untouched, so an empty append does not count as
            // content after a line break.
            if (string.IsNullOrEmpty(value) == false)
            {
                sbHtmlContent.Append(value);

                lastWrittenIndentation = false;
                lastWrittenCRLF = false;
            }
        }

        /// <summary>
        /// Append a CRLF regardless if it would break
        /// the current editing or html rendering
        /// </summary>
        protected void AppendInternalCRLF()
        {
            sbHtmlContent.Append("\r\n");

            lastWrittenIndentation = false;
            lastWrittenCRLF = true;
        }

        /// <summary>
        /// Append the correct indentation regardless if it would break
        /// the current editing or html rendering
        /// </summary>
        protected void AppendInternalIndentation()
        {
            // Width is Indentation times IndentationCharCount; level 3 with the default 2 spaces
            // gives 6 spaces. lastWrittenCRLF is left as it was.
            sbHtmlContent.Append(new string(indentationChar, indentationCharCount * Indentation));
            lastWrittenIndentation = true;
        }

        /// <summary>
        /// Append a newline if AutoFormatting is on
        /// </summary>
        protected void AppendNewLineInternal()
        {
            if (AutoFormatting)
            {
                // Writes a break only when the last output was not one, so consecutive calls give
                // a single CRLF.
                if (lastWrittenCRLF == false)
                    AppendInternalCRLF();
            }
        }

        /// <summary>
        /// Append a newline and the correct indentation if AutoFormatting is on
        /// </summary>
        protected void AppendNewLineWithIndentationInternal()
        {
            if (AutoFormatting)
            {
                // Skipped right after indentation, so repeated calls do not stack empty indented
                // lines.
                if (lastWrittenIndentation == false)
                {
                    AppendInternalCRLF();
                    AppendIndentation();
                }
            }
        }

        /// <summary>
        /// Increase indentation
        /// </summary>
        protected void IndentationInc()
        {
            Indentation++;
        }

        /// <summary>
        /// Decrease indentation
        /// </summary>
        protected void IndentationDec()
        {
            // Clamped at zero, because a negative level would make the string constructor in
            // AppendInternalIndentation throw.
            if (Indentation > 0)
                Indentation--;
        }

        /// <summary>
        /// Append the correct indentation
        /// </summary>
        protected void AppendIndentation()
        {
            AppendInternalIndentation();
        }

        /// <summary>
        /// Append a start tag and custom attributes
        /// </summary>
        /// <param name="tagName"></param>
        /// <param name="className"></param>
        /// <param name="customAttributes"></param>
        protected void AppendTagStartInternal(string tagName, string className, params CustomAttribute[] customAttributes)
        {
            if (AutoFormatting)
            {
                // Listed tags start on a fresh, indented line; other tags are indented only when
                // they follow a line break.
                if (startTagsAutoOnNewLine.Contains(tagName.ToLower()))
                {
                    AppendNewLineInternal();
                    AppendIndentation();
                }
                else if (lastWrittenCRLF)
                    AppendIndentation();
            }

            AppendInternal(string.Format("<{0}", tagName));
            // className must not be null; pass an empty string for no class attribute.
            if (className.Length > 0)
                AppendInternal(string.Format(" class=\"{0}\"", className));

            foreach (CustomAttribute ca in customAttributes)
                AppendInternal(" " + ca.ToString());

            AppendInternal(">");
            tags.Push(tagName);

            // Listed tags raise the level after the start tag, so their content begins on a new
            // line one level deeper.
            if (AutoFormatting && tagsAutoIncDecIndentation.Contains(tagName.ToLower()))
            {
                IndentationInc();
                AppendNewLineInternal();
            }
        }

        protected void AppendTagEndInternal(string tagName, bool autoPop)
        {
            // With autoPop the stack must not be empty, since Stack.Peek throws
            // InvalidOperationException. A name that differs from the top, even only in case,
            // leaves the stack unchanged.
            if (autoPop && tags.Peek() == tagName)
                tags.Pop();

            if (AutoFormatting)
            {
                // The level drops before the end tag is written so that it lines up with its start
                // tag.
                if (tagsAutoIncDecIndentation.Contains(tagName.ToLower()))
                {
                    IndentationDec();
                }

                if (endTagsAutoOnNewLine.Contains(tagName.ToLower()))
                {
                    AppendNewLineInternal();
                    AppendIndentation();
                }
                else if (lastWrittenCRLF)
                    AppendIndentation();
            }

            AppendInternal("</" + tagName + ">");
            if (AutoFormatting && endTagsAutoAppendCRLF.Contains(tagName.ToLower()))
            {
                AppendNewLineInternal();
            }
        }

        /// <summary>
        /// Append one style element to the style content
        /// </summary>
        /// <param name="styleName"></param>
        /// <param name="styleContent"></param>
        protected void AppendStyleInternal(string styleName, string styleContent)
        {
            // Produces "name\r\n{content}" and then a line break, with the content inserted
            // verbatim.
            sbStyleContent.AppendLine(styleName + "\r\n{" + styleContent + "}");
        }

        /// <summary>
        /// Append an external stylesheet
        /// </summary>
        /// <param name="url"></param>
        protected void AppendExternalStylesheetInternal(string url)
        {
            externalStyleSheets.Add(url);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Output the created HTML-fragment content
        /// </summary>
        /// <returns></returns>
        public string ToHtmlFragment()
        {
            return sbHtmlContent.ToString();
        }

        /// <summary>
        /// Output a whole HTML-document with the created HTML-fragment content
        /// </summary>
        public override string ToString()
        {
            StringBuilder document = new StringBuilder();

            // The title goes through EscapeText, so a null title gives an empty title element.
            document.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>")
                .AppendLine("<!DOCTYPE html PUBLIC "
                + "\"-//W3C//DTD XHTML 1.1//EN\" "
                + "\"http://www.w3.org/TR/xhtml11/DTD/xhtml11.dtd\">");

            document.AppendLine("<html>")
                .AppendLine("<head>")
                .AppendLine("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />")
                .AppendLine("<title>" + EscapeText(DocumentTitle) + "</title>");

            foreach (string formatRow in externalStyleSheets)
            {
                document.AppendLine(string.Format("<link rel=\"stylesheet\" type=\"text/css\" href=\"{0}\" />", formatRow));
            }

            // The style element is left out entirely when no inline style was appended.
            if (sbStyleContent.Length > 0)
            {
                document.AppendLine("<style type=\"text/css\">")
                    .AppendLine(sbStyleContent.ToString())
                    .AppendLine("</style>");
            }
            document.AppendLine("</head>")
            .AppendLine("<body>")
            .AppendLine(ToHtmlFragment())
            .AppendLine("</body>")
            .AppendLine("</html>");
            return document.ToString();
        }

        /// <summary>
        /// Save the html content to file
        /// </summary>
        /// <param name="outputFileName"></param>
        public void WriteToFile(string outputFileName)
        {
             // Encoding.UTF8 makes File.WriteAllText write a byte order mark, and the content is
             // UTF-8 as the meta tag declares.
             File.WriteAllText(outputFileName, ToString(), Encoding.UTF8);
        }

        #endregion

        #region static members

        /// <summary>
        /// Escape common special characters in a string
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string EscapeText(string text, bool ignoreAmp = false)
        {
            if (string.IsNullOrEmpty(text))
                return "";

            // Lets the static method work before any writer has been constructed.
            if (string.IsNullOrEmpty(specialCharacterArray))
                InitializingSpecialCharacters();

            bool htmlSpecialChars = text.IndexOfAny(specialCharacterArray.ToCharArray()) > -1;
            bool htmlSpecialLetterChars = text.IndexOfAny(specialLetterCharacterArray.ToCharArray()) > -1;
            bool htmlSpecialSymbolChars = text.IndexOfAny(specialSymbolCharacterArray.ToCharArray()) > -1;

            string tempText = text;

            // The general set runs before the letter and symbol sets, so text inserted by those
            // later passes is never processed by this first pass.
            if (htmlSpecialChars && specialCharacterArray.Length > 0)
            {
                for (int i = 0; i < specialCharacterArray.Length; i++)
                {
                    // With ignoreAmp, '&' is left as is, so entity references already in the text
                    // are not escaped a second time.
                    if (!ignoreAmp || specialCharacterArray.Substring(i, 1) != "&")
                        tempText = tempText.Replace(specialCharacterArray.Substring(i, 1),
                            StringValueAttributeUtil.GetStringExpandedValue(
                            (HTMLSpecialCharacter)i));
                }
            }

            if (htmlSpecialLetterChars && specialLetterCharacterArray.Length > 0)
            {
                for (int i = 0; i < specialLetterCharacterArray.Length; i++)
                {
                    tempText = tempText.Replace(specialLetterCharacterArray.Substring(i, 1),
                        StringValueAttributeUtil.GetStringExpandedValue(
                        (HTMLSpecialLetterCharacter)i));
                }
            }

            if (htmlSpecialSymbolChars && specialSymbolCharacterArray.Length > 0)
            {
                for (int i = 0; i < specialSymbolCharacterArray.Length; i++)
                {
                    tempText = tempText.Replace(specialSymbolCharacterArray.Substring(i, 1),
                        StringValueAttributeUtil.GetStringExpandedValue(
                        (HTMLSpecialSymbolCharacter)i));
                }
            }

            return tempText;

        }
        #endregion


    }
}
