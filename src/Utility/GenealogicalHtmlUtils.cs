/*
 * Genealogical event symbols as HTML strings: birth is a plain asterisk, the others are HTML
 * entity references.
 */
using System;

namespace ZalsaVel.Genealogy.Utility
{
    public static class GenealogicalHtmlUtils
    {
        public static String BirthSign = "*";
        public static String ChristeningSign = "&asymp;";
        public static String DeathSign = "&#8224;";
        public static String MarriageSign = "&chi;";
        public static String DivorceSign = "&divide;";
    }
}
