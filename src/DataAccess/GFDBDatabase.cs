/*
 * Keeps a family-tree store of persons, marriages and photos in memory and reads and writes it as
 * a single XML file. LoadData streams the file into the container, and SaveData first copies the
 * existing file to a .bak file and then rewrites it. Persons get lazy-load handlers that resolve
 * parent and partner ids against the container on demand. New ids come from the current maximum
 * plus one, and ChangeCount counts edits since the last load or save. The remaining methods run
 * queries, tree walks and generation-number building over the same container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Data;

namespace ZalsaVel.Genealogy.DataAccess
{
    /// <summary>
    /// Root elements are p (person) and m (marriage); img, n, his and legacy m elements appear only
    /// inside a person. The gfdb root tag is written but never checked on load.
    /// </summary>
    public class GFDBDatabase : DataXMLFileBase<GFDBDataContainer>
    {
        /// <summary>
        /// Raised by LogChange and set back to 0 at the end of LoadData and SaveData, so a nonzero
        /// value means edits since the last disk round trip.
        /// </summary>
        public int ChangeCount { get; internal set; }

        /// <summary>
        /// Holds distinct place names. It is rebuilt sorted by RefreshCacheObjects and then grows
        /// by appending, so entries added later sit after the sorted block.
        /// </summary>
        internal List<string> PlacesCache = new List<string>();
        /// <summary>
        /// Holds distinct non-empty surnames, filled in the same way as PlacesCache.
        /// </summary>
        internal List<string> SurnameCache = new List<string>();

        public GFDBDatabase()
        {
            DataContainer = new GFDBDataContainer();
            ChangeCount = 0;
        }

        /// <summary>
        /// An empty path or a file that does not exist leaves the empty container made by the
        /// default constructor, with ChangeCount at 0.
        /// </summary>
        public GFDBDatabase(string sourceFilePath):this()
        {
            if ((sourceFilePath.Length > 0) && File.Exists(sourceFilePath))
            {
                LoadDataStore(sourceFilePath);
            }
        }

        internal void LogChange() {
             ChangeCount++;
        }

        /// <summary>
        /// Duplicate checks are exact and case-sensitive, so "Smith" and "smith" are both kept. The
        /// new name goes at the end, not in sorted position.
        /// </summary>
        internal void AddSurnameToCache(string surname) {
            if ((surname != null) && (surname.Length > 0) && !SurnameCache.Contains(surname))
            {
                SurnameCache.Add(surname);
            }
        }

        internal void AddPlaceToCache(string place)
        {
            if ((place!=null) && (place.Length > 0) && !PlacesCache.Contains(place))
            {
                PlacesCache.Add(place);
            }
        }

        /// <summary>
        /// Only the container is replaced; ChangeCount and both caches keep their current contents.
        /// </summary>
        public override bool CreateNewDataStore()
        {
            DataContainer = new GFDBDataContainer();
            return true;
        }
        internal override void SetRelationObjects()
        {
            //No relational objects in this class
        }

        /// <summary>
        /// Raised during LoadData with a line per imported person or marriage and with messages for
        /// records that are skipped.
        /// </summary>
        public event DebugInfoDelegate DebugInfo;
        private void RaiseDebugInfo(string message)
        {
            if (DebugInfo != null)
            {
                DebugInfo(message);
            }
        }

        /// <summary>
        /// Both caches are rebuilt from scratch. Each source field is first reduced to its distinct
        /// non-empty values. The five place lists are then merged and made distinct a second time,
        /// so "Paris" used as a birthplace and as a marriage place appears only once.
        /// </summary>
        internal override void RefreshCacheObjects()
        {
            SurnameCache = new List<string>();
            PlacesCache = new List<string>();
            List<string> places = new List<string>();
            SurnameCache.AddRange(DataContainer.Persons
                .Where(p=>(p.Surname.Length>0))
                .GroupBy(p=>p.Surname)
                .OrderBy(g=>g.Key)
                .Select(g=>g.Key)
                .ToArray());
            places.AddRange(DataContainer.Persons
                .Where(p=>(p.PlaceOfBirth.Length>0))
                .GroupBy(p=>p.PlaceOfBirth)
                .OrderBy(g=>g.Key)
                .Select(g=>g.Key)
                .ToArray());
            places.AddRange(DataContainer.Persons
                .Where(p=>(p.PlaceOfChristening.Length>0))
                .GroupBy(p=>p.PlaceOfChristening)
                .OrderBy(g=>g.Key)
                .Select(g=>g.Key)
                .ToArray());
            places.AddRange(DataContainer.Persons
                .Where(p => (p.PlaceOfDeath.Length > 0))
                .GroupBy(p => p.PlaceOfDeath)
                .OrderBy(g => g.Key)
                .Select(g => g.Key)
                .ToArray());
            
            places.AddRange(DataContainer.Marriages
                .Where(m=>(m.PlaceOfMarriage.Length>0))
                .GroupBy(m=>m.PlaceOfMarriage)
                .OrderBy(g=>g.Key)
                .Select(g=>g.Key)
                .ToArray());
            places.AddRange(DataContainer.Marriages
                .Where(m=>(m.PlaceOfDivorce.Length>0))
                .GroupBy(m=>m.PlaceOfDivorce)
                .OrderBy(g=>g.Key)
                .Select(g=>g.Key)
                .ToArray());
           
            // The last GroupBy removes values found in more than one field, and OrderBy sorts the
            // merged list with the default string comparer.
            PlacesCache.AddRange(places.GroupBy(p => p).OrderBy(g => g.Key).Select(g => g.Key).ToArray());
        }

        internal override void LoadData()
        {
            // The whole file is read forward-only in one pass. Person and marriage elements are
            // built as they are met and added to the container at once.
            using (XmlTextReader reader = new XmlTextReader(SourceFilePath))
            {
                // Setting XmlResolver to null stops the reader from fetching external DTDs or
                // entities named in the file.
                reader.XmlResolver = null;
                while (reader.Read()) {
                    if (reader.NodeType==XmlNodeType.Element) {
                        if (reader.Name=="p") {
                            string idStr = reader.GetAttribute("id");
                            int id ;
                            // A person without a parsable integer id is reported through DebugInfo
                            // and skipped together with all its child elements.
                            if ((idStr==null)||(!int.TryParse(idStr, out id))) {
                                RaiseDebugInfo(string.Format("Error importing person with id: {0}", idStr));
                            } else {
                            Person p = new Person();
                            p.LazyLoadFather += new LazyLoadParentDelegate(p_LazyLoadFather);
                            p.LazyLoadMother += new LazyLoadParentDelegate(p_LazyLoadMother);
                            string fn = reader.GetAttribute("fn");
                            string sn = reader.GetAttribute("sn");
                            string nn = reader.GetAttribute("nn");
                            string g = reader.GetAttribute("g");
                            string genNo = reader.GetAttribute("gen");
                            string fidStr = reader.GetAttribute("fid");
                            string nof = reader.GetAttribute("nof");//ignore
                            string midStr = reader.GetAttribute("mid");
                            string nom = reader.GetAttribute("nom");//ignore
                            string cnStr = reader.GetAttribute("cn");
                            string pob = reader.GetAttribute("pob");
                            string dob = reader.GetAttribute("dob");
                            string poc = reader.GetAttribute("poc");
                            string doc = reader.GetAttribute("doc");
                            string pod = reader.GetAttribute("pod");
                            string dod = reader.GetAttribute("dod");
                            string ip = reader.GetAttribute("ip");
                            string pc = reader.GetAttribute("pc");
                            string fType = reader.GetAttribute("if");
                            string ts = reader.GetAttribute("ts");
                            
                            p.Id = id;
                            p.FirstName = fn;                          
                            p.Surname = sn;
                            // A missing or empty nickname falls back to the first name.
                            // WritePerson writes nn only when the two differ, so this round-trips.
                            if ((nn!=null)&&(nn.Length>0))
                            {
                                p.NickName = nn;
                            } else {
                                p.NickName = fn;
                            }
                           
                            // Only "M" in either case makes the person male; "F" or any other
                            // value makes the person female.
                            p.IsMale = (g.ToUpper() == "M");
                            p.PlaceOfBirth = pob;
                            p.PlaceOfChristening = poc;
                            p.PlaceOfDeath = pod;
                            p.DateOfBirth = new GenDate(dob);
                            p.DateOfChristening = new GenDate(doc);
                            p.DateOfDeath = new GenDate(dod);
                            p.GenNo = "";
                            if ((genNo!=null)&&(genNo.Length>0)) {
                                p.GenNo = genNo;
                            }
                            p.ProgenitorCode = "";
                            // ip counts as set for "1" or "true" in any case. The progenitor code
                            // pc is read only then and otherwise stays empty.
                            if (ip != null) {
                                if ((ip=="1") || (ip.ToUpper()=="TRUE")) {
                                    p.IsProgenitor = true;
                                    p.ProgenitorCode = pc;
                                }
                            }
                            if (fType != null) {
                                if ((fType == "1") || (fType.ToUpper() == "TRUE")) {
                                    p.IsFavourite = true;
                                }
                            }
                            
                            // The id variable is reused as scratch; p.Id was assigned above, so
                            // overwriting it here does no harm. If parsing fails, FatherId,
                            // MotherId and ChildNo keep their defaults.
                            if (int.TryParse(fidStr, out id)) {
                                p.FatherId = id;
                            }
                            if (int.TryParse(midStr, out id)) {
                                p.MotherId = id;
                            }
                            if (int.TryParse(cnStr, out id)) {
                                p.ChildNo = id;
                            }
                            DateTime t;
                            if ((ts!=null)&&(ts.Length>0)&&DateTime.TryParse(ts, out t)) {
                                p.SetTS(t);
                            }
                            RaiseDebugInfo(string.Format("{0} - {1} {2}", idStr, fn, sn));
                                            
                            // The subtree reader moves the same underlying reader through this
                            // person's descendants. Nested m elements are therefore used up here
                            // and never reach the outer loop's top-level m branch.
                            XmlReader personReader = reader.ReadSubtree();
                            while (personReader.Read()) {
                                if (personReader.NodeType==XmlNodeType.Element) {
                                    if (personReader.Name == "his") {
                                                RaiseDebugInfo(string.Format(" Got history"));
                                                p.History = personReader.ReadString();
                                    } else if (personReader.Name == "m") { //marriage
                                                Marriage m = new Marriage();
                                                m.LazyLoadMarriageParthers+=new LazyLoadMarriageParthersDelegate(m_LazyLoadMarriageParthers);
                                                string midStr2 = personReader.GetAttribute("id");
                                                int mid;
                                                if ((midStr2 == null) || (!int.TryParse(midStr2, out mid)))
                                                {
                                                    RaiseDebugInfo(string.Format("Error importing person with id: {0}", idStr));
                                                } else {
                                                    if (p.IsMale) {
                                                        m.HusbandId = p.Id;
                                                        m.WifeId = mid;
                                                    } else {
                                                        m.HusbandId = mid;
                                                        m.WifeId = p.Id;
                                                    }
                                            string mno = reader.GetAttribute("mno");
                                            string dom = reader.GetAttribute("dom");
                                            // SaveData always writes marriages as top-level m
                                            // elements, so this nested form is only ever read.
                                            string pom = personReader.GetAttribute("pom");
                                            string podi = personReader.GetAttribute("podi");
                                            string dodi = personReader.GetAttribute("dodi");
                                            string mts = personReader.GetAttribute("ts");
                                            
                                            if (int.TryParse(mno, out mid)) {
                                                m.MarriageNo = mid;
                                                    
                                                
                                            }
                                            m.PlaceOfMarriage = pom;
                                            m.DateOfMarriage = new GenDate(dom);
                                            m.PlaceOfDivorce = podi;
                                            m.DateOfDivorce = new GenDate(dodi);
                                            if ((mts != null) && (mts.Length > 0) && DateTime.TryParse(mts, out t)) {
                                                m.SetTS(t);
                                            }
                                            AddPlaceToCache(string.Format(" x - {0}", idStr));
                                                    // The marriage goes through the duplicate check on
                                                    // husband, wife and marriage number and gets a fresh
                                                    // id, so it is added only when no such triple exists
                                                    // yet.
                                                    AddMarriageByPartnerIDs(m);
                                        }
                                        
                                        
                                    } else if (personReader.Name == "n") { //Note
                                        // A missing or unparsable t attribute gives type 1, which
                                        // the legend in SaveData lists as General.
                                        Note n = new Note();
                                            int t1;
                                        if (!int.TryParse(personReader.GetAttribute("t"), out t1))
                                        {
                                            n.Type = 1;
                                        }
                                        else { n.Type = t1; }
                                        string nts = personReader.GetAttribute("ts");
                                        if ((nts != null) && (nts.Length > 0) && DateTime.TryParse(nts, out t)) {
                                            n.SetTS(t);
                                        }
                                        // ReadString takes the element's text content as the note
                                        // body.
                                        n.Text = personReader.ReadString();
                                        p.Notes.Add(n);
                                    } else if (personReader.Name == "img") { //Photo
                                        idStr = reader.GetAttribute("id"); //id is only for legacy reasons
                                        string src = personReader.GetAttribute("src") ;
                                        string desc = personReader.ReadString();
                                        Photo ph = GetOrInsertPhoto(idStr, src, desc);
                                        p.Photos.Add(ph);
                                    }
                                    
                                }
                            }
                            
                        
                            // The person is added only after its whole subtree has been read, so
                            // lazy loaders can find it only once loading is done.
                            DataContainer.Persons.Add(p);
                    }
                        } else if (reader.Name == "m") {
                            Marriage m = new Marriage();
                            m.LazyLoadMarriageParthers += new LazyLoadMarriageParthersDelegate(m_LazyLoadMarriageParthers);

                            // In a top-level marriage, id is the marriage's own id and hid/wid are
                            // the partner person ids.
                            string idStr = reader.GetAttribute("id");
                            string hidStr = reader.GetAttribute("hid");
                            string widStr = reader.GetAttribute("wid");
                            string mno = reader.GetAttribute("mno");
                            string dom = reader.GetAttribute("dom");
                            string pom = reader.GetAttribute("pom");
                            string podi = reader.GetAttribute("podi");
                            string dodi = reader.GetAttribute("dodi");
                            string ts = reader.GetAttribute("ts");

                            int id, hid, wid;
                            // A missing or unparsable id gives 0, and 0 later routes the marriage
                            // through AddMarriageByPartnerIDs.
                            if (idStr == null) { id = 0; } else { int.TryParse(idStr, out id); };
                            // Both partner ids are required. Without them the marriage is reported
                            // and dropped.
                            if ((hidStr == null) || (widStr == null) || (!int.TryParse(hidStr, out hid)) || (!int.TryParse(widStr, out wid)))
                            {
                                RaiseDebugInfo(string.Format("Error importing marriage with hid/wid: {0}/{1}", hidStr, widStr));
                            }
                            else {
                                m.Id = id;
                                m.HusbandId = hid;
                                m.WifeId = wid;

                                DateTime t;
                                if ((ts != null) && (ts.Length > 0) && DateTime.TryParse(ts, out t))
                                {
                                    m.SetTS(t);
                                }

                                // The id variable is reused for the marriage number. m.Id already
                                // holds the parsed value, so overwriting id here does not change
                                // it.
                                if (int.TryParse(mno, out id)) { //is married_no
                                    m.MarriageNo = id; 
                                
                                 }
                                 m.PlaceOfMarriage = pom;
                                 m.DateOfMarriage = new GenDate(dom);
                                 m.PlaceOfDivorce = podi;
                                 m.DateOfDivorce = new GenDate(dodi);

                                RaiseDebugInfo(string.Format(" hid/wid: {0}/{1}", hidStr, widStr));
                                // A marriage with id 0, or an id already in the container, is
                                // renumbered and checked on its partners and number. Any other
                                // marriage is stored with its file id and no partner check.
                                if ((m.Id == 0) || DataContainer.Marriages.Exists(ma => (ma.Id == m.Id)))
                                {
                                    AddMarriageByPartnerIDs(m);
                                }
                                else
                                {
                                    DataContainer.Marriages.Add(m);
                                }
                            }
                        }
                    }
                }
            }
            // Loading itself must not count as editing. AddMarriageByPartnerIDs and
            // GetOrInsertPhoto call LogChange while reading, so the counter is cleared here.
            ChangeCount = 0;
        }

        internal override void SaveData()
        {
            // Before the file is overwritten, it is copied to <name>.bak in the same folder. Any
            // older backup is deleted first because File.Copy without the overwrite flag refuses
            // an existing target.
            if (File.Exists(SourceFilePath))
            {
                string path = Path.GetFileNameWithoutExtension(SourceFilePath);
                string destination = Path.Combine(Path.GetDirectoryName(SourceFilePath), path + ".bak");
                if (File.Exists(destination))
                {
                    try
                    {
                        File.Delete(destination);
                    }
                    catch { }
                }
                File.Copy(SourceFilePath, destination);
            }
            // File.Create truncates the source file, and disposing the writer closes the
            // underlying stream.
            using (XmlTextWriter writer = new XmlTextWriter(File.Create(this.SourceFilePath), System.Text.Encoding.UTF8))
            {
                writer.Formatting = Formatting.Indented;
                writer.Indentation = 5;
                writer.IndentChar = ' ';
                writer.WriteStartDocument();
                writer.WriteProcessingInstruction("generator", string.Format("app=\"{0}\" version=\"{1}\"", ZalsaVel.Genealogy.Utility.LanguageHandler.GetLanguagePhrase("AppName"), System.Windows.Forms.Application.ProductVersion));
                writer.WriteStartElement("gfdb");
                // All persons are written before all marriages. LoadData then meets every
                // top-level marriage after the persons.
                foreach (Person p in DataContainer.Persons)
                {
                    WritePerson(writer, p);
                }
                foreach (Marriage m in DataContainer.Marriages)
                {
                    WriteMarriage(writer, m);
                }
                writer.WriteRaw("\r\n");
                // This CDATA block describes the attribute codes. LoadData skips it because it
                // only reacts to p and m elements.
                writer.WriteCData("Legend\n" +
                    "p - person,\n" +
                    "id - id number in system,\n" +
                    "fn - first name(s),\n" +
                    "sn - surname,\n" +
                    "nn - nickname,\n" +
                    "g - gender (m or M for male, anything else for female),\n" +
                    "dob - date of birth,\n" +
                    "pob - place of birth,\n"+
                    "doc - date of christening,\n" +
                    "poc - place of christening,\n"+
                    "dod - date of death,\n"+
                    "pod - place of death,\n" +
                    "fid - father id,\n" +
                    "nof - name of father,\n" +
                    "nom - name of mother,\n" +
                    "mid - mother id,\n" +
                    "cn - child number (of father),\n" +
                    "ts - time stamp (internal reference),\n"+
                    "ip - is progenitor,\n"+
                    "pc - progenitor code,\n"+
                    "if - is favourite,\n"+
                    "gen - genealogical number/id,\n"+
                    "his - history text, \n"+
                    "\nm - marriage,\nhid - husband id,\nwid - wife id,\n"+
                    "mno - marriage number,\n"+
                    "dom - date of marriage,\n"+
                    "pom - place of marriage,\n"+
                    "dodi - date of divorce,\n"+
                    "podi - place of divorce, \n"+
            "\nn - note,\n"+
            "t - type of note (1:General, 2:Reference, 3:Comment), \n"+
            "\nimg - photo/media,\n"+
            "src - source of photo/media"
            );
                writer.WriteRaw("\r\n");

                writer.WriteEndElement();
                writer.WriteEndDocument();

                writer.Flush();
            }
            // Only a write that got this far clears the change counter. An exception above leaves
            // it unchanged.
            ChangeCount = 0;
        }

        /// <summary>
        /// After Close the caches and the container are null. Any later call that touches
        /// DataContainer or a cache fails until a new store is created or loaded.
        /// </summary>
        public override void Close()
        {
            if (PlacesCache != null)
            {
                PlacesCache.Clear();
            }
            PlacesCache = null;
            if (SurnameCache != null)
            {
                SurnameCache.Clear();
            }
            SurnameCache = null;
            if (DataContainer != null)
            {
                if (DataContainer.Marriages != null)
                {
                    DataContainer.Marriages.Clear();
                }
                DataContainer.Marriages = null;
                if (DataContainer.Persons != null)
                {
                    DataContainer.Persons.Clear();
                }
                DataContainer.Persons = null;
                DataContainer = null;
            }
        }

        /// <summary>
        /// Optional attributes are written only when they carry a value (ids greater than 0,
        /// non-empty strings, true flags), so LoadData's defaults rebuild the same values. gender
        /// and ts are always written.
        /// </summary>
        private void WritePerson(XmlTextWriter wrt, Person p) {
            wrt.WriteStartElement("p");
            wrt.WriteAttributeString("id", p.Id.ToString());  
            if (p.IsProgenitor) {
                   wrt.WriteAttributeString("ip", "true"); 
                   wrt.WriteAttributeString("pc", p.ProgenitorCode);   
            }
            wrt.WriteAttributeString("fn", p.FirstName);
            wrt.WriteAttributeString("sn", p.Surname);
            if (p.NickName != p.FirstName)
            {
                wrt.WriteAttributeString("nn", p.NickName); 
            }
            // Gender is written as "M" or "F". LoadData reads anything other than "M"/"m" as
            // female, so both values round-trip.
            wrt.WriteAttributeString("g", p.IsMale?"M":"F");
            if ((p.GenNo != null) && (p.GenNo.Length > 0)) {
                wrt.WriteAttributeString("gen", p.GenNo);
            }
            if (p.FatherId > 0) {
                wrt.WriteAttributeString("fid", p.FatherId.ToString());
            }
            if (p.MotherId > 0) {
                wrt.WriteAttributeString("mid", p.MotherId.ToString());
            }
            if (p.ChildNo > 0) {
                wrt.WriteAttributeString("cn", p.ChildNo.ToString());
            }
            
            if (p.DateOfBirthStr.Length > 0) {
                wrt.WriteAttributeString("dob", p.DateOfBirthStr);
            } if (p.PlaceOfBirth.Length > 0) {
                wrt.WriteAttributeString("pob", p.PlaceOfBirth);                
            }
            if (p.DateOfChristeningStr.Length > 0) {
                wrt.WriteAttributeString("doc", p.DateOfChristeningStr);
            }  if (p.PlaceOfChristening.Length > 0) {
                    wrt.WriteAttributeString("poc", p.PlaceOfChristening);          
                
            }
            if (p.DateOfDeathStr.Length > 0) {
                wrt.WriteAttributeString("dod", p.DateOfDeathStr);
            }  if (p.PlaceOfDeath.Length > 0) {
                wrt.WriteAttributeString("pod", p.PlaceOfDeath);         
                
            }
            if (p.IsFavourite)
            {
                wrt.WriteAttributeString("if", "true");
            }
            wrt.WriteAttributeString("ts", p.TS);
            if (p.History.Length>0) {
                wrt.WriteElementString("his", p.History);
            }
            // Notes and photos go out as child elements after the attributes. LoadData's subtree
            // pass reads them back into the same person.
            if (p.Notes.Count > 0) {
                WritePersonNotes(wrt, p);
            }
            if (p.Photos.Count > 0) {
                WritePersonPhotos(wrt, p);
            }
            
            
            //end person
            wrt.WriteEndElement();
        }
        
        private void WritePersonNotes(XmlTextWriter wrt, Person p) {
            foreach (Note n in p.Notes) {
                wrt.WriteStartElement("n");
                wrt.WriteAttributeString("t", n.Type.ToString());
                wrt.WriteAttributeString("ts", n.TS);
                wrt.WriteString(n.Text);
                wrt.WriteEndElement();
            }
        }
        /// <summary>
        /// Photos have no separate section in the file; each one is stored once under every person
        /// that lists it, keyed by src. On reload GetOrInsertPhoto merges them again by src.
        /// </summary>
        private void WritePersonPhotos(XmlTextWriter wrt, Person p)
        {
            foreach (Photo ph in p.Photos)
            {
                wrt.WriteStartElement("img");
                wrt.WriteAttributeString("src", ph.Source);
                wrt.WriteString(ph.Description);
                wrt.WriteEndElement();
            }
        }

        /// <summary>
        /// mno, hid and wid are always written, even when 0, so LoadData's required-partner check
        /// passes for every saved marriage.
        /// </summary>
        private void WriteMarriage(XmlTextWriter wrt, Marriage m) {
                wrt.WriteStartElement("m");
                wrt.WriteAttributeString("id", m.Id.ToString());  
            
                wrt.WriteAttributeString("mno", m.MarriageNo.ToString());
                wrt.WriteAttributeString("hid", m.HusbandId.ToString());
                wrt.WriteAttributeString("wid", m.WifeId.ToString());
                
                if (m.DateOfMarriageStr.Length > 0) {
                    wrt.WriteAttributeString("dom", m.DateOfMarriageStr);
                }
                if (m.PlaceOfMarriage.Length > 0) {
                    wrt.WriteAttributeString("pom", m.PlaceOfMarriage);
                }
                if (m.DateOfDivorceStr.Length > 0) {
                    wrt.WriteAttributeString("dodi", m.DateOfDivorceStr);
                }
                if (m.PlaceOfDivorce.Length > 0) {
                    wrt.WriteAttributeString("podi", m.PlaceOfDivorce);                
                }
                wrt.WriteAttributeString("ts", m.TS);
            //end marriage
                wrt.WriteEndElement();
        }
        #region lazy loading
        /// <summary>
        /// Called by a Person when its Father is first needed. It finds the child by id and sets
        /// Father to the person whose id equals FatherId, or to null when there is no such person.
        /// </summary>
        void p_LazyLoadFather(int childId)
        {
            Person child = DataContainer.Persons.Where(pe => (pe.Id == childId)).FirstOrDefault();
            if ((child != null) && (child.FatherId > 0)) { 
                child.Father = DataContainer.Persons.Where(f=>(f.Id==child.FatherId)).FirstOrDefault();
            }
        }

        /// <summary>
        /// Works like p_LazyLoadFather but uses MotherId. A MotherId of 0 leaves Mother untouched.
        /// </summary>
        void p_LazyLoadMother(int childId)
        {
            Person child = DataContainer.Persons.Where(pe => (pe.Id == childId)).FirstOrDefault();
            if ((child != null) && (child.MotherId > 0))
            { 
                child.Mother = DataContainer.Persons.Where(f => (f.Id == child.MotherId)).FirstOrDefault();
            }
        }

        /// <summary>
        /// Resolves Husband and Wife from their ids. A partner id with no matching person gives
        /// null, and a marriage id not in the container does nothing.
        /// </summary>
        void m_LazyLoadMarriageParthers(int marriageId)
        {
            Marriage m = DataContainer.Marriages.Where(ma=>(ma.Id==marriageId)).FirstOrDefault();
            if (m != null) {
                if (m.HusbandId>0) {
                    m.Husband = DataContainer.Persons.Where(p=>(p.Id==m.HusbandId)).FirstOrDefault();
                }
                if (m.WifeId > 0)
                {
                    m.Wife = DataContainer.Persons.Where(p => (p.Id == m.WifeId)).FirstOrDefault();
                }
             }
           
        }
        #endregion

        /// <summary>
        /// A marriage is added only when no stored marriage has the same husband, wife and marriage
        /// number; otherwise the call does nothing. Any id on the incoming object is replaced by
        /// the highest stored id plus one, so ids 1, 2 and 6 lead to 7.
        /// </summary>
        internal void AddMarriageByPartnerIDs(Marriage m) {
            if (DataContainer.Marriages.Where
                (mtmp => (mtmp.HusbandId == m.HusbandId) &&
                (mtmp.WifeId == m.WifeId) &&
                (mtmp.MarriageNo == m.MarriageNo))
                .Count() == 0
                )
            {
                int id = 1;
                if (DataContainer.Marriages.Count > 0)
                {
                    id = DataContainer.Marriages.Max(ma => ma.Id) + 1;
                }
                m.Id = id;
                m.LazyLoadMarriageParthers += new LazyLoadMarriageParthersDelegate(m_LazyLoadMarriageParthers);
                DataContainer.Marriages.Add(m);
                LogChange();
            }
        }

        /// <summary>
        /// Only the list entry is removed. Persons that were partners in the marriage are not
        /// changed.
        /// </summary>
        internal void DeleteMarriage(Marriage huwelik)
        {
            if (huwelik != null)
            {
                DataContainer.Marriages.Remove(huwelik);
                
            }
        }

        /// <summary>
        /// The caller's Id is overwritten with the highest stored id plus one, or 1 for an empty
        /// store. Ids 1, 2 and 7 give 8, so gaps left by deletions are never filled.
        /// </summary>
        public void AddPerson(Person p)
        {
            int id = 1;
            if(DataContainer.Persons.Count>0){
                id = DataContainer.Persons.Max(ma => ma.Id) + 1;
            }
            p.Id = id;
            p.LazyLoadFather += new LazyLoadParentDelegate(p_LazyLoadFather);
            p.LazyLoadMother += new LazyLoadParentDelegate(p_LazyLoadMother);
            DataContainer.Persons.Add(p);
            LogChange();
        }

        public Person GetPersonById(int id)
        {
            return DataContainer.Persons.Where(pe => (pe.Id == id)).FirstOrDefault();
        }

    

        /// <summary>
        /// Matching is case-insensitive on "FirstName Surname". With fts true the text may appear
        /// anywhere in the full name, and with fts false it must be at the start. For example,
        /// "john sm" with fts false matches "John Smith". An empty name returns an empty list.
        /// </summary>
        public List<Person> FindPersonByName(string name, bool fts)
        {
            return DataContainer.Persons.Where(p => (name.Length > 0) &&
                (
                    (fts && (((p.FirstName + " " + p.Surname).ToUpper().Contains(name.ToUpper())))) ||
                    (!fts && ((p.FirstName + " " + p.Surname).ToUpper().StartsWith(name.ToUpper())))
                )
                ).OrderBy(p=>p.FirstName).ThenBy(p=>p.Surname).ToList();
        }

        public List<Person> GetChildren(int id) {
            return Globals.Children(GetPersonById(id));
        }
        /// <summary>
        /// A father's children are matched by FatherId and a mother's by MotherId. They are ordered
        /// by child number, then by date of birth.
        /// </summary>
        public List<Person> GetChildren(Person p) {
            // A null person gives an empty list rather than null.
            List<Person> retVal = new List<Person>();
            if(p!=null){
                if (p.IsMale) {
                    retVal.AddRange(DataContainer.Persons.Where(c=>(c.FatherId==p.Id)).OrderBy(c=>c.ChildNo).ThenBy(c=>c.DateOfBirth).ToArray());
                } else {
                    retVal.AddRange(DataContainer.Persons.Where(c => (c.MotherId == p.Id)).OrderBy(c => c.ChildNo).ThenBy(c => c.DateOfBirth).ToArray());
                }
            }
            return retVal;
        }

        /// <summary>
        /// This and the following queries read the container of Globals.GFDBDatabase, not this
        /// instance's own container.
        /// </summary>
        public List<Person> GetFavourites()
        {
            return Globals.GFDBDatabase.DataContainer.Persons.Where(p => p.IsFavourite).OrderBy(p => p.ToString()).ToList();
        }
        public List<Person> GetLast100PersonsChanged()
        {
            // Sorts all persons by TS in descending order and keeps at most the first 100.
            return Globals.GFDBDatabase.DataContainer.Persons.OrderByDescending(p => p.TS).Take(100).ToList();            
        }

        public List<Person> GetAllMen()
        {
            return Globals.GFDBDatabase.DataContainer.Persons.Where(p => p.IsMale).ToList();
        }

        public List<Person> GetAllWomen()
        {
            return Globals.GFDBDatabase.DataContainer.Persons.Where(p => !p.IsMale).ToList();
        }

        public List<Person> GetAllFathers()
        {
            // Father is resolved lazily. A FatherId that has no matching person yields null, which
            // is left out.
            return Globals.GFDBDatabase.DataContainer.Persons.Where(p => (p.FatherId > 0)).Select(p => p.Father).Where(p => p != null).GroupBy(p=>p.Id).Select(g=>g.First()).ToList();
        }
        public List<Person> GetAllProgenitors()
        {
            return Globals.GFDBDatabase.DataContainer.Persons.Where(p => p.IsProgenitor).ToList();
        }
        public List<Person> GetAllPersonsWithNoFather()
        {
            // Only FatherId 0 counts as having no father. An id that points to a missing person
            // does not.
            return Globals.GFDBDatabase.DataContainer.Persons.Where(p => (p.FatherId==0)).ToList();
        }
        /// <summary>
        /// Each call adds the person, then partners when requested, then recursive results for each
        /// child. With generations 2 the list holds the person, the children and the grandchildren.
        /// 0 returns only the person. Any negative value never reaches 0 when decremented, so the
        /// tree is walked without limit. Duplicates are not removed.
        /// </summary>
        public List<Person> GetAllDescendants(Person person, int generations, bool addMarriagePartners)
        {
            List<Person> ants = new List<Person>();
            ants.Add(person);
            if ((generations > 0) || (generations <= -1))
            {

                if (addMarriagePartners)
                {
                    foreach (Marriage m in Globals.Marriages(person))
                    {
                        if (m.HusbandId == person.Id)
                        {
                            ants.Add(m.Wife);
                        }
                        else if (m.WifeId == person.Id)
                        {
                            ants.Add(m.Husband);
                        }
                    }
                }

                // Children come from GetChildren, so a man's line follows FatherId and a woman's
                // line follows MotherId.
                foreach (Person d in GetChildren(person))
                {
                    ants.AddRange(GetAllDescendants(d, generations - 1, addMarriagePartners).ToArray());
                }
            }
            return ants;
        }

        /// <summary>
        /// Walks up through Father and Mother with the same generations rule as GetAllDescendants.
        /// Unlike that method, it drops any returned person whose id is already in the list, so a
        /// shared ancestor reached through both parents appears once.
        /// </summary>
        public List<Person> GetAllAncestors(Person person, int generations, bool addMarriagePartners) {
            List<Person> ancestors = new List<Person>();
            ancestors.Add(person);
            
            if ((generations > 0) || (generations <= -1))
            {

                if (addMarriagePartners)
                {
                    foreach(Marriage m in Globals.Marriages(person)){
                        if(m.HusbandId==person.Id) {
                            ancestors.Add(m.Wife);
                        } else if(m.WifeId==person.Id) {
                             ancestors.Add(m.Husband);
                        }
                    }
                }
            
                if (person.FatherId > 0)
                {
                    // The Father property triggers the lazy loader when needed. The filter
                    // compares ids against the list built so far.
                    ancestors.AddRange(GetAllAncestors(person.Father, generations - 1, addMarriagePartners).Where(p=>!(ancestors.Exists(a=>a.Id==p.Id))).ToArray());
                }
                if (person.MotherId > 0)
                {
                    ancestors.AddRange(GetAllAncestors(person.Mother, generations - 1, addMarriagePartners).Where(p => !(ancestors.Exists(a => a.Id == p.Id))).ToArray());
                }
            }
            return ancestors;
        }

        /// <summary>
        /// Only the person's list entry is removed. Marriages and children that refer to this id
        /// keep their references.
        /// </summary>
        internal void DeletePerson(Person person)
        {
            if (person != null)
            {
                DataContainer.Persons.Remove(person);
            }
        }

        /// <summary>
        /// Builds a dotted generation number by following fathers only. A progenitor with code
        /// "a1." yields "a1.". His child with ChildNo 3 takes the first letter of the last segment
        /// ('a'), moves it one ASCII step to 'b', and yields "a1.b3.". That child's child with
        /// ChildNo 2 yields "a1.b3.c2.". If no progenitor is reached, or an exception occurs, the
        /// result is "".
        /// </summary>
        internal string GenerateGenNo(Person person)
        {
            string retVal = "";
            if (person != null) {
                try
                {
                    if ((person.IsProgenitor)) {
                       
                        // The check is case-sensitive. A code such as "a1" is returned with one
                        // trailing dot added.
                        if ((person.ProgenitorCode != null) &&(person.ProgenitorCode.StartsWith("a"))){
                           
                            return string.Concat(person.ProgenitorCode.TrimEnd('.'), ".");
                        } else {
                            // A progenitor without an "a" code but with a GenNo has that GenNo
                            // plus a dot written into ProgenitorCode. A progenitor with neither
                            // gets "a1.". Either way, the person object is changed as a side
                            // effect.
                            if ((person.GenNo != null) && (person.GenNo.Length > 0)) {
                                person.ProgenitorCode = string.Concat
                                    (person.GenNo.TrimEnd('.'), ".");
                                return string.Concat
                                    (person.ProgenitorCode.TrimEnd('.'), ".");
                            }
                            person.ProgenitorCode = "a1.";
                            return "a1.";
                        }
                    }
                    else if (person.Father != null) {
                        // The father's number is built recursively all the way up to the
                        // progenitor. Each generation repeats the whole chain, so cost grows with
                        // depth.
                        string fatherGenNo = GenerateGenNo(person.Father);
                        if (fatherGenNo.Length == 0) {
                            return "";
                        }
                        
                        string[] aGens = fatherGenNo.TrimEnd('.').Split('.');
                        char lastChar = (aGens[aGens.Length - 1].ToCharArray())[0];
                        byte newByte = System.Text.Encoding.ASCII.GetBytes(new char[] { lastChar })[0];
                        newByte = (byte)(newByte + 1);
                        fatherGenNo = string.Concat(fatherGenNo,
                            System.Text.Encoding.ASCII.GetChars(new byte[] { newByte })[0].ToString()
                            ,person.ChildNo.ToString(),".");
                        
                        return fatherGenNo;
                    }
                    else {
                        retVal = "";
                    }
                }
                catch
                {
                    
                }
            }
            return retVal;
        }

        /// <summary>
        /// Used to give every descendant a fresh GenNo from a progenitor's current code. It runs
        /// only when the person is a progenitor with a code and has at least one child.
        /// </summary>
        internal void ProgenitorCodeResetAllDescendends(Person progenitor)
        {
            if (progenitor.IsProgenitor && (progenitor.ProgenitorCode != null) && (Globals.Children(progenitor) != null) && (Globals.Children(progenitor).Count > 0))
            {
                foreach (Person child in Globals.Children( progenitor)) {
                    ProgenitorCodeResetAllDescendend(child);
                }
            }
        }

        /// <summary>
        /// Each child, male or female, gets a new GenNo. The walk continues only through males,
        /// which matches GenerateGenNo following fathers.
        /// </summary>
        private void ProgenitorCodeResetAllDescendend(Person child) {
            child.GenNo = GenerateGenNo(child);
            if (child.IsMale && (Globals.Children(child).Count > 0)) {
                foreach (Person c in Globals.Children(child)) {
                    ProgenitorCodeResetAllDescendend(c);
                }
            }
        }

        /// <summary>
        /// Photos are looked up by Source first, so the same src always returns the existing Photo.
        /// A new photo uses idStr when it parses as an integer. Otherwise it gets the highest photo
        /// id plus one, so ids 1 and 4 lead to 5. Only a new photo calls LogChange.
        /// </summary>
        internal Photo GetOrInsertPhoto(string idStr, string src, string description)
        {
            Photo ph = DataContainer.Photos.Where(p => (p.Source == src)).FirstOrDefault();
            if (ph !=null) {
                return ph;
            }
            int id = 1;
            if ((idStr == null) || (idStr.Length == 0) || (!int.TryParse(idStr, out id)))
            {
                id = 1;
                if (DataContainer.Photos.Count>0) {
                    id = DataContainer.Photos.Max(pho => pho.Id) + 1;
                }
                
            }
            ph = new Photo() { Id = id, Source = src, Description = description };
            DataContainer.Photos.Add(ph);
            LogChange();
            return ph;
        }

        internal Photo GetPhotoByID(int id)
        {
            return DataContainer.Photos.Where(ph => (ph.Id == id)).FirstOrDefault();
        }

        /// <summary>
        /// Every person's reference to the photo, matched by Id, is removed before the photo leaves
        /// the container.
        /// </summary>
        internal void DeletePhoto(Photo photo)
        {
            foreach (Person p in DataContainer.Persons.Where(pe => pe.Photos.Exists(ph => (ph.Id == photo.Id)))) { 
                 p.Photos.RemoveAll(ph=>(ph.Id==photo.Id));
            }
            DataContainer.Photos.Remove(photo);

        }

        /// <summary>
        /// Lists the persons whose Photos contain a photo with the same Id, sorted by their
        /// ToString text.
        /// </summary>
        internal List<Person> GetPhotoPersons(Photo photo)
        {
            List<Person> retVal = new List<Person>();
            retVal.AddRange(DataContainer.Persons.Where(
                    delegate(Person pe)
                    {
                        return pe.Photos.Exists(ph => (ph.Id == photo.Id));
                    }
                ).OrderBy(pe=>pe.ToString()
                ).ToArray());
            return retVal;
        }

        /// <summary>
        /// Matches on FileName, not Source. The first match is returned, or null if none.
        /// </summary>
        internal Photo GetPhotoByName(string name)
        {
            return  DataContainer.Photos.Where(ph => (ph.FileName == name)).FirstOrDefault();
        }
    }

   
}
