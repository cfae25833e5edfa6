using System;
using System.Xml.Serialization;

namespace ZalsaVel.Genealogy
{
    /// <summary>
    /// Serialized as element "n", with the note text as its content and the type and timestamp as
    /// attributes.
    /// </summary>
    [Serializable()]
    [XmlType(TypeName = "n")]
    public class Note
    {
        [XmlAttribute("t")]
        public int Type { get; set; }

        [XmlText()]
        public string Text { get; set; }

        private DateTime ts = DateTime.Now;
        [XmlAttribute("ts")]
        public string TS
        {
            // Keeps whole seconds only; unparsable input leaves the previous stamp in place.
            get { return ts.ToString("yyyy-MM-dd HH:mm:ss"); }
            set
            {
                DateTime parsedTS;
                if (DateTime.TryParse(value, out parsedTS))
                    ts = parsedTS;
            }
        }

        /// <summary>
        /// Auto-update the Time Stamp to time of updating
        /// </summary>
        public void SetTS()
        {
            ts = DateTime.Now;
        }

        /// <summary>
        /// Explicitly set a specified Time Stamp
        /// </summary>
        /// <param name="specifiedTs"></param>
        public void SetTS(DateTime specifiedTs)
        {
            ts = specifiedTs;
        }
    }
}
