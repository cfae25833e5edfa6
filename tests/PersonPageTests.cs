/*
 * Writes a page for every person, through CDGenerator.CreatePersonFile, and checks the links and
 * sections on them. These cover parents, the ancestor chart, marriages, children, history, photos
 * and descendants. Unknown relatives (id 0) and deleted ones (an id that names no person) must
 * give empty names or hidden sections rather than errors.
 */
using Xunit;

namespace ZalsaVel.Genealogy.Tests
{
    public class PersonPageTests
    {
        /// <summary>
        /// Each call uses a new folder and a fresh load, so pages from an earlier test never show
        /// up.
        /// </summary>
        private static string ExportPersons(string xml = Family.Xml)
        {
            string root = Family.NewFolder();
            CDGenerator generator = new CDGenerator(root);
            foreach (Person p in Family.Load(xml).DataContainer.Persons)
                generator.CreatePersonFile(p);
            return root;
        }

        [Fact]
        public void PersonPagesLinkParentsAncestorsMarriagesChildrenAndPhotos()
        {
            string root = ExportPersons();

            string grandchild = Family.Page(root, "persone", "1", "2", "123p.htm");
            Assert.Contains("<TITLE>Jan Hendrik Botha</TITLE>", grandchild);
            Assert.Contains("<TD><A href=\"../../3/0/3p.htm\">Pieter Botha</A></TD>", grandchild);
            // Known ancestors are shown in DIVs styled "display:", while a missing ancestor's DIV
            // is styled "display:none;" and still holds its unreplaced template token, such as
            // {vvvIDMajor}.
            Assert.Contains("<DIV style=\"display:\"><A href=\"../../1/0/1p.htm\">Jan Botha</A></DIV>", grandchild);
            Assert.Contains("<DIV style=\"display:none;\"><A href=\"../../{vvvIDMajor}", grandchild);

            string father = Family.Page(root, "persone", "3", "0", "3p.htm");
            // A marriage row holds the number, spouse, year, place and an end note; "geskei 1910"
            // comes from the marriage's dodi.
            Assert.Contains("<TD>1</TD><TD><A href=\"../../4/0/4p.htm\">Anna Steyn</A></TD><TD>1904&nbsp;</TD><TD>Paarl&nbsp;</TD><TD>geskei 1910</TD>", father);
            // The second marriage has no divorce, so its end note comes from the wife's dod
            // instead.
            Assert.Contains("<A href=\"../../5/0/5p.htm\">Marié Smit</A></TD><TD>1912&nbsp;</TD><TD>Wellington&nbsp;</TD><TD>sterf 1930</TD>", father);
            Assert.Contains("<TD><A href=\"../../1/2/123p.htm\">Jan Hendrik Botha</A></TD><TD>Manlik</TD><TD>1905&nbsp;</TD><TD><A href=\"../../4/0/4p.htm\">Anna Steyn</A></TD>", father);
            // The CR LF pair in History is written as <br/>.
            Assert.Contains("<P>Boer op Paarl.<br/>Later na Wellington.</P>", father);
            // Three levels up from persone/3/0 reaches the root, where the fotos folder lives.
            Assert.Contains("<IMG src=\"../../../fotos/familie.jpg\"", father);
            Assert.Contains("Die familie<BR/>Persone op die foto:<BR/><A href=\"../../1/2/123p.htm\">Jan Hendrik Botha</A><BR/><A href=\"../../3/0/3p.htm\">Pieter Botha</A><BR/>", father);
            Assert.Contains("<H3 style=\"display:\">Foto's</H3>", father);

            string progenitor = Family.Page(root, "persone", "1", "0", "1p.htm");
            // Descendants are indented four &nbsp; per generation: four for a child, eight for a
            // grandchild.
            Assert.Contains("&nbsp;&nbsp;&nbsp;&nbsp;<A href=\"../../3/0/3p.htm\">Pieter Botha</A> a1.b1 (man)<BR/>", progenitor);
            Assert.Contains("&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<A href=\"../../1/2/123p.htm\">Jan Hendrik Botha</A> a1.b1.c1 (man)<BR/>", progenitor);
            Assert.Contains("<H3 style=\"display:\">Nageslagte</H3>", progenitor);
        }

