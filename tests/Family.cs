using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;
using ZalsaVel.Genealogy.DataAccess;
using ZalsaVel.Genealogy.Properties;

// The export works on the static Globals.GFDBDatabase, so tests must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZalsaVel.Genealogy.Tests
{
    /// <summary>
    /// Three generations of a family as a .gfdb file, loaded as MainForm loads it.
    /// </summary>
    internal static class Family
    {
        internal const string Xml = @"<?xml version=""1.0"" encoding=""utf-8""?>
<gfdb>
  <p id=""1"" fn=""Jan"" sn=""Botha"" g=""M"" ip=""1"" pc=""a1"" gen=""a1"" dob=""1850-3-12"" pob=""Paarl"" dod=""1920"" pod=""Kaapstad"" />
  <p id=""2"" fn=""Maria Susanna"" sn=""de Villiers"" nn=""Mia"" g=""F"" dob=""1855"" pob=""Stellenbosch"" dod=""1890"" />
  <p id=""3"" fn=""Pieter"" sn=""Botha"" g=""M"" fid=""1"" mid=""2"" cn=""1"" gen=""a1.b1"" dob=""1880-5-1"" pob=""Paarl"">
    <his>Boer op Paarl.&#13;&#10;Later na Wellington.</his>
    <n t=""2"">Kerkregister Paarl</n>
    <img id=""1"" src=""familie.jpg"">Die familie</img>
  </p>
  <p id=""4"" fn=""Anna"" sn=""Steyn"" g=""F"" dob=""1882"" pob=""Paarl"">
    <m id=""3"" mno=""1"" dom=""1904"" pom=""Paarl"" dodi=""1910"" />
  </p>
  <p id=""5"" fn=""Marié"" sn=""Smit"" g=""F"" dob=""1890"" dod=""1930"" />
  <p id=""9"" fn=""Klaas"" sn=""Botha"" g=""M"" fid=""1"" cn=""2"" dob=""1884"" />
  <p id=""123"" fn=""Jan Hendrik"" sn=""Botha"" g=""M"" fid=""3"" mid=""4"" cn=""1"" gen=""a1.b1.c1"" dob=""1905"" pob=""Wellington"">
    <img src=""familie.jpg"">Die familie</img>
  </p>
  <p id=""124"" fn=""Elsa"" sn=""Botha"" g=""F"" fid=""3"" mid=""5"" cn=""2"" dob=""1915"" pob=""Worcester"" />
  <p id=""10"" fn=""Hendrik"" sn=""(Onbekend)"" g=""M"" pob=""(Onbekend)"" />
  <m id=""10"" hid=""1"" wid=""2"" mno=""1"" dom=""1878"" pom=""Paarl"" />
  <m id=""1"" hid=""3"" wid=""4"" mno=""1"" dom=""1904"" pom=""Paarl"" dodi=""1910"" />
  <m id=""11"" hid=""3"" wid=""5"" mno=""2"" dom=""1912"" pom=""Wellington"" />
</gfdb>";

        /// <summary>
        /// Relatives that are unknown (id 0) or were deleted (an id that names no person): Jan's
        /// parents, Piet's mother, Anna's father, Jan's first wife and Sarie's second husband.
        /// Koos comes first, so his chart meets Piet's missing mother before anything else does.
        /// </summary>
        internal const string MissingRelativesXml = @"<gfdb>
  <p id=""4"" fn=""Koos"" sn=""Smit"" g=""M"" fid=""3"" mid=""2"" dob=""1905"" />
  <p id=""1"" fn=""Jan"" sn=""Smit"" g=""M"" fid=""50"" mid=""51"" dob=""1850"" />
  <p id=""2"" fn=""Sarie"" sn=""Smit"" g=""F"" dob=""1852"" />
  <p id=""3"" fn=""Piet"" sn=""Smit"" g=""M"" fid=""1"" mid=""52"" dob=""1880"" />
  <p id=""5"" fn=""Anna"" sn=""Smit"" g=""F"" fid=""53"" mid=""52"" dob=""1882"" />
  <p id=""6"" fn=""Bettie"" sn=""Smit"" g=""F"" fid=""53"" mid=""2"" dob=""1890"" />
  <m id=""1"" hid=""1"" wid=""0"" mno=""1"" dom=""1875"" />
  <m id=""2"" hid=""77"" wid=""2"" mno=""2"" dom=""1880"" />
  <m id=""3"" hid=""1"" wid=""52"" mno=""2"" dom=""1878"" />
</gfdb>";

        internal static string WriteFile(string xml)
        {
            string path = Path.Combine(NewFolder(), "familie.gfdb");
            File.WriteAllText(path, xml);
            return path;
        }

        internal static GFDBDatabase Load(string xml = Xml)
        {
            string path = WriteFile(xml);
            Settings.Default.DataBaseFilePath = path;
            Globals.GFDBDatabase = new GFDBDatabase(path);
            Globals.LoadDatabase();
            return Globals.GFDBDatabase;
        }

        internal static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "cdexport-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// A written page, with its line breaks taken out.
        /// </summary>
        internal static string Page(string root, params string[] parts)
        {
            string path = root;
            foreach (string part in parts)
                path = Path.Combine(path, part);
            return File.ReadAllText(path).Replace("\r", "").Replace("\n", "");
        }

        /// <summary>
        /// Every table row must span the full width, counting a colspan as its width.
        /// </summary>
        internal static void AssertRowsFull(string html, int width)
        {
            MatchCollection rows = Regex.Matches(html, "<TR>(.*?)</TR>");
            Assert.NotEmpty(rows);
            foreach (Match row in rows)
            {
                int cells = 0;
                foreach (Match cell in Regex.Matches(row.Groups[1].Value, "<TD(?: colspan=\"?(\\d+)\"?)?"))
                    cells += cell.Groups[1].Success ? int.Parse(cell.Groups[1].Value) : 1;
                Assert.True(width == cells, row.Value);
            }
        }
    }
}
