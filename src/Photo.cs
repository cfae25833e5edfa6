using System;
using System.Xml.Serialization;
using System.IO;

namespace ZalsaVel.Genealogy
{
  /// <summary>
  /// Photo Reference for a Person
  ///  
  /// Class Photo
  /// Id - optional order for the list of photos
  /// Source path and filename
  /// Description
  /// </summary>
  [Serializable()]
  [XmlType("img")]
  public class Photo
  {
    [XmlAttribute("id")]
    public int Id { get; set; }
    [XmlAttribute("src")]
    public string Source { get; set; }

    [XmlIgnore]
    public string FileName
    {
      get
      {
        // Null or empty Source yields an empty file name rather than an exception from
        // Path.GetFileName.
        if (Source != null && Source.Length > 0)
          return Path.GetFileName(Source);
        else
          return "";
      }
    }
    /// <summary>
    /// Description of Photo
    /// Text of xml photo element
    /// </summary>
    [XmlText]
    public string Description { get; set; }

    /// <summary>
    /// Returns Source as stored, so a photo without a source gives null here.
    /// </summary>
    public override string ToString()
    {
      return Source;
    }
  }
}
