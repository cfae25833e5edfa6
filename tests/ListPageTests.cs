/*
 * Checks the index pages the CD export writes for surnames, birth places, birth years and male and
 * female first names. Each list page links to section pages keyed by first letter or year, and
 * those section pages link to person pages. Every test uses a new output folder and a fresh load
 * of the Family fixture, which the generator reads through Globals.
 */
using System.IO;
using System.Linq;
using Xunit;
using ZalsaVel.Genealogy.DataAccess;

namespace ZalsaVel.Genealogy.Tests
{
    public class ListPageTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test writes into a new, empty folder.
        /// </summary>
        private readonly string root = Family.NewFolder();
        private readonly CDGenerator generator;

        public ListPageTests()
        {
            Family.Load();
            generator = new CDGenerator(root);
        }

        /// <summary>
        /// Directory.GetFiles reads only the folder's own files, not its subfolders.
        /// </summary>
        private static string[] AllPages(string folder)
        {
            return Directory.GetFiles(folder).Select(f => File.ReadAllText(f)).ToArray();
        }

        [Fact]
        public void SurnameListLinksToSurnameSections()
        {
            // The list and the section files are written separately; the list's anchors point into
            // files that CreateSurnameFiles makes.
            generator.CreateSurnameList(Globals.GFDBDatabase.DataContainer.Persons);
            generator.CreateSurnameFiles(Globals.GFDBDatabase.DataContainer.Persons);

            string list = Family.Page(root, "vanne", "vannelys.htm");
            // The surname "(Onbekend)" gets its own page under its own name, while every other
            // surname goes to a page named after its lower-cased first letter, for example
            // "b.htm#Botha". Botha counts 5: persons 1, 3, 9, 123 and 124.
            Assert.Contains("<A href=\"(Onbekend).htm\">Onbekende vanne (1)</A>", list);
            Assert.Contains("<TD><A href=\"b.htm#Botha\">Botha (5)</TD>", list);
            Assert.Contains("<TD><A href=\"d.htm#de Villiers\">de Villiers (1)</TD>", list);
            Family.AssertRowsFull(list, 3);

            string b = Family.Page(root, "vanne", "b.htm");
            Assert.Contains("<H3><A name=\"Botha\"></A>Botha</H3>", b);
            // A person's page path comes from the digits of the id: 123 goes to 1/2/123p.htm, and
            // a one-digit id such as 4 goes to 4/0/4p.htm. Each surname row holds a name, a
            // generation number, a birth year and an empty last cell.
            Assert.Contains("<TR><TD><A href=\"../persone/1/2/123p.htm\">Jan Hendrik</A></TD><TD>a1.b1.c1&nbsp;</TD><TD>1905&nbsp;</TD><TD>&nbsp;</TD></TR>", b);
            string unknown = Family.Page(root, "vanne", "(Onbekend).htm");
            Assert.Contains("<A name=\"(Onbekend)\"></A>", unknown);
            Assert.Contains("<A href=\"../persone/1/0/10p.htm\">Hendrik</A>", unknown);
        }

        [Fact]
        public void BirthPlaceListLinksToPlaceSectionsAndLeavesOutUnknownPlaces()
        {
            generator.CreateBirthPlaceList(Globals.GFDBDatabase.DataContainer.Persons);
            generator.CreateBirthPlaceFiles(Globals.GFDBDatabase.DataContainer.Persons);

            string list = Family.Page(root, "gebplekke", "gebpleklys.htm");
            // Paarl counts 3: persons 1, 3 and 4 have that birth place.
            Assert.Contains("<A href=\"p.htm#Paarl\">Paarl (3)</TD>", list);
            Family.AssertRowsFull(list, 2);

            string p = Family.Page(root, "gebplekke", "p.htm");
            Assert.Contains("<H3><A name=\"Paarl\"></A>Paarl</H3>", p);
            Assert.Contains("<TD><A href=\"../persone/4/0/4p.htm\">Anna Steyn&nbsp;</A></TD>", p);
            Assert.All(AllPages(Path.Combine(root, "gebplekke")), page =>
            {
                // Person 9 has no pob and person 10's pob is "(Onbekend)", so neither may appear
                // on any birth place page.
                Assert.DoesNotContain("/9p.htm", page);
                Assert.DoesNotContain("/10p.htm", page);
            });
        }

