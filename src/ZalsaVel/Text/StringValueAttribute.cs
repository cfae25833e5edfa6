using System;
using System.Reflection;

namespace ZalsaVel.Text
{
    /// <summary>
    /// Gives an enum value a string, and an expanded string such as the HTML entity of a
    /// character.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class StringValueAttribute : Attribute
    {
        public string StringValue { get; private set; }
        public string StringExpandedValue { get; private set; }

        public StringValueAttribute(string stringValue, string stringExpandedValue)
        {
            StringValue = stringValue;
            StringExpandedValue = stringExpandedValue;
        }
    }

    /// <summary>
    /// Reads the StringValueAttribute of an enum value.
    /// </summary>
    public static class StringValueAttributeUtil
    {
        public static string GetStringValue(Enum value)
        {
            return GetAttribute(value).StringValue;
        }

        public static string GetStringExpandedValue(Enum value)
        {
            return GetAttribute(value).StringExpandedValue;
        }

        private static StringValueAttribute GetAttribute(Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            return (StringValueAttribute)Attribute.GetCustomAttribute(field, typeof(StringValueAttribute));
        }
    }
}
