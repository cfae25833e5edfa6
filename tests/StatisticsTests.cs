/*
 * Checks the database statistics, top 25 and age difference pages, which are written in Afrikaans
 * and English. The first test works out counts, rankings and escaping from the Family fixture and
 * checks that no {Token} placeholder is left in any page. The second checks that unknown and
 * deleted relatives drop out of the rankings.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace ZalsaVel.Genealogy.Tests
{
    public class StatisticsTests
    {
        [Fact]
        public void StatisticsPagesCountRankAndFillEveryToken()
        {
            string root = Family.NewFolder();
            CDGenerator generator = new CDGenerator(root);
            Family.Load();
            // Each call writes both language versions of its page, as the list at the end shows.
            generator.CreateDatabaseStatistics(Globals.GFDBDatabase);
            generator.CreateTop25Stats(Globals.GFDBDatabase);
            generator.CreateAgeDiffStats(Globals.GFDBDatabase);

            string db = Family.Page(root, "dbstatistieke.htm");
            Assert.Contains("<TD>Persone</TD><TD align=right>9</TD>", db);
            // Men: 5 of 9 is 55.56%. The expected text uses the current culture's
            // ToString("0.00"), so the decimal separator matches whatever the generator writes.
            Assert.Contains("<TD>Mans</TD><TD align=right>5 (" + 55.56.ToString("0.00") + "%)</TD>", db);
            Assert.Contains("<TD>Vroue</TD><TD align=right>4 (" + 44.44.ToString("0.00") + "%)</TD>", db);
            Assert.Contains("<TD>Huwelike</TD><TD align=right>3</TD>", db);
            Assert.Contains("<TD>Unieke vanne</TD><TD align=right>4</TD>", db);
            Assert.Contains("<TD>Unieke plekname</TD><TD align=right>5</TD>", db);
            // Two fathers are named (1 and 3) and three mothers (2, 4 and 5).
            Assert.Contains("<TD>Vaders</TD><TD align=right>2</TD>", db);
            Assert.Contains("<TD>Moeders</TD><TD align=right>3</TD>", db);
            // Persons 1, 2, 4, 5 and 10 have no fid, which gives 5. Adding person 9, who also has
            // no mid, gives 6 without a mother. The five without a father have no mother either.
            Assert.Contains("<TD>Kinders by onbekende vader</TD><TD align=right>5</TD>", db);
            Assert.Contains("<TD>Kinders by onbekende moeder</TD><TD align=right>6</TD>", db);
            Assert.Contains("<TD>Kinders by onbekende vader en moeder</TD><TD align=right>5</TD>", db);
            Assert.Contains("<A href=\"top25statistieke.htm\">Top 25 Statistieke</A>", db);

            string top25 = Family.Page(root, "top25statistieke.htm");
            // Botha counts 4 men (1, 3, 9, 123) and 1 woman (124).
            Assert.Contains("<CAPTION><B>Vanne</B></CAPTION><TR><TH>Van</TH><TH>Mans</TH><TH>Vrouens</TH><TH>Aantal</TH></TR><tr><td>Botha</td><td>4</td><td>1</td><td>5</td></tr>", top25);
            // Person 1 lived about 70 years (1850 to 1920), ahead of person 5 at about 40 and
            // person 2 at about 35. So the lifespans are ranked longest first.
            int oldest = top25.IndexOf("persone/1/0/1p.htm\">Jan&nbsp;Botha&nbsp;(*1850,&nbsp;&#8224;1920)</a></td><td>1850-3-12</td><td>1920</td><td>~70</td>");
            Assert.True(oldest > -1 && oldest < top25.IndexOf("<td>~40</td>") && top25.IndexOf("<td>~40</td>") < top25.IndexOf("<td>~35</td>"));

            string ages = Family.Page(root, "agedifferenceStatistics.htm");
            // The age gaps are 10 (persons 3 and 5), 5 (1 and 2) and 2 (3 and 4), so the largest
            // comes first. The é in the wife's name is escaped as &eacute;.
            Assert.Contains("<CAPTION><B>Husband and wife</B></CAPTION><TR><TH>Husband</TH><TH>Wife</TH><TH>Years</TH></TR><tr><td><a href=\"persone/3/0/3p.htm\">Pieter&nbsp;Botha&nbsp;(*1880)</a></td><td><a href=\"persone/5/0/5p.htm\">Mari&eacute;&nbsp;Smit&nbsp;(*1890,&nbsp;&#8224;1930)</a></td><td>10</td></tr>", ages);

            foreach (string page in new[] { db, top25, ages, Family.Page(root, "dbstatistics.htm"), Family.Page(root, "top25statistics.htm"), Family.Page(root, "ouderdomverskilstatistieke.htm") })
                Assert.DoesNotMatch(new Regex(@"\{\w+\}"), page);
        }

        [Fact]
        public void UnknownAndDeletedRelativesAreLeftOutOfTheRankings()
        {
            string root = Family.NewFolder();
            CDGenerator generator = new CDGenerator(root);
            // Each page from a fresh load, as a finished lookup clears an id that names no person.
            generator.CreateAgeDiffStats(Family.Load(Family.MissingRelativesXml));
            generator.CreateTop25Stats(Family.Load(Family.MissingRelativesXml));

            string ages = Family.Page(root, "agedifferenceStatistics.htm");
            // No row is expected, because each marriage lacks a real spouse: wife 0, husband 77 or
            // wife 52.
            Assert.Contains("<CAPTION><B>Husband and wife</B></CAPTION><TR><TH>Husband</TH><TH>Wife</TH><TH>Years</TH></TR></TABLE>", ages);
            // No row is expected; the fathers present, 3 and 1, each have only one child here.
            Assert.Contains("<CAPTION><B>Oldest and youngest child by father</B></CAPTION><TR><TH>Father</TH><TH>Oldest</TH><TH>Youngest</TH><TH>Years</TH></TR></TABLE>", ages);
            // Person 2 was 53 when Koos was born, against 38 for Bettie. Mother 52 names nobody
            // and is left out.
            Assert.Contains("<CAPTION><B>Oldest mother</B></CAPTION><TR><TH>Mother</TH><TH>Child</TH><TH>Years</TH></TR><tr><td><a href=\"persone/2/0/2p.htm\">Sarie&nbsp;Smit&nbsp;(*1852)</a></td><td><a href=\"persone/4/0/4p.htm\">Koos&nbsp;Smit&nbsp;(1905)</a></td><td>53</td></tr></TABLE>", ages);

            string top25 = Family.Page(root, "top25statistics.htm");
            // Father 53 names nobody and is left out, so the ranking holds only persons 3 and 1,
            // each with one son and no daughters.
            Assert.Contains("<TH>Children</TH></TR><tr><td><a href=\"persone/3/0/3p.htm\">Piet&nbsp;Smit&nbsp;(*1880)</a></td><td>1</td><td>0</td><td>1</td></tr><tr><td><a href=\"persone/1/0/1p.htm\">Jan&nbsp;Smit&nbsp;(*1850)</a></td><td>1</td><td>0</td><td>1</td></tr></TABLE>", top25);
            // Person 1 is husband in marriages 1 and 3, which gives 2; person 2 is wife only in
            // marriage 2. Husband 77 is not ranked.
            Assert.Contains("<TH>Marriages</TH></TR><tr><td><a href=\"persone/1/0/1p.htm\">Jan&nbsp;Smit&nbsp;(*1850)</a></td><td>2</td></tr></TABLE>", top25);
            Assert.Contains("<TH>Marriages</TH></TR><tr><td><a href=\"persone/2/0/2p.htm\">Sarie&nbsp;Smit&nbsp;(*1852)</a></td><td>1</td></tr></TABLE>", top25);
        }
    }
}
