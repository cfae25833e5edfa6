/*
 * Keeps the recently opened databases and the one last used, read from and written to XML through
 * SerializationUtils. AddDatabase marks a file as last used and adds it only once. AddPerson then
 * records a viewed person under that last database, so persons are kept only after AddDatabase has
 * run for the open file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using ZalsaVel.Serialization;

namespace ZalsaVel.Genealogy
{
  [Serializable()]
  public class RecentDatabases
  {
    private List<RecentDatabase> recentRecentDatabases = new List<RecentDatabase>();
    [XmlAttribute("last")]
    public string LastDatabase { get; set; }

    public bool ShouldSerializeRecentRecentDatabases()
    {
      return recentRecentDatabases.Count > 0;
    }
    [XmlElement("db")]
    public List<RecentDatabase> RecentRecentDatabases { get { return recentRecentDatabases; } }

    public static RecentDatabases Create()
    {
      return new RecentDatabases();
    }

    public static RecentDatabases Load(string fileName)
    {
      return SerializationUtils.DeserializeXMLFile<RecentDatabases>(fileName);
    }

    public void Save(string fileName)
    {
      SerializationUtils.SerializeXMLToFile(fileName, this);
    }
    public void AddDatabase(string databaseFile)
    {
      this.LastDatabase = databaseFile;
      if (recentRecentDatabases == null)
        recentRecentDatabases = new List<RecentDatabase>();
      // Paths are compared by upper-casing both sides, so paths differing only in letter case
      // count as one entry; an existing entry keeps its old timestamp.
      if (!recentRecentDatabases.Exists(db => db.Path.ToUpper() == databaseFile.ToUpper()))
      {
        recentRecentDatabases.Add(new RecentDatabase() { Path = databaseFile });
      }
    }
    public void AddPerson(Person p)
    {
      if (this.LastDatabase != null && this.LastDatabase.Length > 0)
      {
        // Nothing is recorded when no entry matches LastDatabase.
        RecentDatabase db = recentRecentDatabases.FirstOrDefault(d => d.Path.ToUpper() == this.LastDatabase.ToUpper());
        if (db != null)
        {
          if (db.RecentPersons == null)
            db.InitializePersons();
          RecentPerson rp = db.RecentPersons.FirstOrDefault(pe => pe.Id == p.Id);
          // A new entry takes its timestamp from construction, while a known person gets its name
          // refreshed and its timestamp set to now, so this method never adds a second entry with
          // the same Id.
          if (rp == null)
          {
            rp = new RecentPerson() { Id = p.Id, Name = p.ToString() };
            db.RecentPersons.Add(rp);
          }
          else
          {
            rp.Name = p.ToString();
            rp.SetTS();
          }
        }
      }
    }
  }
}
