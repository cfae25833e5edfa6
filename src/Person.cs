/*
 * Describes one person in the family tree: names, gender, birth, christening and death with
 * places, parent ids, history text, photos, notes and some flags, serialized by XmlSerializer as
 * element "p" with short attribute names. Father and Mother are loaded on demand: reading one
 * whose object is missing but whose id is set raises LazyLoadFather or LazyLoadMother with this
 * person's Id. Dates are GenDate objects exposed to XML through paired string properties, and the
 * ShouldSerialize methods drop attributes that are zero, false or empty. The To... methods build
 * display text from these fields for plain and HTML output.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using ZalsaVel.Text;
using ZalsaVel.Genealogy.Utility;

namespace ZalsaVel.Genealogy
{
    [Serializable()]
    [XmlType(TypeName = "p")]
    public class Person
    {
        #region Lazy-load support defs

        /// <summary>
        /// Handlers receive the child's Id, so they find the parent from the child and are expected
        /// to assign Father or Mother.
        /// </summary>
        internal event LazyLoadParentDelegate LazyLoadFather;

        private void RaiseLazyLoadFather(int childId)
        {
            if (LazyLoadFather != null)
                LazyLoadFather(childId);
        }

        internal event LazyLoadParentDelegate LazyLoadMother;

        private void RaiseLazyLoadMother(int childId)
        {
            if (LazyLoadMother != null)
                LazyLoadMother(childId);
        }

        #endregion

        #region properties

        [XmlAttribute("id")]
        public int Id { get; set; }

        [XmlAttribute("fn")]
        public string FirstName { get; set; }

        [XmlAttribute("sn")]
        public string Surname { get; set; }

        [XmlAttribute("nn")]
        public string NickName { get; set; }
        /// <summary>
        /// Omitted when empty or equal to the first name, so reading back such a record leaves
        /// NickName null rather than the first name.
        /// </summary>
        public bool ShouldSerializeNickName()
        {
            return !(string.IsNullOrEmpty(NickName) || NickName == FirstName);
        }

        [XmlAttribute("g")]
        [Description("Text expression of gender value. Only valid values are M/F")]
        public string GenderStr
        {
            get
            {
                if (IsMale) return "M";
                else return "F";
            }
            // Only "M", exactly, gives a male; any other value, including "m" or null, gives
            // female, and a new Person with IsMale false writes "F".
            set { IsMale = value == "M" ? true : false; }
        }
        [XmlIgnore]
        public bool IsMale { get; set; }

        [XmlAttribute("cn")]
        public int ChildNo { get; set; }
        public bool ShouldSerializeChildNo()
        {
            return ChildNo > 0;
        }

        private GenDate dateOfBirth = new GenDate();
        [XmlIgnore]
        public GenDate DateOfBirth
        {
            get { return dateOfBirth; }
            set { dateOfBirth = value; }
        }
        /// <summary>
        /// Reading yields "" for an empty date, which ShouldSerializeDateOfBirthStr uses to leave
        /// the attribute out; writing replaces the GenDate object rather than changing it.
        /// </summary>
        [XmlAttribute("dob")]
        public string DateOfBirthStr
        {
            get { return dateOfBirth.ToString(); }
            set { dateOfBirth = new GenDate(value); }
        }
        public bool ShouldSerializeDateOfBirthStr()
        {
            return DateOfBirthStr.Length > 0;
        }

        private string placeOfBirth = "";
        [XmlAttribute("pob")]
        public string PlaceOfBirth
        {
            get { return placeOfBirth; }
            set
            {
                // Null is ignored so the place stays a non-null string for the Length checks and
                // text builders below.
                if (value != null)
                {
                    placeOfBirth = value;
                }
            }
        }
        public bool ShouldSerializePlaceOfBirth()
        {
            return PlaceOfBirth.Length > 0;
        }

        private GenDate dateOfChristening = new GenDate();
        [XmlIgnore]
        public GenDate DateOfChristening
        {
            get { return dateOfChristening; }
            set { dateOfChristening = value; }
        }
        [XmlAttribute("doc")]
        public string DateOfChristeningStr
        {
            get { return dateOfChristening.ToString(); }
            set { dateOfChristening = new GenDate(value); }
        }
        public bool ShouldSerializeDateOfChristeningStr()
        {
            return DateOfChristeningStr.Length > 0;
        }

        private string placeOfChristening = "";
        [XmlAttribute("poc")]
        public string PlaceOfChristening
        {
            get { return placeOfChristening; }
            set
            {
                if (value != null)
                {
                    placeOfChristening = value;
                }
            }
        }
        public bool ShouldSerializePlaceOfChristening()
        {
            return PlaceOfChristening.Length > 0;
        }

        private GenDate dateOfDeath = new GenDate();
        [XmlIgnore]
        public GenDate DateOfDeath
        {
            get { return dateOfDeath; }
            set { dateOfDeath = value; }
        }
        [XmlAttribute("dod")]
        public string DateOfDeathStr
        {
            get { return dateOfDeath.ToString(); }
            set { dateOfDeath = new GenDate(value); }
        }
        public bool ShouldSerializeDateOfDeathStr()
        {
            return DateOfDeathStr.Length > 0;
        }

        private string placeOfDeath = "";
        [XmlAttribute("pod")]
        public string PlaceOfDeath
        {
            get { return placeOfDeath; }
            set
            {
                if (value != null)
                {
                    placeOfDeath = value;
                }
            }
        }
        public bool ShouldSerializePlaceOfDeath()
        {
            return PlaceOfDeath.Length > 0;
        }

        /// <summary>
        /// A FatherId or MotherId of 0 means no parent is known; the attributes are written only
        /// for positive ids.
        /// </summary>
        public bool ShouldSerializeFatherId()
        {
            return FatherId > 0;
        }
        [XmlAttribute("fid")]
        public int FatherId { get; set; }
        public bool ShouldSerializeMotherId()
        {
            return MotherId > 0;
        }
        [XmlAttribute("mid")]
        public int MotherId { get; set; }

        private Person father = null;
        [XmlIgnore]
        public Person Father
        {
            get
            {
                // Raised synchronously, so a Father assigned by the handler is returned from this
                // call; if none is assigned, every later read raises again.
                if (father == null && FatherId > 0)
                    RaiseLazyLoadFather(this.Id);

                return father;
            }
            // Keeps FatherId in step with the object and null clears both; setting FatherId
            // directly leaves a cached father object unchanged.
            set
            {
                if (value != null)
                {
                    father = value;
                    FatherId = father.Id;
                }
                else
                {
                    father = null;
                    FatherId = 0;
                }
            }
        }

        private Person mother = null;
        [XmlIgnore]
        public Person Mother
        {
            get
            {
                // Mirrors Father, using MotherId and LazyLoadMother.
                if (mother == null && MotherId > 0)
                    RaiseLazyLoadMother(this.Id);

                return mother;
            }
            set
            {
                if (value != null)
                {
                    mother = value;
                    MotherId = mother.Id;
                }
                else
                {
                    mother = null;
                    MotherId = 0;
                }
            }
        }

        private string history = "";
        public bool ShouldSerializeHistory()
        {
            return history.Length > 0;
        }
        [XmlElement("his")]
        public string History
        {
            get { return history; }
            set { history = value; }
        }

        private List<Photo> photos = new List<Photo>();
        public bool ShouldSerializePhotos()
        {
            return photos.Count > 0;
        }
        /// <summary>
        /// Get-only; XmlSerializer fills it by adding items to this existing list.
        /// </summary>
        [XmlElement("img")]
        public List<Photo> Photos { get { return photos; } }

        public void AddPhoto(Photo newPhoto)
        {
            photos.Add(newPhoto);
        }

        private List<Note> notes = new List<Note>();
        public bool ShouldSerializeNotes()
        {
            return notes.Count > 0;
        }
        [XmlElement("n")]
        public List<Note> Notes { get { return notes; } }
        /// <summary>
        /// The note's timestamp is its creation time; the returned Note stays in Notes, so later
        /// changes by the caller show there.
        /// </summary>
        public Note AddNote(int noteType, string text)
        {
            Note newNote = new Note()
            {
                Type=noteType,
                Text=text
            };
            notes.Add(newNote);
            return newNote;
        }

        private DateTime ts = DateTime.Now;
        [XmlAttribute("ts")]
        public string TS
        {
            get { return ts.ToString("yyyy-MM-dd HH:mm:ss"); }
            set
            {
                DateTime parsedTS;
                if (DateTime.TryParse(value, out parsedTS))
                    ts = parsedTS;
            }
        }
        /// <summary>
        /// Unformatted timestamp with full precision, unlike TS which is cut to whole seconds.
        /// </summary>
        [XmlIgnore]
        public DateTime TSRaw
        {
            get { return ts; }
        }

        private string genNo = "";
        [XmlAttribute("gen")]
        [Description("Genealogical number")]
        public string GenNo
        {
            get { return genNo; }
            // Null is ignored so GenNo stays a string.
            set { if (value != null) genNo = value; }
        }

        /// <summary>
        /// IsProgenitor and IsFavourite are written only when true, so a missing attribute reads
        /// back as false.
        /// </summary>
        public bool ShouldSerializeIsProgenitor()
        {
            return IsProgenitor;
        }
        [XmlAttribute("ip")]
        [Description("Is Progenitor")]
        public bool IsProgenitor { get; set; }

        public bool ShouldSerializeProgenitorCode()
        {
            return !string.IsNullOrEmpty(ProgenitorCode);
        }
        [XmlAttribute("pc")]
        [Description("Progenitor code")]
        public string ProgenitorCode { get; set; }

        public bool ShouldSerializeIsFavourite()
        {
            return IsFavourite;
        }
        [XmlAttribute("if")]
        [Description("Is favourite")]
        public bool IsFavourite { get; set; }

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

        public override string ToString()
        {
            return string.Format("{0} {1}", this.FirstName, this.Surname);
        }

        /// <summary>
        /// Dangerous: Assumes unique combination
        /// of surname, firstname and date of birth
        /// i.e. almost always unique
        /// </summary>
        public override bool Equals(object obj)
        {
            // Two persons are equal when "FirstName Surname" and the birth date text match, so two
            // persons with the same names and no birth date compare equal; a null or non-Person
            // obj gives false.
            if (obj is Person)
            {
                Person other = (Person)obj;
                return
                    this.ToString() == other.ToString()
                    && this.DateOfBirth.ToString() == other.DateOfBirth.ToString();
            }
            else
                return false;
        }

        public override int GetHashCode()
        {
            // Includes the birth date only when its year is positive; Equals requires matching
            // birth date text, which fixes the year, so equal persons take the same branch and get
            // the same hash.
            if (DateOfBirth.Year > 0)
                return
                    string.Format("{0} {1} ({2})",
                         this.FirstName,
                         this.Surname,
                         this.DateOfBirth.ToString()
                    ).GetHashCode();
            else return
                this.ToString().GetHashCode();
        }

        /// <summary>
        /// Tests the same year-or-month condition that GenDate.ToString uses, so the parentheses
        /// are never empty, e.g. "First Last (1900-5-3)".
        /// </summary>
        public string ToFirstNameSurnameDOB()
        {
            if (this.DateOfBirth.Year != 0 || this.DateOfBirth.Month != 0)
                return string.Format("{0} {1} ({2})",
                    this.FirstName, this.Surname, this.DateOfBirth.ToString());
            else
                return this.ToString();
        }

        public string ToFirstNameSurnameYOB()
        {
            // Any nonzero year, including a negative one, is shown.
            if (this.DateOfBirth.Year != 0)
                return string.Format("{0} {1} ({2})",
                    this.FirstName, this.Surname, this.DateOfBirth.Year.ToString());
            else
                return this.ToString();
        }

        public string ToFirstNameSurnameGenNo()
        {
            // E.g. GenNo "12" gives "First Last - 12"; an empty GenNo gives just the names.
            if (GenNo != null && GenNo.Length > 0)
                return string.Format("{0} {1} - {2}",
                    this.FirstName,
                    this.Surname, GenNo);
            else
                return string.Format("{0} {1}",
                    this.FirstName, this.Surname);
        }

        /// <summary>
        /// Returns: Firstname Surname [(YOB, YOD)], with the birth and death signs
        /// </summary>
        /// <returns></returns>
        public string ToFirstNameSurnameYOBAndYODHtml()
        {
            // IsEmpty ignores the day, so a date holding only a day counts as missing here.
            if (DateOfBirth.IsEmpty() && DateOfDeath.IsEmpty())
            {
                return HTMLWriterBase.EscapeText(this.ToString());
            }
            
            string datesInfo="";
            // Only years are shown, so a date with a month but year zero prints 0; with both known
            // the result is "(" + BirthSign + "1900, " + DeathSign + "1970)".
            if (!DateOfBirth.IsEmpty() && !DateOfDeath.IsEmpty())
            {
                datesInfo = string.Format("({0}{1}, {2}{3})",
                    GenealogicalHtmlUtils.BirthSign, DateOfBirth.Year,
                    GenealogicalHtmlUtils.DeathSign, DateOfDeath.Year);
            }
            else if (DateOfBirth.IsEmpty())
            {
                datesInfo = string.Format("({0}{1})", 
                    GenealogicalHtmlUtils.DeathSign, DateOfDeath.Year);
            }
            else
            {
                datesInfo = string.Format("({0}{1})", 
                    GenealogicalHtmlUtils.BirthSign, DateOfBirth.Year);
            }

            // Only the name is escaped; the signs and years are appended as they are.
            return HTMLWriterBase.EscapeText(this.ToString())
                + " " + datesInfo;
        }

        /// <summary>
        /// E.g. "1900 - 1970", " - 1970" with no birth date and "1900 - " with no death date.
        /// </summary>
        public string ToYOBYOD()
        {
            if (DateOfBirth.IsEmpty() && DateOfDeath.IsEmpty())
            {
                return "";
            }

            if (!DateOfBirth.IsEmpty() && !DateOfDeath.IsEmpty())
            {
                return DateOfBirth.Year.ToString()+" - "+DateOfDeath.Year.ToString();
            }

            if (DateOfBirth.IsEmpty())
                return " - " + DateOfDeath.Year.ToString();
            else
                return DateOfBirth.Year.ToString()+ " - ";
        }

        public string ToBirthInfo(bool dateFirst=false)
        {
            StringBuilder birthInfo=new StringBuilder();
            // With dateFirst the date and a space are written even when the date is empty, so an
            // empty date with place "Town" gives " Town ". Without it the place comes first: "Town
            // 1900-5".
            if (dateFirst)
                birthInfo.Append(dateOfBirth.ToString() + " ");
            if (placeOfBirth.Length>0)
                birthInfo.Append(placeOfBirth+" ");
            if (!dateFirst && !dateOfBirth.IsEmpty())
                birthInfo.Append(dateOfBirth.ToString());
            return birthInfo.ToString();
        }

        public string ToChristeningInfo()
        {
            StringBuilder christeningInfo = new StringBuilder();
            // Same "place date" layout as ToBirthInfo without dateFirst.
            if (placeOfChristening.Length>0)
                christeningInfo.Append(placeOfChristening+" ");
            if (!dateOfChristening.IsEmpty())
                christeningInfo.Append(dateOfChristening.ToString());
            return christeningInfo.ToString();
        }

        public string ToDeathInfo(bool dateFirst=false)
        {
            StringBuilder deathInfo = new StringBuilder();
            // Mirrors ToBirthInfo for the death date and place.
            if (dateFirst)
                deathInfo.Append(dateOfDeath.ToString() + " ");
            if (placeOfDeath.Length > 0)
                deathInfo.Append(placeOfDeath + " ");
            if (!dateFirst && !dateOfDeath.IsEmpty())
                deathInfo.Append(dateOfDeath.ToString());
            return deathInfo.ToString();
        }

        /// <summary>
        /// Copies values and parent ids but not the Father and Mother objects or the lazy-load
        /// subscribers, so the clone's parents stay null until assigned. Dates are cloned, and
        /// photos and notes are copied into new objects so neither the lists nor their items are
        /// shared.
        /// </summary>
        public Person Clone()
        {
            Person pp = new Person()
            {
                Id=this.Id,
                FirstName=this.FirstName,
                Surname=this.Surname,
                NickName=this.NickName,
                IsMale=this.IsMale,
                ChildNo=this.ChildNo,
                DateOfBirth=this.dateOfBirth.Clone(),
                PlaceOfBirth=this.placeOfBirth,
                DateOfChristening=this.dateOfChristening.Clone(),
                PlaceOfChristening=this.placeOfChristening,
                DateOfDeath=this.dateOfDeath.Clone(),
                PlaceOfDeath=this.placeOfDeath,
                FatherId=this.FatherId,
                MotherId=this.MotherId,
                History=this.history,
                GenNo=this.genNo,
                IsProgenitor=this.IsProgenitor,
                ProgenitorCode=this.ProgenitorCode,
                IsFavourite=this.IsFavourite
            };
            // SetTS keeps the full timestamp; going through TS would cut it to whole seconds.
            pp.SetTS(this.ts);
            foreach(Photo ph in this.Photos)
            {
                // Only Id, Source and Description are carried to each new Photo.
                pp.Photos.Add(new Photo()
                {
                    Id=ph.Id,
                    Source=ph.Source,
                    Description=ph.Description
                });
            }
            foreach(Note n in Notes)
            {
                // Note timestamps are copied through the TS string, so they keep whole seconds
                // only.
                pp.Notes.Add(new Note()
                {
                    Type=n.Type,
                    Text= n.Text,
                    TS=n.TS
                });
            }

            return pp;
        }

        #endregion
    }
}
