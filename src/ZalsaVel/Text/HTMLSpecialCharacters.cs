/*
 * Lists, as three enums, the characters that HTML text output replaces with named entities. Each
 * member carries a StringValueAttribute: the character itself, then the entity that stands for it.
 * StringValueAttributeUtil reads these pairs back from an enum value. The EscapeText test, which
 * expects "é", "&", "<", ">" and "©" each turned into its entity, shows that all three enums take
 * part in escaping.
 */
namespace ZalsaVel.Text
{
    // The enum values must run 0, 1, 2... in declaration order, each with a one-character string
    // value: HTMLWriterBase.EscapeText maps a character's index back to its enum value.

    /// <summary>
    /// Characters with a meaning in HTML. The ampersand comes first, so the entities written for
    /// the others are not escaped again.
    /// </summary>
    public enum HTMLSpecialCharacter
    {
        /// <summary>
        /// Order matters here: if "&lt;" were turned into "&amp;lt;" first, a later ampersand pass
        /// would change it to "&amp;amp;lt;".
        /// </summary>
        [StringValue("&", "&amp;")]
        Ampersand,
        [StringValue("<", "&lt;")]
        LessThan,
        [StringValue(">", "&gt;")]
        GreaterThan,
        /// <summary>
        /// Only the double quote is listed, so an apostrophe has no entity in this table.
        /// </summary>
        [StringValue("\"", "&quot;")]
        Quote
    }

    /// <summary>
    /// Accented letters of Afrikaans, Dutch and French names.
    /// </summary>
    public enum HTMLSpecialLetterCharacter
    {
        /// <summary>
        /// Small letters come first, each vowel in acute, grave, circumflex and diaeresis order,
        /// followed by c cedilla, n tilde and y diaeresis.
        /// </summary>
        [StringValue("á", "&aacute;")]
        SmallAAcute,
        [StringValue("à", "&agrave;")]
        SmallAGrave,
        [StringValue("â", "&acirc;")]
        SmallACircumflex,
        [StringValue("ä", "&auml;")]
        SmallADiaeresis,
        [StringValue("é", "&eacute;")]
        SmallEAcute,
        [StringValue("è", "&egrave;")]
        SmallEGrave,
        [StringValue("ê", "&ecirc;")]
        SmallECircumflex,
        [StringValue("ë", "&euml;")]
        SmallEDiaeresis,
        [StringValue("í", "&iacute;")]
        SmallIAcute,
        [StringValue("ì", "&igrave;")]
        SmallIGrave,
        [StringValue("î", "&icirc;")]
        SmallICircumflex,
        [StringValue("ï", "&iuml;")]
        SmallIDiaeresis,
        [StringValue("ó", "&oacute;")]
        SmallOAcute,
        [StringValue("ò", "&ograve;")]
        SmallOGrave,
        [StringValue("ô", "&ocirc;")]
        SmallOCircumflex,
        [StringValue("ö", "&ouml;")]
        SmallODiaeresis,
        [StringValue("ú", "&uacute;")]
        SmallUAcute,
        [StringValue("ù", "&ugrave;")]
        SmallUGrave,
        [StringValue("û", "&ucirc;")]
        SmallUCircumflex,
        [StringValue("ü", "&uuml;")]
        SmallUDiaeresis,
        [StringValue("ç", "&ccedil;")]
        SmallCCedilla,
        [StringValue("ñ", "&ntilde;")]
        SmallNTilde,
        /// <summary>
        /// Y with diaeresis appears only in its small form; the capital list below has no matching
        /// member.
        /// </summary>
        [StringValue("ÿ", "&yuml;")]
        SmallYDiaeresis,
        /// <summary>
        /// The capitals repeat the small-letter order, so every capital's entity is its small
        /// form's entity with the first letter upper-cased, as in "&amp;eacute;" and
        /// "&amp;Eacute;".
        /// </summary>
        [StringValue("Á", "&Aacute;")]
        CapitalAAcute,
        [StringValue("À", "&Agrave;")]
        CapitalAGrave,
        [StringValue("Â", "&Acirc;")]
        CapitalACircumflex,
        [StringValue("Ä", "&Auml;")]
        CapitalADiaeresis,
        [StringValue("É", "&Eacute;")]
        CapitalEAcute,
        [StringValue("È", "&Egrave;")]
        CapitalEGrave,
        [StringValue("Ê", "&Ecirc;")]
        CapitalECircumflex,
        [StringValue("Ë", "&Euml;")]
        CapitalEDiaeresis,
        [StringValue("Í", "&Iacute;")]
        CapitalIAcute,
        [StringValue("Ì", "&Igrave;")]
        CapitalIGrave,
        [StringValue("Î", "&Icirc;")]
        CapitalICircumflex,
        [StringValue("Ï", "&Iuml;")]
        CapitalIDiaeresis,
        [StringValue("Ó", "&Oacute;")]
        CapitalOAcute,
        [StringValue("Ò", "&Ograve;")]
        CapitalOGrave,
        [StringValue("Ô", "&Ocirc;")]
        CapitalOCircumflex,
        [StringValue("Ö", "&Ouml;")]
        CapitalODiaeresis,
        [StringValue("Ú", "&Uacute;")]
        CapitalUAcute,
        [StringValue("Ù", "&Ugrave;")]
        CapitalUGrave,
        [StringValue("Û", "&Ucirc;")]
        CapitalUCircumflex,
        [StringValue("Ü", "&Uuml;")]
        CapitalUDiaeresis,
        [StringValue("Ç", "&Ccedil;")]
        CapitalCCedilla,
        [StringValue("Ñ", "&Ntilde;")]
        CapitalNTilde
    }

    /// <summary>
    /// Symbols written as their named entities.
    /// </summary>
    public enum HTMLSpecialSymbolCharacter
    {
        /// <summary>
        /// Each symbol's string value is still exactly one character, as the index mapping
        /// requires, even though some lie outside the Latin-1 range.
        /// </summary>
        [StringValue("©", "&copy;")]
        Copyright,
        [StringValue("®", "&reg;")]
        Registered,
        [StringValue("™", "&trade;")]
        TradeMark,
        [StringValue("°", "&deg;")]
        Degree,
        [StringValue("§", "&sect;")]
        Section,
        [StringValue("¶", "&para;")]
        Paragraph,
        [StringValue("±", "&plusmn;")]
        PlusMinus,
        [StringValue("·", "&middot;")]
        MiddleDot,
        /// <summary>
        /// The euro and trade mark signs are outside Latin-1, so their entities keep them readable
        /// whatever encoding a page is read in.
        /// </summary>
        [StringValue("€", "&euro;")]
        Euro,
        [StringValue("£", "&pound;")]
        Pound
    }
}
