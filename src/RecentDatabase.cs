/*
 * Records one recently opened database file, with its path, a last-use timestamp and the persons
 * recently viewed in it, in the shape XmlSerializer writes.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZalsaVel.Genealogy
{
  [Serializable()]
  public class RecentDatabase
  {
    [XmlAttribute("path")]
    public string Path { get; set; }
    /// <summary>
    /// XmlSerializer calls this by naming convention, so p elements are written only when the list
    /// has entries.
    /// </summary>
    public bool ShouldSerializeRecentPersons()
    {
      return recentPersons.Count > 0;
    }
    [XmlElement("p")]
    public List<RecentPerson> RecentPersons { get { return recentPersons; } }

    /// <summary>
    /// Unparseable text keeps the current value, which starts as the time of construction.
    /// </summary>
    [XmlAttribute("ts")]
    public string TS
    {
      get { return ts.ToString("yyyy-MM-dd HH:mm:ss"); }
      set
      {
        DateTime d;
        if (DateTime.TryParse(value, out d))
          ts = d;
      }
    }
    public void SetTS()
    {
      ts = DateTime.Now;
    }
    public void SetTS(DateTime specifiedTs)
    {
      ts = specifiedTs;
    }
    public void InitializePersons()
    {
      recentPersons = new List<RecentPerson>();
    }
    private List<RecentPerson> recentPersons = new List<RecentPerson>();
    private DateTime ts = DateTime.Now;
  }
}
