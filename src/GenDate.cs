/*
 * Stores a genealogical date in which any of year, month and day may be zero for unknown, and a
 * negative year marks a date before year one. The string constructor reads the text form that
 * ToString writes, "year-month-day" with unknown trailing parts left out, and Clone copies a date
 * by that round trip. CompareTo orders by year, then month, then day.
 */
using System;
using System.Xml.Serialization;

namespace ZalsaVel.Genealogy
{
    [Serializable]
    public class GenDate : IComparable
    {
        #region Variables and Properties

        private short year = 0;
        [XmlIgnore]
        public short Year
        {
            get { return year; }
            set { year = value; }
        }
        private byte month = 0;
        [XmlIgnore]
        public byte Month
        {
            get { return month; }
            set { month = value; }
        }
        private byte day = 0;
        [XmlIgnore]
        public byte Day
        {
            get { return day; }
            set { day = value; }
        }

        [XmlIgnore]
        public bool HasValue
        {
            get { return year != 0 || month != 0 || day != 0; }
        }

        #endregion

        public GenDate()
        {
            ;
        }

        /// <summary>
        /// Accepts "year", "year-month" or "year-month-day" with '-' or '/' as separator, e.g.
        /// "-500/3/1" gives year -500, month 3, day 1; null, empty or unparsable text leaves all
        /// parts zero.
        /// </summary>
        public GenDate(string strDate)
        {
            short tempShort;
            bool bcYear = false;

            if (!string.IsNullOrEmpty(strDate))
            {
                // The sign is stripped first so the split below does not treat it as a separator
                // and leave an empty year part.
                if (strDate.StartsWith("-"))
                {
                    strDate = strDate.Substring(1, strDate.Length - 1);
                    bcYear = true;
                }
                
                if (strDate.Contains("-") || strDate.Contains("/"))
                {
                    byte tempByte;
                    string[] splitDate = strDate.Split(new char[] { '-', '/' });
                    // If the year fails to parse, month and day are not read either, so "x-3-1"
                    // stays empty.
                    if (Int16.TryParse(splitDate[0], out tempShort))
                    {
                        if (bcYear)
                            Year = (short)(tempShort * -1);
                        else
                            Year = tempShort;

                        if (byte.TryParse(splitDate[1], out tempByte))
                        {
                            Month = tempByte;
                            if (splitDate.Length > 2 && byte.TryParse(splitDate[2], out tempByte))
                            {
                                Day = tempByte;
                            }
                        }
                        
                    }
                }
                else
                {
                    if (Int16.TryParse(strDate, out tempShort))
                    {
                        if (bcYear)
                            Year = (short)(tempShort * -1);
                        else
                            Year = tempShort;
                    }
                }
            }
        }

        #region Functions

        public override string ToString()
        {
            System.Text.StringBuilder sbDate = new System.Text.StringBuilder();
            // A day is only written after a month, so a day with unknown month is dropped, and
            // year zero is written when a month is known, e.g. "0-5".
            if (Year != 0 || Month > 0)
            {
                sbDate.Append(Year);
                if (Month > 0)
                {
                    sbDate.Append("-" + Month.ToString());
                    if (Day > 0)
                    {
                        sbDate.Append("-" + Day.ToString());
                    }
                }
            }
            return sbDate.ToString();
        }

        /// <summary>
        /// Ignores the day, so a date holding only a day counts as empty here while HasValue is
        /// true.
        /// </summary>
        public bool IsEmpty()
        {
            return (year == 0 && month == 0);
        }

        public bool IsFullDate()
        {
            return (!IsEmpty() && month > 0 && day > 0);
        }

        /// <summary>
        /// Throws when obj is null or not a GenDate. A zero month or day sorts first, so "1900"
        /// comes before "1900-1".
        /// </summary>
        public int CompareTo(object obj)
        {
            GenDate otherDate = (GenDate)obj;
            int result = year.CompareTo(otherDate.year);
            if (result == 0)
                result = month.CompareTo(otherDate.month);
            if (result == 0)
                result = day.CompareTo(otherDate.day);
            return result;
        }

        /// <summary>
        /// Round-trips through ToString, so a day without a month is not carried to the copy.
        /// </summary>
        public GenDate Clone()
        {
            return new GenDate(ToString());
        }

        #endregion
    }
}