        [Fact]
        public void BirthYearListGroupsYearsByCenturyAndLeavesOutUnknownYears()
        {
            generator.CreateBirthYearList(Globals.GFDBDatabase.DataContainer.Persons);
            generator.CreateBirthYearFiles(Globals.GFDBDatabase.DataContainer.Persons);

            string list = Family.Page(root, "gebjare", "gebjarelys.htm");
            Assert.Contains("<A href=\"1905.htm\">1905 (1)</TD>", list);
            Family.AssertRowsFull(list, 4);
            // Century headings appear in the list ahead of their years, so 1890 falls before the
            // "1900" heading and 1905 after it.
            int c18 = list.IndexOf("<B>Eeu \"1800\"</B>");
            int c19 = list.IndexOf("<B>Eeu \"1900\"</B>");
            Assert.True(c18 > -1 && c18 < list.IndexOf("1850.htm"));
            Assert.True(list.IndexOf("1890.htm") < c19 && c19 < list.IndexOf("1905.htm"));

            Assert.Contains("<A href=\"../persone/1/2/123p.htm\">Jan Hendrik Botha</A>", Family.Page(root, "gebjare", "1905.htm"));
            string[] pages = AllPages(Path.Combine(root, "gebjare"));
            // The eight distinct known birth years, plus the list page, make 9 files. Person 10
            // has no dob and gets no year page.
            Assert.Equal(9, pages.Length);
            Assert.All(pages, page => Assert.DoesNotContain("/10p.htm", page));
        }

        [Fact]
        public void FirstNameListsKeepMenAndWomenApart()
        {
            // Both calls share one generator. The male flag picks the folder: mansname for true,
            // vrouename for false.
            foreach (bool male in new[] { true, false })
            {
                generator.CreateNamesList(Globals.GFDBDatabase.DataContainer.Persons, male);
                generator.CreateNamesFiles(Globals.GFDBDatabase.DataContainer.Persons, male);
            }

            string men = Family.Page(root, "mansname", "mansname.htm");
            // The whole first-name string "Jan Hendrik" is the key, not just its first word.
            Assert.Contains("<TD align=center><A href=\"j.htm#Jan Hendrik\">Jan Hendrik (1)</TD>", men);
            Assert.DoesNotContain("Anna", men);
            Family.AssertRowsFull(men, 2);
            string j = Family.Page(root, "mansname", "j.htm");
            Assert.Contains("<A name=\"Jan Hendrik\"></A>", j);
            Assert.Contains("<A href=\"../persone/1/2/123p.htm\">Jan Hendrik Botha</A>", j);
            Assert.DoesNotContain("Anna", Family.Page(root, "mansname", "a.htm"));

            string women = Family.Page(root, "vrouename", "vrouename.htm");
            Assert.Contains("<A href=\"a.htm#Anna\">Anna (1)</TD>", women);
            Assert.DoesNotContain("Pieter", women);
            Family.AssertRowsFull(women, 2);
            Assert.Contains("<A href=\"../persone/4/0/4p.htm\">Anna Steyn</A>", Family.Page(root, "vrouename", "a.htm"));
        }

        [Fact]
        public void NamesakesAndChildrenAreListedInCalendarOrder()
        {
            // Loading again replaces Globals.GFDBDatabase, while the generator built in the
            // constructor still writes to the same root.
            GFDBDatabase db = Family.Load(@"<gfdb>
  <p id=""1"" fn=""Jan"" sn=""Smit"" g=""M"" />
  <p id=""2"" fn=""Piet"" sn=""Smit"" g=""M"" fid=""1"" dob=""1880-10-1"" />
  <p id=""3"" fn=""Piet"" sn=""Smit"" g=""M"" fid=""1"" dob=""1880-9-1"" />
</gfdb>");
            generator.CreateSurnameFiles(db.DataContainer.Persons);
            generator.CreatePersonFile(db.GetPersonById(1));

            string s = Family.Page(root, "vanne", "s.htm");
            // Person 3 is born in month 9 and person 2 in month 10 of the same year. As text "10"
            // sorts before "9", so person 3 coming first shows a calendar sort, on the surname
            // page and among the father's children alike.
            Assert.InRange(s.IndexOf("/3/0/3p.htm"), 0, s.IndexOf("/2/0/2p.htm"));
            string jan = Family.Page(root, "persone", "1", "0", "1p.htm");
            Assert.InRange(jan.IndexOf("/3/0/3p.htm"), 0, jan.IndexOf("/2/0/2p.htm"));
        }
    }
}