        [Fact]
        public void PersonWithoutParentsHidesAncestorsAndShowsUnknownOtherParent()
        {
            string root = ExportPersons();

            string progenitor = Family.Page(root, "persone", "1", "0", "1p.htm");
            // Person 1 has no parents, so the ancestors heading is hidden and neither the chart
            // table nor its name placeholder is written.
            Assert.Contains("<H3 style=\"display:none\">Voorgeslagte</H3>", progenitor);
            Assert.DoesNotContain("{PersoonNaam}", progenitor);
            Assert.DoesNotContain("<TABLE border=1 cellspacing=0 cellpadding=3><TR><TD rowspan=8", progenitor);
            Assert.Contains("<TR><TD>&nbsp;</TD><TD>&nbsp;</TD></TR>", progenitor);
            // Person 9 names a father but no mother, so the other-parent cell reads "Onbekend".
            Assert.Contains("<A href=\"../../9/0/9p.htm\">Klaas Botha</A></TD><TD>Manlik</TD><TD>1884&nbsp;</TD><TD>Onbekend</TD>", progenitor);
            // Person 1 has no photo, so the photos heading is hidden.
            Assert.Contains("<H3 style=\"display:none\">Foto's</H3>", progenitor);
        }

        [Fact]
        public void UnknownAndDeletedRelativesAreLeftEmpty()
        {
            // In this fixture, person 3's mother (52) and person 1's parents (50, 51) name nobody.
            string root = ExportPersons(Family.MissingRelativesXml);

            // Koos's chart stops where a grandparent is missing.
            string koos = Family.Page(root, "persone", "4", "0", "4p.htm");
            // Koos's father 3 and grandfather 1 are shown, while the grandmother 52 and the
            // great-grandparent slots behind person 1 stay hidden.
            Assert.Contains("<DIV style=\"display:\"><A href=\"../../1/0/1p.htm\">Jan Smit</A></DIV>", koos);
            Assert.Contains("<DIV style=\"display:none;\"><A href=\"../../{vmIDMajor}", koos);
            Assert.Contains("<DIV style=\"display:none;\"><A href=\"../../{vvvIDMajor}", koos);

            // A marriage with no wife, or with a deleted one, gets an empty name and no note.
            string jan = Family.Page(root, "persone", "1", "0", "1p.htm");
            // A wife id of 0 still gives a link, 0/0/0p.htm, but with no name, and the place and
            // end cells are left as &nbsp;.
            Assert.Contains("<TD>1</TD><TD><A href=\"../../0/0/0p.htm\"></A></TD><TD>1875&nbsp;</TD><TD>&nbsp;</TD><TD>&nbsp;</TD>", jan);
            Assert.Contains("<A href=\"../../5/2/52p.htm\"></A></TD><TD>1878&nbsp;</TD><TD>&nbsp;</TD><TD>&nbsp;</TD>", jan);

            // Bettie's deleted father is an unknown other parent on her mother's page.
            string sarie = Family.Page(root, "persone", "2", "0", "2p.htm");
            // Husband id 77 names nobody, but his link is still built from the digits, as
            // 7/7/77p.htm.
            Assert.Contains("<A href=\"../../7/7/77p.htm\"></A></TD><TD>1880&nbsp;</TD>", sarie);
            // Father id 53 names nobody, so the other parent reads "Onbekend".
            Assert.Contains("<A href=\"../../6/0/6p.htm\">Bettie Smit</A></TD><TD>Vroulik</TD><TD>1890&nbsp;</TD><TD>Onbekend</TD>", sarie);
        }
    }
}
