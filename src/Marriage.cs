/*
 * Records one marriage between two persons by their ids, with place and dates of marriage and
 * divorce and a timestamp, serialized by XmlSerializer as short-named attributes. Husband and Wife
 * hold the loaded Person objects; when one is missing but its id is set, reading it raises
 * LazyLoadMarriageParthers with this marriage's Id so a subscriber can fill it in before the
 * getter returns. The ShouldSerialize methods follow the XmlSerializer convention and leave out
 * attributes that are zero or empty.
 */
using System;
using System.Text;
using System.Xml.Serialization;

namespace ZalsaVel.Genealogy
{
    [Serializable]
    public class Marriage
    {
        #region Lazy-load support defs

        /// <summary>
        /// Subscribers receive the marriage Id, not a person id, and are expected to assign Husband
        /// and Wife; with no subscriber the getters return null.
        /// </summary>
        internal event LazyLoadMarriageParthersDelegate LazyLoadMarriageParthers;

        private void RaiseLazyLoadMarriageParthers(int marriageId)
        {
            if (LazyLoadMarriageParthers != null)
                LazyLoadMarriageParthers(marriageId);
        }

        #endregion

        #region properties

        [XmlAttribute("id")]
        public int Id { get; set; }

        [XmlAttribute("mno")]
        public int MarriageNo { get; set; }
        public bool ShouldSerializeMarriageNo()
        {
            return MarriageNo > 0;
        }

        [XmlAttribute("hid")]
        public int HusbandId { get; set; }

        private Person husband = null;
        [XmlIgnore]
        public Person Husband
        {
            get
            {
                // The event is raised synchronously, so a partner assigned by the handler is
                // returned by this same call; if the handler assigns nothing, each later read
                // raises the event again.
                if (husband == null && HusbandId > 0)
                    RaiseLazyLoadMarriageParthers(this.Id);
                return husband;
            }
            // Keeps HusbandId in step with the object; setting HusbandId directly does not clear a
            // Husband already cached here.
            set { husband = value; HusbandId = husband == null ? 0 : husband.Id; }
        }

        [XmlAttribute("wid")]
        public int WifeId { get; set; }

        private Person wife = null;
        [XmlIgnore]
        public Person Wife
        {
            get
            {
                if (wife == null && WifeId > 0)
                    RaiseLazyLoadMarriageParthers(this.Id);
                return wife;
            }
            set { wife = value; WifeId = wife == null ? 0 : wife.Id; }
        }

        /// <summary>
        /// Any otherId that is not HusbandId, including an unrelated id, returns HusbandId.
        /// </summary>
        public int PartnerId(int otherId)
        {
            if (otherId == HusbandId)
                return WifeId;
            else
                return HusbandId;
        }

        /// <summary>
        /// Reads through the Wife and Husband getters, so it may trigger a lazy load; an unloaded
        /// partner yields "".
        /// </summary>
        public string PartnerName(int otherId)
        {
            if (otherId == HusbandId)
                return Wife == null ? "" : Wife.ToString();
            else
                return Husband == null ? "" : Husband.ToString();
        }

        public Person Partner(int otherId)
        {
            if (otherId == HusbandId)
                return Wife;
            else
                return Husband;
        }

        private GenDate dateOfMarriage = new GenDate();
        [XmlIgnore]
        public GenDate DateOfMarriage
        {
            get { return dateOfMarriage; }
            set { dateOfMarriage = value; }
        }
        /// <summary>
        /// XML form of DateOfMarriage; writing it replaces the GenDate object, so references taken
        /// earlier through DateOfMarriage do not see the new value.
        /// </summary>
        [XmlAttribute("dom")]
        public string DateOfMarriageStr
        {
            get { return dateOfMarriage.ToString(); }
            set { dateOfMarriage = new GenDate(value); }
        }
        /// <summary>
        /// The null check comes first because the string getter calls ToString on the date; an
        /// empty date gives "" and is left out.
        /// </summary>
        public bool ShouldSerializeDateOfMarriageStr()
        {
            return (dateOfMarriage != null && DateOfMarriageStr.Length > 0);
        }

        private string placeOfMarriage = "";
        [XmlAttribute("pom")]
        public string PlaceOfMarriage
        {
            get { return placeOfMarriage; }
            // Null is ignored so the field stays non-null for the Length checks in
            // ShouldSerializePlaceOfMarriage and ToMarriagePlaceAndDate.
            set
            {
                if (value != null)
                {
                    placeOfMarriage = value;
                }
            }
        }
        public bool ShouldSerializePlaceOfMarriage()
        {
            return PlaceOfMarriage.Length > 0;
        }

        private GenDate dateOfDivorce = new GenDate();
        [XmlIgnore]
        public GenDate DateOfDivorce
        {
            get { return dateOfDivorce; }
            set { dateOfDivorce = value; }
        }
        [XmlAttribute("dodi")]
        public string DateOfDivorceStr
        {
            get { return dateOfDivorce.ToString(); }
            set { dateOfDivorce = new GenDate(value); }
        }
        public bool ShouldSerializeDateOfDivorceStr()
        {
            return (dateOfDivorce != null && DateOfDivorceStr.Length > 0);
        }

        private string placeOfDivorce = "";
        [XmlAttribute("podi")]
        public string PlaceOfDivorce
        {
            get { return placeOfDivorce; }
            set
            {
                if (value != null)
                {
                    placeOfDivorce = value;
                }
            }
        }
        public bool ShouldSerializePlaceOfDivorce()
        {
            return PlaceOfDivorce.Length > 0;
        }

        private DateTime ts = DateTime.Now;
        [XmlAttribute("ts")]
        public string TS
        {
            get { return ts.ToString("yyyy-MM-dd HH:mm:ss"); }
            set
            {
                DateTime parsedTS;
                // Parses with the current culture's rules; text that does not parse leaves the
                // previous value, by default the creation time, in place.
                if (DateTime.TryParse(value, out parsedTS))
                    ts = parsedTS;
            }
        }

        #endregion

        #region Functions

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

        /// <summary>
        /// Copies ids rather than partner objects, and event subscribers are not copied, so the
        /// clone's Husband and Wife stay null until assigned. Dates are cloned so edits to the copy
        /// leave the original alone.
        /// </summary>
        internal Marriage Clone()
        {
            Marriage ms = new Marriage()
            {
                Id=this.Id,
                MarriageNo=this.MarriageNo,
                HusbandId=this.HusbandId,
                WifeId=this.WifeId,
                DateOfMarriage=this.DateOfMarriage.Clone(),
                PlaceOfMarriage=this.placeOfMarriage,
                DateOfDivorce=this.DateOfDivorce.Clone(),
                PlaceOfDivorce=this.placeOfDivorce
            };
            // Set through SetTS after the initializer so the full DateTime is kept, not the
            // whole-seconds string of TS.
            ms.SetTS(this.ts);
            return ms;
        }

        /// <summary>
        /// Gives "place date", e.g. place "Town" with date 1900-5 yields "Town 1900-5"; with no
        /// date the place keeps a trailing space.
        /// </summary>
        internal string ToMarriagePlaceAndDate()
        {
            StringBuilder marriageInfo=new StringBuilder();
            if (placeOfMarriage.Length>0)
                marriageInfo.Append(placeOfMarriage+" ");
            if (!dateOfMarriage.IsEmpty())
                marriageInfo.Append(dateOfMarriage.ToString());
            return marriageInfo.ToString();
        }

        #endregion
    }
}
