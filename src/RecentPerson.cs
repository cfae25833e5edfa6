/*
 * One person viewed in a recent database, stored as id, name and ts attributes; the ts text is
 * written to the second, and unparseable input leaves the previous value in place.
 */
using System;
using System.Xml.Serialization;

namespace ZalsaVel.Genealogy
{
  [Serializable()]
  public class RecentPerson
  {
    [XmlAttribute("id")]
    public int Id { get; set; }
    [XmlAttribute("name")]
    public string Name { get; set; }
    [XmlAttribute("ts")]
    public string TS { 
      get { return ts.ToString("yyyy-MM-dd HH:mm:ss"); } 
      set { 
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
    private DateTime ts = DateTime.Now;
  }
}
