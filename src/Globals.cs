/*
 * Holds application-wide state and helpers: the open GFDBDatabase, the main form and the
 * recent-database list. It also has file operations that open, create, save and close the database
 * using the path kept in Settings. The file methods catch any exception, show it in a message box
 * and report success as a bool, so callers check the return value instead of catching. Formatting
 * helpers turn nullable values, timestamps and place/date pairs into display text. The Person
 * extension methods query the open database's DataContainer, so LoadDatabase must have succeeded
 * before they are called.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using ZalsaVel.Genealogy.Properties;
using System.Xml.Linq;
using System.Linq;

namespace ZalsaVel.Genealogy
{
  static class Globals
  {
    private const string recentPersonFileName = "GenDBRecentPersons.xml";
    /// <summary>
    /// Shared by every method below that reads or saves data; it stays null until LoadDatabase
    /// succeeds, and the Person extensions read it without checking.
    /// </summary>
    internal static ZalsaVel.Genealogy.DataAccess.GFDBDatabase GFDBDatabase = null;
    private static System.Threading.Thread ms_oThread = null;
    internal static MainForm MainForm = null;
    internal static RecentDatabases RecentData;

    /// <summary>
    /// Check if database set in settings is a valid file
    /// </summary>
    internal static bool IsDBValid()
    {
      // Applies the same test that LoadDatabase repeats before it constructs the database.
      return Settings.Default.DataBaseFilePath != null && File.Exists(Settings.Default.DataBaseFilePath);
    }
    /// <summary>
    /// Checks if Photo directory is Valid
    /// </summary>
    internal static bool IsDBPhotoDir()
    {
      return Settings.Default.PhotoDirectory != null && Directory.Exists(Settings.Default.PhotoDirectory);
    }

    /// <summary>
    /// Create a new database and write the contents to a file
    /// </summary>
    /// <param name="newDataBasePath">file to write to</param>
    internal static bool CreateAndSaveNewDatabase(string newDataBasePath)
    {
      bool result = false;
      try
      {
        // The new store is written to disk but not assigned to Globals.GFDBDatabase, so it must be
        // opened through LoadDatabase before it can be used.
        ZalsaVel.Genealogy.DataAccess.GFDBDatabase newDb = new ZalsaVel.Genealogy.DataAccess.GFDBDatabase();
        newDb.SaveDataStore(newDataBasePath);
        result = true;
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      return result;
    }

    /// <summary>
    /// Load a database from a file
    /// </summary>
    internal static bool LoadDatabase()
    {
      bool result = false;
      try
      {
        // A missing or nonexistent path returns false without any message, while an exception from
        // the constructor is shown in full with its stack trace.
        if (Settings.Default.DataBaseFilePath != null &&
            File.Exists(Settings.Default.DataBaseFilePath))
        {
          // Assigned only after the constructor returns, so a failed load leaves any previously
          // open database in place.
          Globals.GFDBDatabase = new ZalsaVel.Genealogy.DataAccess.GFDBDatabase(Settings.Default.DataBaseFilePath);
          result = true;
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        result = false;
      }

      return result;
    }

    /// <summary>
    /// Save the database to a file
    /// </summary>
    internal static bool SaveDatabase()
    {
      bool result = true;
      try
      {
        // With no open database the method returns false and shows nothing.
        if (Globals.GFDBDatabase != null)
        {
          Globals.GFDBDatabase.SaveDataStore();
        }
        else
        {
          result = false;
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        result = false;
      }
      return result;
    }

    /// <summary>
    /// Writes the open database through the overload of SaveDataStore that takes a path, and shows
    /// any error with full detail before returning false.
    /// </summary>
    internal static bool SaveDatabaseAs(string newDataBasePath)
    {
      bool result = false;
      try
      {
        Globals.GFDBDatabase.SaveDataStore(newDataBasePath);
        result = true;
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      return result;
    }

    internal static void CloseDatabase()
    {
      if (Globals.GFDBDatabase != null)
        Globals.GFDBDatabase.Close();
    }

    /// <summary>
    /// The N overloads turn a possibly null value into display text and give an empty string for
    /// null, e.g. N((int?)5) is "5" and N((int?)null) is "". The two-argument object form lets the
    /// caller choose the fallback text.
    /// </summary>
    public static string N(int? anyVal)
    {
      if (anyVal.HasValue)
        return anyVal.Value.ToString();
      else
        return "";
    }
    public static string N(byte? anyVal)
    {
      if (anyVal.HasValue)
        return anyVal.Value.ToString();
      else
        return "";
    }
    public static string N(short? anyVal)
    {
      if (anyVal.HasValue)
        return anyVal.Value.ToString();
      else
        return "";
    }
    public static string N(object anyVal)
    {
      if (anyVal != null)
        return anyVal.ToString();
      else
        return "";
    }
    public static string N(object anyVal, string defaultVal)
    {
      if (anyVal != null)
        return anyVal.ToString();
      else
        return defaultVal;
    }

    public static string ToDTTM(DateTime dttm)
    {
      // Year-month-day with 24-hour time and no fractional seconds, the same pattern the
      // recent-list classes use for their ts attributes.
      return dttm.ToString("yyyy-MM-dd HH:mm:ss");
    }
    /// <summary>
    /// Concatinates Place and Date strings into one
    /// </summary>
    /// <param name="place">Place</param>
    /// <param name="date">Date</param>
    public static string ToPlaceAndDate(string place, GenDate date)
    {
      // The place is followed by a space and then the date text: place "Bergen" with date text
      // "1900" gives "Bergen 1900", a place alone keeps its trailing space as "Bergen ", and two
      // empty parts give an empty string.
      StringBuilder sb = new StringBuilder();
      string sDate = date.ToString();
      if (place.Length > 0 || sDate.Length > 0)
      {
        if (place.Length > 0)
        {
          sb.Append(place + " ");
        }
        if (sDate.Length > 0)
        {
          sb.Append(sDate);
        }
      }
      return sb.ToString();
    }
    
    /// <summary>
    /// Returns the last index of search2 that lies before the first case-insensitive match of
    /// search1, or -1 if either is not found there. For s = "a-b-c:d", ":" is at 5, the prefix is
    /// "a-b-c", and "-" gives 3. The search for search2 uses the default LastIndexOf comparison,
    /// which is case-sensitive.
    /// </summary>
    public static int FindFirstBefore(this string s, string search1, string search2)
    {
      int first1 = s.IndexOf(search1, StringComparison.CurrentCultureIgnoreCase);
      if (first1 > -1)
      {
        return s.Substring(0, first1).LastIndexOf(search2);
      }
      return -1;
    }
    #region Folder Helpers

    internal static string GetApplicationDataDirectory()
    {
      string paths = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
      // Only builds the path under the user's roaming application data folder; it does not create
      // the directory.
      return Path.Combine(paths, @"ZalsaVel\GenDB");
    }

    #endregion

    #region Person Family Extensions

    /// <summary>
    /// Marriages where the person is husband come first, then those where the person is wife; a
    /// null person gives an empty list.
    /// </summary>
    internal static List<Marriage> Marriages(this Person p)
    {
      List<Marriage> result = new List<Marriage>();
      if (p != null)
      {
        result.AddRange(Globals.GFDBDatabase.DataContainer.Marriages.Where(m => m.HusbandId == p.Id).ToList());
        result.AddRange(Globals.GFDBDatabase.DataContainer.Marriages.Where(m => m.WifeId == p.Id).ToList());
      }
      return result;
    }
    internal static List<Person> Children(this Person p)
    {
      List<Person> result = new List<Person>();
      if (p != null)
      {
        // Children found through the father link come before those found through the mother link.
        result.AddRange(Globals.GFDBDatabase.DataContainer.Persons.Where(c => c.FatherId == p.Id).ToList());
        result.AddRange(Globals.GFDBDatabase.DataContainer.Persons.Where(c => c.MotherId == p.Id).ToList());
      }
      return result;
    }
    internal static List<Person> Sons(this Person p)
    {
      List<Person> result = new List<Person>();
      if (p != null)
      {
        // Same two-pass search as Children, keeping only persons whose IsMale is true.
        result.AddRange(Globals.GFDBDatabase.DataContainer.Persons.Where(c => c.FatherId == p.Id && c.IsMale).ToList());
        result.AddRange(Globals.GFDBDatabase.DataContainer.Persons.Where(c => c.MotherId == p.Id && c.IsMale).ToList());
      }
      return result;
    }
    internal static List<Person> Daughers(this Person p)
    {
      List<Person> result = new List<Person>();
      if (p != null)
      {
        // Keeps every child whose IsMale is false.
        result.AddRange(Globals.GFDBDatabase.DataContainer.Persons.Where(c => c.FatherId == p.Id && !c.IsMale).ToList());
        result.AddRange(Globals.GFDBDatabase.DataContainer.Persons.Where(c => c.MotherId == p.Id && !c.IsMale).ToList());
      }
      return result;
    }
    #endregion
    internal static string LastSplashPhoto = "";
  }
}
