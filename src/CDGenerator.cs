/*
 * Turns genealogy data into a set of static HTML pages by filling text templates from
 * Properties.Resources and writing the results under ExportDirRoot. Most methods read a template
 * line by line and copy lines without "{" unchanged. Lines that hold tokens have them filled, and
 * whole-line block tokens such as "{Marriages}" are expanded into rows built by helper methods.
 * Person pages go into folders derived from the id's first two digits, and every page that links
 * to a person rebuilds that path with GetIDMajorPart and GetIDMinorPart. ShowProgress is raised
 * before each page or section is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using ZalsaVel.Genealogy.DataAccess;
using ZalsaVel.Text;

namespace ZalsaVel.Genealogy
{
    /// <summary>
    /// Keeps no per-run state besides ExportDirRoot and the event, so the public and internal
    /// Create methods can be called in any order and each writes its own files; the people lists
    /// passed in are only queried.
    /// </summary>
    public class CDGenerator
    {
        private const string UNKNOWNSTR = "Onbekend";

        /// <summary>
        /// Subscribers receive short status strings, mostly page or section names; with no
        /// subscriber nothing is reported.
        /// </summary>
        public event ShowProgressDelegate ShowProgress;

        /// <summary>
        /// Root folder for all output. It is read at each write, so changing it between calls
        /// redirects only the pages created afterwards.
        /// </summary>
        public string ExportDirRoot { get; set; }

        public CDGenerator(string exportDirRoot)
        {
            // The path is stored as given; nothing is checked or created until a page is written.
            ExportDirRoot = exportDirRoot;
        }

        private void RaiseShowProgress(string message)
        {
            // The event field is null when nobody has subscribed, so invoking it without this
            // check would throw a NullReferenceException.
            if (ShowProgress != null)
                ShowProgress(message);
        }

        /// <summary>
        /// First folder level for a person page: the first character of the id's decimal text. For
        /// id 4711 this is "4", and for id 7 it is "7".
        /// </summary>
        private string GetIDMajorPart(int id)
        {
            return id.ToString().Substring(0, 1);
        }

        /// <summary>
        /// Second folder level: the second digit of the id, or "0" for ids below 10, whose text has
        /// only one character. For 4711 this is "7", so the page lands in persone/4/7/4711p.htm,
        /// while id 7 lands in persone/7/0. Ids 47, 470 and 4711 all share the folder 4/7.
        /// </summary>
        private string GetIDMinorPart(int id)
        {
            if (id < 10)
                return "0";

            return id.ToString().Substring(1, 1);
        }

        /// <summary>
        /// Builds one person's detail page from PersoonDetailTemplate and writes it to the folder
        /// derived from the id. Other pages link to it as persone/major/minor/idp.htm, so the file
        /// name and folder scheme here must match those links.
        /// </summary>
        public void CreatePersonFile(Person person)
        {

            RaiseShowProgress(person.ToString());

            // A new reader is made from the resource on each call, and ReadLine returns null at
            // the end, which ends the loop. A token split across two template lines is never
            // recognised, because each line is examined alone.
            StringReader reader = new StringReader(Properties.Resources.PersoonDetailTemplate);
            StringBuilder writer = new StringBuilder();
            string nextline = reader.ReadLine();
            while (nextline != null)
            {
                // Only lines with an opening brace go through ParseLineVar; all other lines are
                // copied unchanged, each followed by a line break.
                if (nextline.IndexOf("{") > -1)
                    writer.AppendLine(ParseLineVar(nextline, person));
                else
                    writer.AppendLine(nextline);
                nextline = reader.ReadLine();
            }

            string major = GetIDMajorPart(person.Id);
            string minor = GetIDMinorPart(person.Id);
            // The sub-path is joined with backslashes, giving for example
            // ExportDirRoot\persone\4\7 for id 4711.
            string dir = Path.Combine(ExportDirRoot, "persone\\" + major + "\\" + minor);
            // CreateDirectory also creates any missing parent folders, so persone and the major
            // folder need no separate step.
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            // WriteAllText replaces an existing file, so regenerating a person overwrites the
            // earlier page; the text is written as UTF-8.
            File.WriteAllText(Path.Combine(dir, person.Id.ToString() + "p.htm"), writer.ToString(), Encoding.UTF8);

        }

        /// <summary>
        /// Fills one template line for a person. The tests form one else-if chain, so only the
        /// first token in chain order is handled on a line. A line holding both {FirstNames} and
        /// {Surname} gets only the first names filled and keeps the literal {Surname}. A line whose
        /// brace matches no test is returned unchanged.
        /// </summary>
        private string ParseLineVar(string nextline, Person person)
        {
            // The builder receives at most one piece per call, so the result is either the filled
            // line, a replacement block, or an empty string.
            StringBuilder itemLine = new StringBuilder();

            // Substring tests fill the token inside the line and keep the surrounding markup, and
            // Replace changes every occurrence on that line. The four Display tokens become "" or
            // "none": "none" when neither parent id is positive, when Globals.Children returns no
            // one, or when the person has no photos. The block tokens at the end of the chain
            // ({Marriages}, {Children}, {Ancestors}, {Descendants}, {Photos}) are compared with
            // ==, so each must be the entire line, which is then replaced by the generated block.
            if (nextline.Contains("{Title}"))
                itemLine.Append(nextline.Replace("{Title}", person.ToString()));

            else if (nextline.Contains("{AncestorsDisplay}"))
                itemLine.Append(nextline.Replace("{AncestorsDisplay}", (person.FatherId > 0 || person.MotherId > 0) ? "" : "none"));

            else if (nextline.Contains("{DescendantsDisplay}"))
                itemLine.Append(nextline.Replace("{DescendantsDisplay}", (Globals.Children(person).Count > 0) ? "" : "none"));

            else if (nextline.Contains("{PhotosDisplay}"))
                itemLine.Append(nextline.Replace("{PhotosDisplay}", (person.Photos.Count > 0) ? "" : "none"));

            else if (nextline.Contains("{GenealogicalNo}"))
                itemLine.Append(nextline.Replace("{GenealogicalNo}", person.GenNo));

            else if (nextline.Contains("{FirstNames}"))
                itemLine.Append(nextline.Replace("{FirstNames}", person.FirstName));

            else if (nextline.Contains("{Surname}"))
                itemLine.Append(nextline.Replace("{Surname}", person.Surname));

            else if (nextline.Contains("{Gender}"))
                itemLine.Append(nextline.Replace("{Gender}", person.IsMale ? "Manlik" : "Vroulik"));    

            else if (nextline.Contains("{ChildNo}"))
                itemLine.Append(nextline.Replace("{ChildNo}", person.ChildNo.ToString()));

            else if (nextline.Contains("{Nickname}"))
                itemLine.Append(nextline.Replace("{Nickname}", person.NickName));

            else if (nextline.Contains("{DOB}"))
                itemLine.Append(nextline.Replace("{DOB}", person.DateOfBirth.ToString()));    

            else if (nextline.Contains("{POB}"))
                itemLine.Append(nextline.Replace("{POB}", person.PlaceOfBirth));    

            else if (nextline.Contains("{DOC}"))
                itemLine.Append(nextline.Replace("{DOC}", person.DateOfChristening.ToString()));    

            else if (nextline.Contains("{POC}"))
                itemLine.Append(nextline.Replace("{POC}", person.PlaceOfChristening));

            else if (nextline.Contains("{DOD}"))
                itemLine.Append(nextline.Replace("{DOD}", person.DateOfDeath.ToString()));

            else if (nextline.Contains("{POD}"))
                itemLine.Append(nextline.Replace("{POD}", person.PlaceOfDeath));

            else if (nextline.Contains("{FatherID}"))
                if (person.FatherId > 0 && person.Father != null) { 
                    // The father cell is filled only when the id is positive and the Father object
                    // is found. Otherwise the whole template line is replaced by an empty table
                    // cell, so this line is expected to hold a single cell.
                    string s = "";
                    // Replacing {FatherID} first cannot damage {FatherIDMajor} or {FatherIDMinor},
                    // because the closing brace makes {FatherID} a different string from their
                    // prefix.
                    s = nextline.Replace("{FatherID}", person.FatherId.ToString());
                    // The major and minor digits build the same persone/major/minor path that
                    // CreatePersonFile uses for the father's own page.
                    s = s.Replace("{FatherIDMajor}", GetIDMajorPart(person.FatherId));
                    s = s.Replace("{FatherIDMinor}", GetIDMinorPart(person.FatherId));
                    s = s.Replace("{FatherName}", person.Father.ToString());
                    itemLine.Append(s);
                }
                else
                    itemLine.Append("<TD>&nbsp;</TD>");

            else if (nextline.Contains("{MotherID}"))
                if (person.MotherId > 0 && person.Mother != null) { 
                    // Mirror of the father branch: it needs a positive MotherId and a found
                    // Mother, otherwise an empty cell replaces the line.
                    string s = "";
                    s = nextline.Replace("{MotherID}", person.MotherId.ToString());
                    s = s.Replace("{MotherIDMajor}", GetIDMajorPart(person.MotherId));
                    s = s.Replace("{MotherIDMinor}", GetIDMinorPart(person.MotherId));
                    // Mother.ToString() supplies the visible link text, as Father.ToString() does
                    // in the father branch.
                    s = s.Replace("{MotherName}", person.Mother.ToString());
                    itemLine.Append(s);
                }
                else
                    itemLine.Append("<TD>&nbsp;</TD>");

            else if (nextline.Contains("{History}"))
            {
                // An empty history gives an empty result, and the caller still appends it, leaving
                // a blank line in the page. In both cases the template line's own text is dropped,
                // because PersoonGeskiedenisTemplate takes its place.
                if (person.History.Length > 0) {
                    string h = person.History.Replace("\r", "<br/>");   // replace the visual basic new lines
                    h = h.Replace("\n", "<br/>");   // replace the normal new lines
                    // A Windows line break "\r\n" first becomes "<br/><br/>" and is then collapsed
                    // to one break. Replace makes one left-to-right pass, so "a\r\n\r\nb" gives
                    // four breaks, which collapse to two: "a<br/><br/>b".
                    itemLine.Append(Properties.Resources.PersoonGeskiedenisTemplate.Replace("{History}", h.Replace("<br/><br/>", "<br/>")));
                }
            }
            else if (nextline == "{Marriages}")
                itemLine.Append(ParseMarriages(person));
            else if (nextline == "{Children}")
                itemLine.Append(ParseChildren(person));
            else if (nextline == "{Ancestors}")
                itemLine.Append(ParseAncestors(person));
            else if (nextline == "{Descendants}")
                itemLine.Append(ParseDescendants(person));
            else if (nextline == "{Photos}")
                itemLine.Append(ParsePhotos(person));
            else
                itemLine.Append(nextline);

            // Empty only when the History branch had no text to add.
            return itemLine.ToString();
        }

        /// <summary>
        /// Builds the marriages block and returns an empty string when Globals.Marriages returns
        /// nothing, so none of the marriages template is written. The outer template is copied
        /// except for the whole line "{MarriageRows}", which becomes one copy of
        /// PersoonHuwelikLynTemplate per marriage.
        /// </summary>
        private string ParseMarriages(Person person)
        {
            StringBuilder ml = new StringBuilder();
            // Globals.Marriages is queried once here for the count and again for the rows below.
            if (Globals.Marriages(person).Count > 0)
            {
                // The outer template is copied line by line; the rows token must be exactly the
                // whole line, with no spaces around it.
                StringReader reader = new StringReader(Properties.Resources.PersoonHuwelikTemplate);
                string nextLine = reader.ReadLine();
                while (nextLine != null)
                {
                    if (nextLine == "{MarriageRows}")
                    {
                        // Marriages are sorted by MarriageNo, with ties broken by the date of
                        // marriage in calendar order.
                        foreach (Marriage mar in Globals.Marriages(person).OrderBy(m => m.MarriageNo).ThenBy(m => m.DateOfMarriage))
                        {
                            // A fresh reader is made for each marriage, because a StringReader is
                            // used up as it is read and cannot be rewound.
                            StringReader r2 = new StringReader(Properties.Resources.PersoonHuwelikLynTemplate);
                            string nl2 = r2.ReadLine();
                            while (nl2 != null)
                            {
                                if (nl2.IndexOf("{") > -1)
                                {
                                    // Within a row line only the first matching token in this
                                    // order is filled: {MNo}, {PersonName}, {DOM}, {POM}, {MNote}.
                                    // Other lines with braces are copied unchanged.
                                    if (nl2.Contains("{MNo}"))
                                        ml.AppendLine(nl2.Replace("{MNo}", mar.MarriageNo.ToString()));
                                    else if (nl2.Contains("{PersonName}"))
                                    {
                                        // PartnerId and PartnerName take the current person's id,
                                        // so the row shows the other spouse, whichever side of the
                                        // marriage the person is on.
                                        int partnerId = mar.PartnerId(person.Id);
                                        string s = "";
                                        // The link tokens are filled only on the line that holds
                                        // {PersonName}; a {PersonID} on any other row line stays
                                        // literal.
                                        s = nl2.Replace("{PersonID}", partnerId.ToString());
                                        s = s.Replace("{PersonIDMajor}", GetIDMajorPart(partnerId));
                                        s = s.Replace("{PersonIDMinor}", GetIDMinorPart(partnerId));
                                        s = s.Replace("{PersonName}", mar.PartnerName(person.Id));
                                        ml.AppendLine(s);
                                    }
                                    else if (nl2.Contains("{DOM}"))
                                        ml.AppendLine(nl2.Replace("{DOM}", mar.DateOfMarriage.ToString()));
                                    else if (nl2.Contains("{POM}"))
                                        ml.AppendLine(nl2.Replace("{POM}", mar.PlaceOfMarriage));
                                    else if (nl2.Contains("{MNote}"))
                                    {
                                        // The note shows only a year, and divorce comes first: a
                                        // divorced marriage shows "geskei" with the divorce year
                                        // even if the partner also died. Otherwise a found partner
                                        // with a death date gives "sterf" and the year. Anything
                                        // else gets a non-breaking space so the cell is not empty.
                                        if (mar.DateOfDivorce.HasValue)
                                            ml.AppendLine(nl2.Replace("{MNote}", "geskei " + mar.DateOfDivorce.Year.ToString()));
                                        else if (mar.Partner(person.Id) != null && mar.Partner(person.Id).DateOfDeath.HasValue)
                                            ml.AppendLine(nl2.Replace("{MNote}", "sterf " + mar.Partner(person.Id).DateOfDeath.Year.ToString()));
                                        else
                                            ml.AppendLine(nl2.Replace("{MNote}", "&nbsp;"));
                                    }
                                    else
                                        ml.AppendLine(nl2);
                                }
                                else
                                    ml.AppendLine(nl2);
                                nl2 = r2.ReadLine();
                            }

                        }
                    }
                    else
                        ml.AppendLine(nextLine);
                    nextLine = reader.ReadLine();
                }

            }
            // Empty when the person has no marriages.
            return ml.ToString();
        }

        /// <summary>
        /// Renders the children table only when there are children. Rows are ordered by ChildNo,
        /// with ties broken by the date of birth.
        /// </summary>
        private string ParseChildren(Person person)
        {

            // Builder for the children block; it stays empty when the person has no children.
            StringBuilder cl = new StringBuilder();
            if (Globals.Children(person).Count > 0)
            {
                // The outer children template is copied line by line, except for the exact line
                // "{ChildrenRows}".
                StringReader reader = new StringReader(Properties.Resources.PersoonKinderTemplate);
                string nextLine = reader.ReadLine();
                while (nextLine != null)
                {
                    if (nextLine == "{ChildrenRows}")
                    {
                        foreach (Person child in Globals.Children(person).OrderBy(p => p.ChildNo).ThenBy(p => p.DateOfBirth))
                        {
                            // A new reader for each child, as in ParseMarriages, because the row
                            // template is used up each time.
                            StringReader r2 = new StringReader(Properties.Resources.PersoonKinderLynTemplate);
                            string nl2 = r2.ReadLine();
                            while (nl2 != null)
                            {
                                if (nl2.IndexOf("{") > -1)
                                {
                                    // Row tokens are tried in the order {CNo}, {ChildName},
                                    // {Gender}, {DOB}, {ParentName}; only the first one found on a
                                    // line is filled.
                                    if (nl2.Contains("{CNo}"))
                                        cl.AppendLine(nl2.Replace("{CNo}", child.ChildNo.ToString()));
                                    else if (nl2.Contains("{ChildName}"))
                                    {
                                        string s = "";
                                        // The child's page path is rebuilt from its id, so the
                                        // link matches the folder CreatePersonFile writes to.
                                        s = nl2.Replace("{ChildID}", child.Id.ToString());
                                        s = s.Replace("{ChildIDMajor}", GetIDMajorPart(child.Id));
                                        s = s.Replace("{ChildIDMinor}", GetIDMinorPart(child.Id));
                                        s = s.Replace("{ChildName}", child.ToString());
                                        cl.AppendLine(s);
                                    }
                                    else if (nl2.Contains("{Gender}"))
                                        cl.AppendLine(nl2.Replace("{Gender}", child.IsMale ? "Manlik" : "Vroulik"));
                                    else if (nl2.Contains("{DOB}"))
                                        cl.AppendLine(nl2.Replace("{DOB}", child.DateOfBirth.ToString()));
                                    else if (nl2.Contains("{ParentName}"))
                                    {
                                        // The column shows the child's other parent: for a male
                                        // person the child's mother, for a female person the
                                        // child's father. parentId stays 0 and parentName stays
                                        // empty when that parent is missing.
                                        string parentName = "";
                                        int parentId = 0;
                                        // The gender of the page owner, not of the child, decides
                                        // which of the child's parents is read.
                                        if (person.IsMale) { 
                                            if (child.MotherId > 0 && child.Mother != null) { 
                                                parentId = child.MotherId;
                                                parentName = child.Mother.ToString();
                                            }
                                        }
                                        else if (child.FatherId > 0 && child.Father != null) {
                                            parentId = child.FatherId;
                                            parentName = child.Father.ToString();
                                        }

                                        // An empty name means the other parent id was 0, or named
                                        // no person, for this child. A fixed "Onbekend" cell
                                        // replaces the whole template line, so none of its link
                                        // tokens are emitted.
                                        if (parentName == "")
                                            cl.AppendLine("<TD>Onbekend</TD>");
                                        else
                                        {
                                            string s = "";
                                            // The parent's id feeds the same major/minor path
                                            // scheme as every other person link.
                                            s = nl2.Replace("{ParentID}", parentId.ToString());
                                            s = s.Replace("{ParentIDMajor}", GetIDMajorPart(parentId));
                                            s = s.Replace("{ParentIDMinor}", GetIDMinorPart(parentId));
                                            s = s.Replace("{ParentName}", parentName);
                                            cl.AppendLine(s);
                                        }

                                    }
                                    else
                                        cl.AppendLine(nl2);
                                }
                                else
                                    cl.AppendLine(nl2);
                                nl2 = r2.ReadLine();
                            }

                        }
                    }
                    else
                        cl.AppendLine(nextLine);
                    nextLine = reader.ReadLine();
                }
            }
            return cl.ToString();
        }

        /// <summary>
        /// Builds a three-generation ancestor chart, but only when at least one parent id is
        /// positive; otherwise it returns an empty string. Each token prefix is a path read left to
        /// right, with "v" stepping to Father and "m" to Mother. So "vm" is the father's mother and
        /// "mvv" the mother's father's father, giving fourteen slots plus the person. Found
        /// ancestors are filled by ParseAncestorsHelper; a missing one only has its Display token
        /// set to "none;".
        /// </summary>
        private string ParseAncestors(Person person)
        {
            StringBuilder ancs = new StringBuilder();

            // A parent id can be positive while the Father or Mother object is null, so each slot
            // below checks the objects themselves.
            if (person.FatherId > 0 || person.MotherId > 0)
            {

                // Unlike the other template loops, slot lines and the person line are added here
                // with Append, without a line break, so each runs into the next output line; other
                // lines still use AppendLine.
                StringReader reader = new StringReader(Properties.Resources.PersoonVoorgeslagteTemplate);
                string nextMainline = reader.ReadLine();
                while (nextMainline != null)
                {
                    if (nextMainline.IndexOf("{") > -1)
                    {
                        // The token tests cannot shadow each other: "{vvPersonID}" is not a
                        // substring of "{vvvPersonID}", because the opening brace fixes where the
                        // prefix starts. The tests still form one chain, so a line should hold
                        // only one slot.
                        if (nextMainline.Contains("{vvvPersonID}"))
                        {
                            // The && chain stops at the first missing parent, so a deeper Father
                            // or Mother is only dereferenced when the one a step up was found.
                            if (person.Father != null && person.Father.Father != null && person.Father.Father.Father != null)
                                ancs.Append(ParseAncestorsHelper(nextMainline, person.Father.Father.Father, "vvv"));
                            else
                            {
                                // When the great-grandfather is missing, only {vvvDisplay} is
                                // replaced with "none;"; the slot's other tokens stay in the line
                                // as literal text.
                                string s = "";
                                s = nextMainline.Replace("{vvvDisplay}", "none;");
                                ancs.Append(s);
                            }

                        }
                        else if (nextMainline.Contains("{vvPersonID}"))
                        {
                            // Two-step slot for the paternal grandfather, which needs both the
                            // father and his father.
                            if (person.Father != null && person.Father.Father != null)
                                ancs.Append(ParseAncestorsHelper(nextMainline, person.Father.Father, "vv"));
                            else
                            {
                                string s = "";
                                s = nextMainline.Replace("{vvDisplay}", "none;");
                                ancs.Append(s);
                            }

                        }
                        else if (nextMainline.Contains("{vvmPersonID}"))
                        {
                            // Father's father's mother; the chain of null checks follows the
                            // prefix letters v, v, m.
                            if (person.Father != null && person.Father.Father != null && person.Father.Father.Mother != null)
                                ancs.Append(ParseAncestorsHelper(nextMainline, person.Father.Father.Mother, "vvm"));
                            else
                            {
                                string s = "";
                                s = nextMainline.Replace("{vvmDisplay}", "none;");
                                ancs.Append(s);
                            }

                        }
                        else if (nextMainline.Contains("{vPersonID}"))
                        {
                            // One-step slot for the father. Only the object is checked here, since
                            // a positive FatherId alone does not fill the slot.
                            if (person.Father != null)
                                ancs.Append(ParseAncestorsHelper(nextMainline, person.Father, "v"));
                            else
                            {
                                string s = "";
                                s = nextMainline.Replace("{vDisplay}", "none;");
                                ancs.Append(s);
                            }

                        }
                        else if (nextMainline.Contains("{vmvPersonID}"))
                        {
                            // Father's mother's father, prefix v, m, v.
                            if (person.Father != null && person.Father.Mother != null && person.Father.Mother.Father != null)
                                ancs.Append(ParseAncestorsHelper(nextMainline, person.Father.Mother.Father, "vmv"));
                            else
                            {
                                string s = "";
                                s = nextMainline.Replace("{vmvDisplay}", "none;");
                                ancs.Append(s);
                            }

                        }
                        else if (nextMainline.Contains("{vmPersonID}"))
                        {
                            // Paternal grandmother, prefix v, m.
                            if (person.Father != null && person.Father.Mother != null)
                                ancs.Append(ParseAncestorsHelper(nextMainline, person.Father.Mother, "vm"));
                            else
                            {
                                string s = "";
                                s = nextMainline.Replace("{vmDisplay}", "none;");
                                ancs.Append(s);
                            }

                        }
                        else if (nextMainline.Contains("{vmmPersonID}"))
                        {
                            // Father's mother's mother, prefix v, m, m.
                            if (person.Father != null && person.Father.Mother != null && person.Father.Mother.Mother != null)
                                ancs.Append(ParseAncestorsHelper(nextMainline, person.Father.Mother.Mother, "vmm"));
                            else
                            {
                                string s = "";
                                s = nextMainline.Replace("{vmmDisplay}", "none;");
                                ancs.Append(s);
                            }

                        }
                        else if (nextMainline.Contains("{PersoonNaam}"))
                        {
                            // The person's own box is always filled; the name colour is blue for
                            // men and FireBrick for women.
                            string p = nextMainline.Replace("{PersoonNaam}", person.ToString());
                            p = p.Replace("{PersonColor}", person.IsMale ? "blue" : "FireBrick");
                            ancs.Append(p);
                        }
                        else if (nextMainline.Contains("{mvvPersonID}"))
                        {
                            // Mother's father's father, prefix m, v, v; the maternal half mirrors
                            // the paternal half above.
                            if (person.Mother != null && person.Mother.Father != null && person.Mother.Father.Father != null)
                                ancs.Append(ParseAncestorsHelper(nextMainline, person.Mother.Father.Father, "mvv"));
                            else
                            {
                                string s = "";
                                s = nextMainline.Replace("{mvvDisplay}", "none;");
                                ancs.Append(s);
                            }

                        }
                        else if (nextMainline.Contains("{mvPersonID}"))
                        {
                            // Maternal grandfather, prefix m, v.
                            if (person.Mother != null && person.Mother.Father != null)
                                ancs.Append(ParseAncestorsHelper(nextMainline, person.Mother.Father, "mv"));
                            else
                            {
                                string s = "";
                                s = nextMainline.Replace("{mvDisplay}", "none;");
                                ancs.Append(s);
                            }

                        }
                        else if (nextMainline.Contains("{mvmPersonID}"))
                        {
                            // Mother's father's mother, prefix m, v, m.
                            if (person.Mother != null && person.Mother.Father != null && person.Mother.Father.Mother != null)
                                ancs.Append(ParseAncestorsHelper(nextMainline, person.Mother.Father.Mother, "mvm"));
                            else
                            {
                                string s = "";
                                s = nextMainline.Replace("{mvmDisplay}", "none;");
                                ancs.Append(s);
                            }

                        }
                        else if (nextMainline.Contains("{mPersonID}"))
                        {
                            // Mother slot, checked on the object just like the father slot.
                            if (person.Mother != null)
                                ancs.Append(ParseAncestorsHelper(nextMainline, person.Mother, "m"));
                            else
                            {
                                string s = "";
                                s = nextMainline.Replace("{mDisplay}", "none;");
                                ancs.Append(s);
                            }

                        }
                        else if (nextMainline.Contains("{mmvPersonID}"))
                        {
                            // Mother's mother's father, prefix m, m, v.
                            if (person.Mother != null && person.Mother.Mother != null && person.Mother.Mother.Father != null)
                                ancs.Append(ParseAncestorsHelper(nextMainline, person.Mother.Mother.Father, "mmv"));
                            else
                            {
                                string s = "";
                                s = nextMainline.Replace("{mmvDisplay}", "none;");
                                ancs.Append(s);
                            }

                        }
                        else if (nextMainline.Contains("{mmPersonID}"))
                        {
                            // Maternal grandmother, prefix m, m.
                            if (person.Mother != null && person.Mother.Mother != null)
                                ancs.Append(ParseAncestorsHelper(nextMainline, person.Mother.Mother, "mm"));
                            else
                            {
                                string s = "";
                                s = nextMainline.Replace("{mmDisplay}", "none;");
                                ancs.Append(s);
                            }

                        }
                        else if (nextMainline.Contains("{mmmPersonID}"))
                        {
                            // Mother's mother's mother, prefix m, m, m.
                            if (person.Mother != null && person.Mother.Mother != null && person.Mother.Mother.Mother != null)
                                ancs.Append(ParseAncestorsHelper(nextMainline, person.Mother.Mother.Mother, "mmm"));
                            else
                            {
                                string s = "";
                                s = nextMainline.Replace("{mmmDisplay}", "none;");
                                ancs.Append(s);
                            }

                        }
                        else
                            ancs.AppendLine(nextMainline);
                    }
                    else
                        ancs.AppendLine(nextMainline);
                    nextMainline = reader.ReadLine();
                }
            }
            // Empty when neither parent id is positive.
            return ancs.ToString();
        }

        /// <summary>
        /// Fills one visible ancestor slot. For prefix "vm" it clears {vmDisplay} and fills
        /// {vmPersonID}, {vmIDMajor}, {vmIDMinor} and {vmName}. The major and minor tokens use
        /// "ID", not "PersonID", after the prefix.
        /// </summary>
        private string ParseAncestorsHelper(string nextMainline, Person person, string prefix)
        {
            string s = "";
            // The Display token becomes empty, the counterpart of the "none;" written for a
            // missing slot.
            s = nextMainline.Replace("{" + prefix + "Display}", "");
            s = s.Replace("{" + prefix + "PersonID}", person.Id.ToString());
            s = s.Replace("{" + prefix + "IDMajor}", GetIDMajorPart(person.Id));
            s = s.Replace("{" + prefix + "IDMinor}", GetIDMinorPart(person.Id));
            s = s.Replace("{" + prefix + "Name}", person.ToString());
            return s;
        }

        /// <summary>
        /// Lists two generations of descendants: each child, ordered by ChildNo only, with that
        /// child's own children beneath. Returns an empty string when Globals.Children returns no
        /// one, so the block disappears.
        /// </summary>
        private string ParseDescendants(Person person)
        {

            StringBuilder desc = new StringBuilder();

            if (Globals.Children(person).Count > 0)
            {
                StringReader reader = new StringReader(Properties.Resources.PersoonNageslagteTemplate);
                string nextItem = reader.ReadLine();
                while (nextItem != null)
                {
                    // Header tokens are tried in order. A line with {PersonName} also gets
                    // {Gender} as "man" or "vrou", a line with {GenealogicalNo} gets only that,
                    // and the exact line "{Descendants}" is expanded into rows.
                    if (nextItem.Contains("{"))
                    {
                        if (nextItem.Contains("{PersonName}"))
                            desc.AppendLine(nextItem.Replace("{PersonName}", person.ToString()).Replace("{Gender}", person.IsMale ? "man" : "vrou"));
                        else if (nextItem.Contains("{GenealogicalNo}"))
                            desc.AppendLine(nextItem.Replace("{GenealogicalNo}", person.GenNo));
                        else if (nextItem == "{Descendants}")
                        {
                            // Globals.Children is called again for each child to find the
                            // grandchildren, so deeper generations are never listed here.
                            foreach (Person child in Globals.Children(person).OrderBy(c => c.ChildNo))
                            {
                                string s = "";
                                // The indent is four non-breaking spaces for a child and eight for
                                // a grandchild; {IndentEnd} is cleared in both cases.
                                s = Properties.Resources.PersoonNageslagLynTemplate.Replace("{Indent}", "&nbsp;&nbsp;&nbsp;&nbsp;");
                                s = s.Replace("{IndentEnd}", "");
                                s = s.Replace("{PersonName}", child.ToString());
                                // Replacing the Major and Minor tokens before {PersonID} is not
                                // required, since the closing brace keeps {PersonID} distinct from
                                // them.
                                s = s.Replace("{PersonIDMajor}", GetIDMajorPart(child.Id));
                                s = s.Replace("{PersonIDMinor}", GetIDMinorPart(child.Id));
                                s = s.Replace("{PersonID}", child.Id.ToString());
                                s = s.Replace("{GenealogicalNo}", child.GenNo);
                                s = s.Replace("{Gender}", child.IsMale ? "man" : "vrou");
                                desc.AppendLine(s);
                                // Grandchildren are sorted by ChildNo within each child, and the
                                // variable s is reused for each of their rows.
                                foreach (Person grandchild in Globals.Children(child).OrderBy(c => c.ChildNo))
                                {
                                    s = Properties.Resources.PersoonNageslagLynTemplate.Replace("{Indent}", "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;");
                                    s = s.Replace("{IndentEnd}", "");
                                    s = s.Replace("{PersonName}", grandchild.ToString());
                                    s = s.Replace("{PersonIDMajor}", GetIDMajorPart(grandchild.Id));
                                    s = s.Replace("{PersonIDMinor}", GetIDMinorPart(grandchild.Id));
                                    s = s.Replace("{PersonID}", grandchild.Id.ToString());
                                    s = s.Replace("{GenealogicalNo}", grandchild.GenNo);
                                    s = s.Replace("{Gender}", grandchild.IsMale ? "man" : "vrou");
                                    desc.AppendLine(s);
                                }
                            }
                        }
                        else
                            desc.AppendLine(nextItem);
                    }
                    else
                        desc.AppendLine(nextItem);
                    nextItem = reader.ReadLine();
                }
            }

            // Empty when the person has no children.
            return desc.ToString();

        }

        /// <summary>
        /// Builds the photos block only when the person has at least one photo; photos appear in
        /// the order of person.Photos. Each photo gets a copy of PersoonFotoDetailTemplate in place
        /// of the exact line "{PhotoDetail}".
        /// </summary>
        private string ParsePhotos(Person person)
        {
            StringBuilder photos = new StringBuilder();

            if (person.Photos.Count > 0)
            {
                StringReader reader = new StringReader(Properties.Resources.PersoonFotoTemplate);
                string nextLineItem = reader.ReadLine();
                while (nextLineItem != null)
                {
                    if (nextLineItem == "{PhotoDetail}")
                    {
                        foreach (Photo photo in person.Photos)
                        {
                            // A new reader for each photo, since each reader is read to its end.
                            StringReader r2 = new StringReader(Properties.Resources.PersoonFotoDetailTemplate);
                            string nl2 = r2.ReadLine();
                            while (nl2 != null)
                            {
                                if (nl2.Contains("{"))
                                {
                                    // A line holding {PhotoName} also gets {PhotoID}, so a
                                    // template can put the file name and the id in the same tag. A
                                    // line with only {PhotoID} is handled by the next test.
                                    if (nl2.Contains("{PhotoName}"))
                                        photos.AppendLine(nl2.Replace("{PhotoName}", photo.FileName).Replace("{PhotoID}", photo.Id.ToString()));
                                    else if (nl2.Contains("{PhotoID}"))
                                        photos.AppendLine(nl2.Replace("{PhotoID}", photo.Id.ToString()));
                                    else if (nl2 == "{FotoBeskrywing}")
                                    {
                                        // The description gets the same line-break conversion as
                                        // the history text in ParseLineVar. The token must be the
                                        // whole line, which the description then replaces.
                                        string h = photo.Description.Replace("\r", "<br/>");   // replace the visual basic new lines
                                        h = h.Replace("\n", "<br/>");   // replace the normal new lines
                                        photos.AppendLine(h.Replace("<br/><br/>", "<br/>"));
                                    }
                                    else if (nl2 == "{PhotoPerson}")
                                    {
                                        // The exact line "{PhotoPerson}" becomes one
                                        // PersoonFotoPersoonTemplate for each person returned by
                                        // GetPhotoPersons, each linking to that person's page. If
                                        // none are returned, the line vanishes.
                                        foreach (Person p in Globals.GFDBDatabase.GetPhotoPersons(photo))
                                            photos.AppendLine(Properties.Resources.PersoonFotoPersoonTemplate.Replace("{PersonName}", p.ToString()).Replace("{PersonIDMajor}", GetIDMajorPart(p.Id)).Replace("{PersonIDMinor}", GetIDMinorPart(p.Id)).Replace("{PersonID}", p.Id.ToString()));
                                    }
                                    else
                                        photos.AppendLine(nl2);
                                }
                                else
                                    photos.AppendLine(nl2);
                                nl2 = r2.ReadLine();
                            }

                        }
                    }
                    else
                        photos.AppendLine(nextLineItem);
                    nextLineItem = reader.ReadLine();
                }
            }

            // Empty when the person has no photos.
            return photos.ToString();
        }

        /// <summary>
        /// Writes vanne/vannelys.htm, the surname index. It holds a count of people recorded with
        /// the surname "(Onbekend)" and one section for each letter a to z.
        /// </summary>
        public void CreateSurnameList(List<Person> people)
        {

            // Progress is reported once for the page and then once per letter from
            // GetSurnameLetter.
            RaiseShowProgress("Vannelys");

            StringReader reader = new StringReader(Properties.Resources.VanneLys);
                StringBuilder writer = new StringBuilder();
                string nextMainline = reader.ReadLine();
                while (nextMainline != null){
                    if (nextMainline.IndexOf("{") > -1){
                        // The count uses exact equality, so only surnames stored literally as
                        // "(Onbekend)" are counted.
                        if (nextMainline.Contains("{OnbekendCount}"))
                            writer.AppendLine(nextMainline.Replace("{OnbekendCount}", people.Where(p => p.Surname == "(Onbekend)").Count().ToString()));
                        else if (nextMainline == "{SurnameLetter}"){
                            // Letters are lowercase and passed as is; surnames whose lowercase
                            // form starts with anything else, such as a digit or a bracket, appear
                            // in no letter section.
                            string a = "abcdefghijklmnopqrstuvwxyz";
                            for (int i = 0; i < 26; i++) {
                                string letter = a.Substring(i, 1);
                                writer.AppendLine(GetSurnameLetter(letter, people));
                            }
                        }
                        else
                            writer.AppendLine(nextMainline);
                    }
                    else
                        writer.AppendLine(nextMainline);
                    nextMainline = reader.ReadLine();
                }
            // The same folder as the per-letter surname pages written by CreateSurnameFiles, which
            // this index links to.
            string dir = Path.Combine(ExportDirRoot, "vanne");
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "vannelys.htm"), writer.ToString(), Encoding.UTF8);
        }

        /// <summary>
        /// Renders one letter section of the surname index: the distinct surnames whose lowercase
        /// form starts with the letter, sorted. Each links to letter.htm#surname and shows the
        /// number of people.
        /// </summary>
        private string GetSurnameLetter(string letter, List<Person> people)
        {
            RaiseShowProgress("Vannelys - " + letter);

            StringReader reader = new StringReader(Properties.Resources.VanneLysLetter);
            StringBuilder writer = new StringBuilder();
            string nextMainline = reader.ReadLine();
            while (nextMainline != null){
                if (nextMainline.IndexOf("{") > -1){
                    // The heading shows the letter in upper case.
                    if (nextMainline.Contains("{Letter}")) 
                        writer.AppendLine(nextMainline.Replace("{Letter}", letter.ToUpper()));
                    else if (nextMainline == "{SurnameRows}"){
                        // x is the column the next cell goes into, cycling 1, 2, 3; a row opens at
                        // column 1 and closes after column 3.
                        int x = 1;
                        // Grouping uses the surname as stored, so spellings that differ only in
                        // case form separate entries, even though both pass the lowercase filter.
                        foreach (var item in people.Where(p => p.Surname.ToLower().StartsWith(letter)).GroupBy(p=>p.Surname).OrderBy(v => v.Key).Select(v => new {van = v.Key, count = v.Count()})){
                            if (x == 1)
                                writer.AppendLine("<TR>");
                            writer.AppendLine(String.Format("<TD><A href=\"{0}.htm#{1}\">{1} ({2})</TD>", letter, item.van, item.count.ToString()));
                            if (x == 3)
                                writer.AppendLine("</TR>");
                            if (x < 3)
                                x++;
                            else
                                x = 1;
                        }

                        // After the loop, x is the next free column. x == 2 means one cell was
                        // written, so two fillers are added; x == 3 means two cells and one
                        // filler. For example, 4 surnames give a full row of three, then a row
                        // with one surname and two fillers. When x is 1 the last row is already
                        // closed.
                        if (x > 1){
                            if (x == 2)
                                writer.AppendLine("<TD>&nbsp;</TD>");
                            writer.AppendLine("<TD>&nbsp;</TD>");
                            writer.AppendLine("</TR>");
                        }
                    }
                    else
                        writer.AppendLine(nextMainline);
                }
                else
                    writer.AppendLine(nextMainline);
                nextMainline = reader.ReadLine();
            }
            return writer.ToString();
        }

        /// <summary>
        /// Writes the per-letter surname pages, first one for "(Onbekend)" and then one for each
        /// letter a to z, all in vanne.
        /// </summary>
        internal void CreateSurnameFiles(List<Person> people)
        {
            // The string "(Onbekend)" serves as both the file name and the prefix filter. This
            // page lists people whose lowercase surname starts with "(onbekend)" and is saved as
            // "(Onbekend).htm".
            CreateSurnameFiles("(Onbekend)", people);

            string a = "abcdefghijklmnopqrstuvwxyz";
            for (int i = 0; i < 26; i++) {
                string letter = a.Substring(i, 1);
                CreateSurnameFiles(letter, people);
            }
        }

        /// <summary>
        /// Builds one surname detail page from VanneDetailTemplate and writes it as
        /// vanne/&lt;letter&gt;.htm, matching the letter.htm targets of the index.
        /// </summary>
        private void CreateSurnameFiles(string letter, List<Person> people)
        {
            RaiseShowProgress("Vanne - " + letter);

            StringReader reader = new StringReader(Properties.Resources.VanneDetailTemplate);
            StringBuilder writer = new StringBuilder();
            string nextLine = reader.ReadLine();
            while (nextLine != null)
            {
                if (nextLine.IndexOf("{") > -1)
                {
                    // {Letter} is filled with the value as given, so letter pages show it in
                    // lowercase, unlike the upper-case heading on the index.
                    if (nextLine.Contains("{Letter}"))
                        writer.AppendLine(nextLine.Replace("{Letter}", letter));
                    else if (nextLine == "{Surnames}")
                        writer.AppendLine(GetSurnamePeople(letter, people));
                    else
                        writer.AppendLine(nextLine);
                }
                else
                    writer.AppendLine(nextLine);
                nextLine = reader.ReadLine();
            }

            string dir = Path.Combine(ExportDirRoot, "vanne");
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, letter + ".htm"), writer.ToString(), Encoding.UTF8);

        }

        /// <summary>
        /// Writes one VanneDetailRyTemplate block for each distinct surname that starts with the
        /// letter, compared in lowercase, in sorted order. Each block lists the people with exactly
        /// that surname.
        /// </summary>
        private string GetSurnamePeople(string letter, List<Person> people)
        {

            StringBuilder lister = new StringBuilder();

            foreach (string van in people.Where(p => p.Surname.ToLower().StartsWith(letter.ToLower())).GroupBy(p => p.Surname).OrderBy(v => v.Key).Select(v => v.Key))
            {
                StringReader reader = new StringReader(Properties.Resources.VanneDetailRyTemplate);
                string nextLine = reader.ReadLine();
                while (nextLine != null)
                {
                    if (nextLine.IndexOf("{") > -1)
                    {
                        // {surnameLowerCase} is tested before {surname}, so a line with both gets
                        // only the lowercase one; the two tokens do not overlap as strings.
                        if (nextLine.Contains("{surnameLowerCase}"))
                            lister.AppendLine(nextLine.Replace("{surnameLowerCase}", van.ToLower()));
                        else if (nextLine.Contains("{surname}"))
                            lister.AppendLine(nextLine.Replace("{surname}", van));
                        else if (nextLine == "{PersonRows}")
                        {
                            // People must match the surname exactly and are sorted by first name,
                            // then date of birth.
                            foreach (Person p in people.Where(p => p.Surname == van).OrderBy(p => p.FirstName).ThenBy(p => p.DateOfBirth))
                            {
                                // Each row shows FirstName rather than the full name, since the
                                // surname heads the block; the ids feed the persone/major/minor
                                // link scheme.
                                lister.AppendLine(Properties.Resources.VanneDetailPersoonTemplate.Replace("{PersonName}", p.FirstName).Replace("{PersonID}", p.Id.ToString()).Replace("{PersonIDMajor}", GetIDMajorPart(p.Id)).Replace("{PersonIDMinor}", GetIDMinorPart(p.Id)).Replace("{GenNo}", p.GenNo).Replace("{DOB}", p.DateOfBirth.ToString()).Replace("{DOD}", p.DateOfDeath.ToString()));
                            }
                        }
                        else
                            lister.AppendLine(nextLine);
                    }
                    else
                        lister.AppendLine(nextLine);
                    nextLine = reader.ReadLine();
                }

            }
            return lister.ToString();
        }

        /// <summary>
        /// Writes gebplekke/gebpleklys.htm, the birth-place index, with one section for each letter
        /// a to z built by GetBirthPlaceLetter.
        /// </summary>
        internal void CreateBirthPlaceList(List<Person> people)
        {
            RaiseShowProgress("Geboortepleklys");

            StringReader reader = new StringReader(Properties.Resources.GeboortePlekkeLysTemplate);
            StringBuilder writer = new StringBuilder();
            string nextMainline = reader.ReadLine();
            while (nextMainline != null)
            {
                if (nextMainline.IndexOf("{") > -1)
                {
                    // The token name {BirthPlaceRows} appears in three templates, and each method
                    // handles only its own template. Here it stands for the letter sections, in
                    // GetBirthPlaceLetter for the cells, and in CreateBirthPlaceFiles for the
                    // people rows.
                    if (nextMainline == "{BirthPlaceRows}")
                    {
                        string a = "abcdefghijklmnopqrstuvwxyz";
                        for (int i = 0; i < 26; i++)
                        {
                            string letter = a.Substring(i, 1);
                            writer.AppendLine(GetBirthPlaceLetter(letter, people));
                        }
                    }
                    else
                        writer.AppendLine(nextMainline);
                }
                else
                    writer.AppendLine(nextMainline);
                nextMainline = reader.ReadLine();
            }

            string dir = Path.Combine(ExportDirRoot, "gebplekke");
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "gebpleklys.htm"), writer.ToString(), Encoding.UTF8);
        }

        /// <summary>
        /// Renders one letter section of the birth-place index in two columns. Empty places are
        /// skipped before the prefix test, and places are grouped by their stored spelling.
        /// </summary>
        private string GetBirthPlaceLetter(string letter, List<Person> people)
        {
            RaiseShowProgress("Geboortepleklys - " + letter);

            StringReader reader = new StringReader(Properties.Resources.GeboortePlekkeLysLetterTemplate);
            StringBuilder writer = new StringBuilder();
            string nextMainline = reader.ReadLine();
            while (nextMainline != null)
            {
                if (nextMainline.IndexOf("{") > -1)
                {
                    if (nextMainline.Contains("{Letter}"))
                        writer.AppendLine(nextMainline.Replace("{Letter}", letter.ToUpper()));
                    else if (nextMainline == "{BirthPlaceRows}")
                    {
                        // x cycles 1 and 2; a row opens at column 1 and closes after column 2.
                        int x = 1;
                        foreach (var item in people.Where(p => p.PlaceOfBirth.Length > 0 && p.PlaceOfBirth.ToLower().StartsWith(letter)).GroupBy(p => p.PlaceOfBirth).OrderBy(p => p.Key).Select(p => new { plek = p.Key, count = p.Count() }))
                        {
                            if (x == 1)
                                writer.AppendLine("<TR>");
                            writer.AppendLine(String.Format("<TD  align=center><A href=\"{0}.htm#{1}\">{1} ({2})</TD>", letter, item.plek, item.count.ToString()));
                            if (x == 2)
                                writer.AppendLine("</TR>");
                            if (x < 2)
                                x++;
                            else
                                x = 1;
                        }

                        // x == 2 after the loop means an odd count left one cell open, so one
                        // filler closes the row. For example, 3 places give a full row, then one
                        // place plus a filler.
                        if (x > 1){
                            writer.AppendLine("<TD>&nbsp;</TD>");
                            writer.AppendLine("</TR>");
                        }

                    }
                    else
                        writer.AppendLine(nextMainline);
                }
                else
                    writer.AppendLine(nextMainline);
                nextMainline = reader.ReadLine();
            }
            return writer.ToString();
        }

        /// <summary>
        /// Writes one birth-place detail page per letter a to z, even for letters that have no
        /// places.
        /// </summary>
        internal void CreateBirthPlaceFiles(List<Person> people)
        {
            string a = "abcdefghijklmnopqrstuvwxyz";
            for (int i = 0; i < 26; i++)
            {
                string letter = a.Substring(i, 1);
                CreateBirthPlaceFiles(letter, people);
            }
        }

        /// <summary>
        /// Each page is gebplekke/&lt;letter&gt;.htm, the target of the index links
        /// letter.htm#place.
        /// </summary>
        private void CreateBirthPlaceFiles(string letter, List<Person> people)
        {

            RaiseShowProgress("Geboorteplek - " + letter);

            StringReader reader = new StringReader(Properties.Resources.GeboortePlekkeDetailTemplate);
            StringBuilder writer = new StringBuilder();
            string nextMainline = reader.ReadLine();
            while (nextMainline != null)
            {
                if (nextMainline.IndexOf("{") > -1)
                {
                    if (nextMainline.Contains("{Letter}"))
                        writer.AppendLine(nextMainline.Replace("{Letter}", letter));
                    else if (nextMainline == "{BirthPlaceRows}")
                    {
                        // The filter and grouping match the index, so each place listed there has
                        // a block on this page.
                        foreach (var item in people.Where(p => p.PlaceOfBirth.Length > 0 && p.PlaceOfBirth.ToLower().StartsWith(letter)).GroupBy(p => p.PlaceOfBirth).OrderBy(p => p.Key).Select(p => p.Key))
                        {
                            // The row template is filled as one string, not line by line, and its
                            // {BirthPlaceRows} receives the people table for that place.
                            writer.AppendLine(Properties.Resources.GeboortePlekkeDetailRyTemplate.Replace("{BirthPlace}", item).Replace("{BirthPlaceRows}", GetBirthPlacePeople(item, people)));
                        }
                    }
                    else
                        writer.AppendLine(nextMainline);
                }
                else
                    writer.AppendLine(nextMainline);
                nextMainline = reader.ReadLine();
            }

            string dir = Path.Combine(ExportDirRoot, "gebplekke");
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, letter + ".htm"), writer.ToString(), Encoding.UTF8);

        }

        /// <summary>
        /// Builds rows for people born exactly at the given place, sorted by first name, surname
        /// and date of birth.
        /// </summary>
        private string GetBirthPlacePeople(string plek, List<Person> people)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var item in people.Where(p => p.PlaceOfBirth == plek).OrderBy(p => p.FirstName).ThenBy(p => p.Surname).ThenBy(p => p.DateOfBirth)){
                sb.AppendLine("<TR>");
                // The link climbs one folder with "../" because this page lives in gebplekke,
                // beside persone.
                sb.AppendLine(String.Format("<TD><A href=\"../persone/{0}/{1}/{2}p.htm\">{3}&nbsp;</A></TD>", GetIDMajorPart(item.Id), GetIDMinorPart(item.Id), item.Id.ToString(), item.ToString()));
                // Each value is followed by a non-breaking space, so cells with empty values still
                // have content.
                sb.AppendLine(String.Format("<TD>{0}&nbsp;</TD>", item.GenNo));
                sb.AppendLine(String.Format("<TD>{0}&nbsp;</TD>", item.DateOfBirth.ToString()));
                sb.AppendLine(String.Format("<TD>{0}&nbsp;</TD>", item.DateOfDeath.ToString()));
                sb.AppendLine("</TR>");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Writes gebjare/gebjarelys.htm: distinct birth years with their counts, four to a row,
        /// under a heading for each century.
        /// </summary>
        internal void CreateBirthYearList(List<Person> people)
        {
            RaiseShowProgress("Geboortejarelys");

            StringReader reader = new StringReader(Properties.Resources.GeboorteJareLysTemplate);
            StringBuilder writer = new StringBuilder();
            string nextMainline = reader.ReadLine();
            while (nextMainline != null)
            {
                if (nextMainline.IndexOf("{") > -1)
                {
                    if (nextMainline == "{BirthYearRows}")
                    {
                        // currentC holds the century key of the previous year. Starting at "1000"
                        // forces a heading before the first year, unless that year itself maps to
                        // "1000".
                        string currentC = "1000";
                        int c = 1;
                        foreach (var item in people.Where(p => p.DateOfBirth.HasValue).GroupBy(p => p.DateOfBirth.Year).OrderBy(j => j.Key).Select(j => new { jaar = j.Key, count = j.Count()}))
                        {
                            // The century key is the first two digits plus "00", so 1856 gives
                            // "1800" and 1903 gives "1900".
                            string c2 = item.jaar.ToString().Substring(0, 2) + "00";
                            if (currentC != c2)
                            {
                                currentC = c2;
                                // When a century ends mid-row, the open row is padded to four
                                // cells before the heading. c is the next free column, so 5 - c
                                // fillers are added; c == 2 gives three.
                                if (c > 1)
                                {
                                    for (int k = 0; k < (5 - c); k++)
                                    {
                                        writer.AppendLine("<TD>&nbsp;</TD>");
                                    }
                                }
                                // Resetting c makes the new century start on a fresh row.
                                c = 1;
                                writer.AppendLine("</TR>");
                                // The heading anchor is named after the century key, e.g.
                                // name="1800", and spans all four columns.
                                writer.AppendLine(string.Format("<TR><TD colspan=4><HR/><A name=\"{0}\"></A><B>Eeu \"{0}\"</B></TD></TR>", currentC));
                            }

                            if (c == 1)
                                writer.AppendLine("<TR>");
                            // Each year links to its own page, year.htm, in the same folder.
                            writer.AppendLine(string.Format("<TD  align=center><A href=\"{0}.htm\">{0} ({1})</TD>", item.jaar.ToString(), item.count.ToString()));
                            if (c == 4)
                                writer.AppendLine("</TR>");
                            if (c < 4)
                                c++;
                            else
                                c = 1;
                        }
                                
                        // The final row is padded the same way: with 6 years in the last century,
                        // c ends at 3, so two fillers close the row.
                        if (c > 1){
                            for (int k = 0; k < (5 - c); k++)
                            {
                                writer.AppendLine("<TD>&nbsp;</TD>");
                            }
                            writer.AppendLine("</TR>");
                        }
                    }
                    else
                        writer.AppendLine(nextMainline);
                }
                else
                    writer.AppendLine(nextMainline);
                nextMainline = reader.ReadLine();
            }

            string dir = Path.Combine(ExportDirRoot, "gebjare");
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "gebjarelys.htm"), writer.ToString(), Encoding.UTF8);

        }

        /// <summary>
        /// Writes one page for each distinct birth year among people with a date of birth; the
        /// ascending order only affects the order of files and progress messages.
        /// </summary>
        internal void CreateBirthYearFiles(List<Person> people)
        {
            foreach (var item in people.Where(p => p.DateOfBirth.HasValue).GroupBy(p => p.DateOfBirth.Year).OrderBy(j => j.Key).Select(j => j.Key))
            {
                CreateBirthYearFiles(item, people);
            }
        }

        /// <summary>
        /// The page for one year, written as gebjare/&lt;year&gt;.htm, the target of the links on
        /// the year list.
        /// </summary>
        private void CreateBirthYearFiles(int year, List<Person> people)
        {
            RaiseShowProgress("Geboortejaar " + year.ToString());

            StringReader reader = new StringReader(Properties.Resources.GeboorteJarePersoneTemplate);
            StringBuilder writer = new StringBuilder();
            string nextMainline = reader.ReadLine();
            while (nextMainline != null)
            {
                if (nextMainline.IndexOf("{") > -1)
                {
                    if (nextMainline.Contains("{Year}"))
                        writer.AppendLine(nextMainline.Replace("{Year}", year.ToString()));
                    else if (nextMainline == "{People}")
                    {
                        // A fixed header row is written before the people, so a year page always
                        // has column titles.
                        writer.AppendLine("<TR>");
                        writer.AppendLine("<TD bgcolor=silver>Naam</TD>");
                        writer.AppendLine("<TD bgcolor=silver>Genealogiese no.</TD>");
                        writer.AppendLine("<TD bgcolor=silver>Geboorte</TD>");
                        writer.AppendLine("<TD bgcolor=silver>Sterf</TD>");
                        writer.AppendLine("</TR>");

                        // People born in that year, sorted by first name, surname and date of
                        // birth.
                        foreach (var item in people.Where(p => p.DateOfBirth.HasValue && p.DateOfBirth.Year == year).OrderBy(p => p.FirstName).ThenBy(p => p.Surname).ThenBy(p => p.DateOfBirth))
                        {
                            writer.AppendLine("<TR>");
                            writer.AppendLine("<TD>");
                            // "../" leads from gebjare up to the persone folder.
                            writer.AppendLine(String.Format("<A href=\"../persone/{0}/{1}/{2}p.htm\">{3}</A>", GetIDMajorPart(item.Id), GetIDMinorPart(item.Id), item.Id.ToString(), item.ToString()));
                            writer.AppendLine("</TD>");
                            writer.AppendLine(String.Format("<TD>{0}&nbsp;</TD>", item.GenNo));
                            writer.AppendLine(String.Format("<TD>{0}&nbsp;</TD>", item.DateOfBirth.ToString()));
                            writer.AppendLine(String.Format("<TD>{0}&nbsp;</TD>", item.DateOfDeath.ToString()));
                            writer.AppendLine("</TR>");
                        }

                    }
                    else
                        writer.AppendLine(nextMainline);
                }
                else
                    writer.AppendLine(nextMainline);
                nextMainline = reader.ReadLine();
            }

            string dir = Path.Combine(ExportDirRoot, "gebjare");
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, year.ToString() + ".htm"), writer.ToString(), Encoding.UTF8);
        }

        /// <summary>
        /// Writes the first-name index for one gender to mansname/mansname.htm or
        /// vrouename/vrouename.htm. It has one section per letter a to z, each with a heading row
        /// and then two names per row with counts.
        /// </summary>
        internal void CreateNamesList(List<Person> people, bool male)
        {
            RaiseShowProgress((male ? "Mans" : "Vroue") + "namelys");

            StringReader reader = new StringReader(Properties.Resources.VoornameLysTemplate);
            StringBuilder writer = new StringBuilder();
            string nextMainline = reader.ReadLine();
            while (nextMainline != null)
            {
                if (nextMainline.IndexOf("{") > -1)
                {
                    if (nextMainline.Contains("{Gender}"))
                        writer.AppendLine(nextMainline.Replace("{Gender}", male ? "Mans" : "Vroue"));
                    else if (nextMainline == "{FirstNameRows}")
                    {
                        string a = "abcdefghijklmnopqrstuvwxyz";
                        for (int i = 0; i < 26; i++)
                        {
                            string letter = a.Substring(i, 1);
                            writer.AppendLine("<TR>");
                            // The heading row carries an anchor named after the letter, so the
                            // index can be jumped to by letter.
                            writer.AppendLine(String.Format("<TD colspan=2 bgColor=silver align=center>Name wat begin met {0}<A name=\"{0}\"></A></TD>", letter.ToLower()));
                            writer.AppendLine("</TR>");

                            int x = 1;
                            // The whole FirstName string is one entry, so "Jan Hendrik" and "Jan"
                            // are listed separately; only people of the chosen gender are counted.
                            foreach (var item in people.Where(p=>p.FirstName.ToLower().StartsWith(letter) && p.IsMale == male).GroupBy(p=>p.FirstName).OrderBy(n=>n.Key).Select(n=>new{name = n.Key, count = n.Count()})){
                                if (x == 1)
                                    writer.AppendLine("<TR>");
                                // Links point to letter.htm#name, matching the anchors written by
                                // CreateNamesPeople.
                                writer.AppendLine(String.Format("<TD align=center><A href=\"{0}.htm#{1}\">{1} ({2})</TD>", letter, item.name, item.count.ToString()));
                                if (x == 2)
                                    writer.AppendLine("</TR>");
                                if (x < 2)
                                    x++;
                                else
                                    x = 1;
                            }
                                            
                            // x == 2 means one cell is open, and 3 - x gives one filler before the
                            // row is closed.
                            if (x > 1){
                                for (int j = 0; j < 3 - x; j++)
                                {
                                    writer.AppendLine("<TD>&nbsp;</TD>");
                                }
                                writer.AppendLine("</TR>");
                            }

                        }
                    }
                    else
                        writer.AppendLine(nextMainline);
                }
                else
                    writer.AppendLine(nextMainline);
                nextMainline = reader.ReadLine();
            }

            string dir = Path.Combine(ExportDirRoot, (male ? "mans" : "vroue") + "name");
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, (male ? "mans" : "vroue") + "name.htm"), writer.ToString(), Encoding.UTF8);

        }

        /// <summary>
        /// Writes the 26 per-letter first-name pages for one gender into the same folder as the
        /// index.
        /// </summary>
        internal void CreateNamesFiles(List<Person> people, bool male)
        {
            string a = "abcdefghijklmnopqrstuvwxyz";
            for (int i = 0; i < 26; i++)
            {
                string letter = a.Substring(i, 1);
                CreateNamesFiles(letter, people, male);
            }
        }

        private void CreateNamesFiles(string letter, List<Person> people, bool male)
        {
            RaiseShowProgress((male ? "Mans" : "Vroue") + "name - " + letter);

            StringReader reader = new StringReader(Properties.Resources.VoornameDetailTemplate);
            StringBuilder writer = new StringBuilder();
            string nextMainline = reader.ReadLine();
            while (nextMainline != null)
            {
                if (nextMainline.IndexOf("{") > -1)
                {
                    // {Letter} is filled, in upper case, only on a line that also holds {Gender};
                    // a line with only {Letter} is copied unchanged.
                    if (nextMainline.Contains("{Gender}"))
                        writer.AppendLine(nextMainline.Replace("{Gender}", male ? "Mans" : "Vroue").Replace("{Letter}", letter.ToUpper()));
                    else if (nextMainline == "{FirstNameRows}")
                    {
                        // One block for each distinct first name of this letter and gender, in
                        // sorted order.
                        foreach (var item in people.Where(p => p.FirstName.ToLower().StartsWith(letter) && p.IsMale == male).GroupBy(p => p.FirstName).OrderBy(n => n.Key).Select(n => n.Key))
                        {
                            writer.AppendLine(CreateNamesPeople(item, people, male));
                        }
                    }
                    else
                        writer.AppendLine(nextMainline);
                }
                else
                    writer.AppendLine(nextMainline);
                nextMainline = reader.ReadLine();
            }

            string dir = Path.Combine(ExportDirRoot, (male ? "mans" : "vroue") + "name");
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, letter + ".htm"), writer.ToString(), Encoding.UTF8);
        }

        /// <summary>
        /// Builds the block for one first name. It writes a heading row with an anchor named after
        /// the name, then a header row. Then comes one row for each person of that gender with
        /// exactly this first name, and finally an empty spacer row.
        /// </summary>
        private string CreateNamesPeople(string name, List<Person> people, bool male)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<TR>");
            sb.AppendLine(String.Format("<TD colspan=\"4\"><A name=\"{0}\"></A><B>{0}</B></TD>", name));
            sb.AppendLine("</TR>");

            sb.AppendLine("<TR>");
            sb.AppendLine("<TD bgcolor=silver>Naam</TD>");
            sb.AppendLine("<TD bgcolor=silver>Genealogiese no.</TD>");
            sb.AppendLine("<TD bgcolor=silver>Geboorte</TD>");
            sb.AppendLine("<TD bgcolor=silver>Sterf</TD>");
            sb.AppendLine("</TR>");

            // All rows share the same first name, so the effective order is surname, then date of
            // birth.
            foreach (var item in people.Where(s => s.FirstName == name && s.IsMale == male).OrderBy(p => p.FirstName).ThenBy(p => p.Surname).ThenBy(p =>p.DateOfBirth))
            {
                sb.AppendLine("<TR>");
                sb.AppendLine("<TD>");
                // "../" leads from the names folder to persone.
                sb.AppendLine(String.Format("<A href=\"../persone/{0}/{1}/{2}p.htm\">{3}</A>", GetIDMajorPart(item.Id), GetIDMinorPart(item.Id), item.Id.ToString(), item.ToString()));
                sb.AppendLine("</TD>");
                sb.AppendLine(String.Format("<TD>{0}&nbsp;</TD>", item.GenNo));
                sb.AppendLine(String.Format("<TD>{0}&nbsp;</TD>", item.DateOfBirth.ToString()));
                sb.AppendLine(String.Format("<TD>{0}&nbsp;</TD>", item.DateOfDeath.ToString()));
                sb.AppendLine("</TR>");
            }

            sb.AppendLine("<TR>");
            sb.AppendLine("<TD colspan=\"4\">&nbsp;</TD>");
            sb.AppendLine("</TR>");

            return sb.ToString();

        }

        /// <summary>
        /// Writes dbstatistieke.htm and dbstatistics.htm at the export root from one template read
        /// whole. The counts are computed once and put into both copies; only the labels and the
        /// links between the three statistics pages differ by language.
        /// </summary>
        internal void CreateDatabaseStatistics(GFDBDatabase gfdbDatabase)
        {
            RaiseShowProgress("DB stats");

            string nextItem;
            string htmlNl1 = "", htmlEn1 = "";
            StringReader reader = new StringReader(Properties.Resources.DatabasisStatsTemplate);
            // ReadToEnd takes the whole template, so tokens are replaced across the full text
            // rather than line by line.
            nextItem = reader.ReadToEnd();

            int totalPeople = gfdbDatabase.DataContainer.Persons.Count;

            // Men and women are split on IsMale alone, so the two counts always add up to
            // totalPeople. For example, 3 men among 8 people give 37.50 and 62.50.
            int men = gfdbDatabase.DataContainer.Persons.Where(p => p.IsMale).Count();
            // The 100.0 makes the division floating point; integer division would give 0 for any
            // share below the whole.
            double menPerc = (100.0 * men / totalPeople);
            int women = gfdbDatabase.DataContainer.Persons.Where(p => !p.IsMale).Count();
            double womenPerc = (100.0 * women / totalPeople);

            int marriages = gfdbDatabase.DataContainer.Marriages.Count;
            // Entries of SurnameCache are counted after dropping null, empty and "(Onbekend)"; any
            // uniqueness comes from the cache itself.
            int surnames = gfdbDatabase.SurnameCache.Where(s => s != null && s.Length > 0 && s != "(Onbekend)").Count();
            int places = gfdbDatabase.PlacesCache.Where(s => s != null && s.Length > 0 && s != "(Onbekend)").Count();
            int progenitors = gfdbDatabase.DataContainer.Persons.Where(p => p.IsProgenitor).Count();
            // A father is a man for whom Globals.Children returns at least one person; mothers are
            // counted the same way among women.
            int fathers = gfdbDatabase.DataContainer.Persons.Where(p => p.IsMale && Globals.Children(p).Count > 0).Count();
            int mothers = gfdbDatabase.DataContainer.Persons.Where(p => !p.IsMale && Globals.Children(p).Count > 0).Count();
            // Anyone with FatherId 0 counts, progenitors included; unknownBoth is the overlap of
            // this count and the next.
            int unknownFathers = gfdbDatabase.DataContainer.Persons.Where(p => p.FatherId == 0).Count();
            int unknownMothers = gfdbDatabase.DataContainer.Persons.Where(p => p.MotherId == 0).Count();
            int unknownBoth = gfdbDatabase.DataContainer.Persons.Where(p => p.FatherId == 0 && p.MotherId == 0).Count();

            // The numbers are put in first and the label chain follows; the English copy repeats
            // the same number substitution from the template.
            htmlNl1 = nextItem
                .Replace("{PersonsCount}", totalPeople.ToString())
                .Replace("{MenCount}", men.ToString())
                .Replace("{MenPerc}", menPerc.ToString("0.00"))
                .Replace("{WomenCount}", women.ToString())
                .Replace("{WomenPerc}", womenPerc.ToString("0.00"))
                .Replace("{MarriagesCount}", marriages.ToString())
                .Replace("{SurnamesCount}", surnames.ToString())
                .Replace("{PlacesCount}", places.ToString())
                .Replace("{ProgenitorsCount}", progenitors.ToString())
                .Replace("{FathersCount}", fathers.ToString())
                .Replace("{MothersCount}", mothers.ToString())
                .Replace("{UnknownFathersCount}", unknownFathers.ToString())
                .Replace("{UnknownMothersCount}", unknownMothers.ToString())
                .Replace("{UnknownFatherAndMothersCount}", unknownBoth.ToString());

            // Afrikaans labels and file names. The three link tokens point at the Afrikaans pages,
            // so navigation stays in one language.
            htmlNl1 = htmlNl1.Replace("{Title}", "Databasis statistieke");
            htmlNl1 = htmlNl1.Replace("{DescriptionLabel}", "Beskrywing");
            htmlNl1 = htmlNl1.Replace("{CountLabel}", "Aantal");
            htmlNl1 = htmlNl1.Replace("{PersonsLabel}", "Persone");
            htmlNl1 = htmlNl1.Replace("{MenLabel}", "Mans");
            htmlNl1 = htmlNl1.Replace("{WomenLabel}", "Vroue");
            htmlNl1 = htmlNl1.Replace("{MarriagesLabel}", "Huwelike");
            htmlNl1 = htmlNl1.Replace("{SurnamesLabel}", "Unieke vanne");
            htmlNl1 = htmlNl1.Replace("{PlacesLabel}", "Unieke plekname");
            htmlNl1 = htmlNl1.Replace("{ProgenitorsLabel}", "Stamvaders");
            htmlNl1 = htmlNl1.Replace("{FathersLabel}", "Vaders");
            htmlNl1 = htmlNl1.Replace("{MothersLabel}", "Moeders");
            htmlNl1 = htmlNl1.Replace("{UnknownFathersLabel}", "Kinders by onbekende vader");
            htmlNl1 = htmlNl1.Replace("{UnknownMothersLabel}", "Kinders by onbekende moeder");
            htmlNl1 = htmlNl1.Replace("{UnknownFatherAndMothersLabel}", "Kinders by onbekende vader en moeder");
            htmlNl1 = htmlNl1.Replace("{DBstatisticsLink}", "dbstatistieke.htm");
            htmlNl1 = htmlNl1.Replace("{DBstatisticsLabel}", "Databasis Statistieke");
            htmlNl1 = htmlNl1.Replace("{Top25StatisticsLink}", "top25statistieke.htm");
            htmlNl1 = htmlNl1.Replace("{Top25StatisticsLabel}", "Top 25 Statistieke");
            htmlNl1 = htmlNl1.Replace("{AgeDifferenceStatistics}", "ouderdomverskilstatistieke.htm");
            htmlNl1 = htmlNl1.Replace("{AgeDifferenceStatisticsLabel}", "Ouderdomsverskil Statistieke");

            // A second copy built from the unchanged template text. Strings are immutable, so the
            // Afrikaans replacements above do not affect it.
            htmlEn1 = nextItem
                .Replace("{PersonsCount}", totalPeople.ToString())
                .Replace("{MenCount}", men.ToString())
                .Replace("{MenPerc}", menPerc.ToString("0.00"))
                .Replace("{WomenCount}", women.ToString())
                .Replace("{WomenPerc}", womenPerc.ToString("0.00"))
                .Replace("{MarriagesCount}", marriages.ToString())
                .Replace("{SurnamesCount}", surnames.ToString())
                .Replace("{PlacesCount}", places.ToString())
                .Replace("{ProgenitorsCount}", progenitors.ToString())
                .Replace("{FathersCount}", fathers.ToString())
                .Replace("{MothersCount}", mothers.ToString())
                .Replace("{UnknownFathersCount}", unknownFathers.ToString())
                .Replace("{UnknownMothersCount}", unknownMothers.ToString())
                .Replace("{UnknownFatherAndMothersCount}", unknownBoth.ToString());

            // English labels; the link targets must match the English file names written by the
            // three statistics methods.
            htmlEn1 = htmlEn1.Replace("{Title}", "Database statistics");
            htmlEn1 = htmlEn1.Replace("{DescriptionLabel}", "Description");
            htmlEn1 = htmlEn1.Replace("{CountLabel}", "Count");
            htmlEn1 = htmlEn1.Replace("{PersonsLabel}", "People");
            htmlEn1 = htmlEn1.Replace("{MenLabel}", "Men");
            htmlEn1 = htmlEn1.Replace("{WomenLabel}", "Women");
            htmlEn1 = htmlEn1.Replace("{MarriagesLabel}", "Marriages");
            htmlEn1 = htmlEn1.Replace("{SurnamesLabel}", "Unique surnames");
            htmlEn1 = htmlEn1.Replace("{PlacesLabel}", "Unique place names");
            htmlEn1 = htmlEn1.Replace("{ProgenitorsLabel}", "Progenitors");
            htmlEn1 = htmlEn1.Replace("{FathersLabel}", "Fathers");
            htmlEn1 = htmlEn1.Replace("{MothersLabel}", "Mothers");
            htmlEn1 = htmlEn1.Replace("{UnknownFathersLabel}", "Children by unknown father");
            htmlEn1 = htmlEn1.Replace("{UnknownMothersLabel}", "Children by unknown mother");
            htmlEn1 = htmlEn1.Replace("{UnknownFatherAndMothersLabel}", "Children by unknown father and mother");
            htmlEn1 = htmlEn1.Replace("{DBstatisticsLink}", "dbstatistics.htm");
            htmlEn1 = htmlEn1.Replace("{DBstatisticsLabel}", "Database Statistics");
            htmlEn1 = htmlEn1.Replace("{Top25StatisticsLink}", "top25statistics.htm");
            htmlEn1 = htmlEn1.Replace("{Top25StatisticsLabel}", "Top 25 Statistics");
            htmlEn1 = htmlEn1.Replace("{AgeDifferenceStatistics}", "agedifferenceStatistics.htm");
            htmlEn1 = htmlEn1.Replace("{AgeDifferenceStatisticsLabel}", "Age difference Statistics");

            // Path.Combine with a single part returns it unchanged, so the pages go straight into
            // ExportDirRoot.
            string dir = Path.Combine(new string[] { ExportDirRoot });
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);

            // Both files are overwritten on each run.
            File.WriteAllText(Path.Combine(dir, "dbstatistieke.htm"), htmlNl1, Encoding.UTF8);
            File.WriteAllText(Path.Combine(dir, "dbstatistics.htm"), htmlEn1, Encoding.UTF8);
        }

        /// <summary>
        /// Writes top25statistieke.htm and top25statistics.htm. Each section builds table rows and
        /// replaces its content token in the shared template text; the text is then copied twice
        /// and given Afrikaans or English labels. Lists are sorted by count, descending, and cut to
        /// 25. OrderByDescending is stable, so ties keep the order in which the groups first
        /// appear.
        /// </summary>
        internal void CreateTop25Stats(GFDBDatabase gfdbDatabase)
        {
            RaiseShowProgress("Top 25 stats");

            // sb is reused by the two unique-name sections, each of which assigns a new builder
            // first.
            StringBuilder sb;
            string nextItem;
            string htmlNl1 = "", htmlEn1 = "";
            StringReader reader = new StringReader(Properties.Resources.Top25StatsTemplate);
            // Read whole, as in CreateDatabaseStatistics.
            nextItem = reader.ReadToEnd();
            
            #region top 25 men first names
            RaiseShowProgress("Top 25 Men firstnames");
            StringBuilder mfn = new StringBuilder();
            // People from GetAllMen are grouped by the full FirstName string; those whose first
            // name is exactly "(Onbekend)" are left out.
            foreach (var item in gfdbDatabase.GetAllMen().Where(p => p.FirstName != "(Onbekend)").GroupBy(p => p.FirstName).Select(g => new { Name = g.Key, Count = g.Count() }).OrderByDescending(or => or.Count).Take(25))
            {
                mfn.AppendLine("<tr>");
                // Names pass through HTMLWriterBase.EscapeText before going into the cell.
                mfn.AppendLine(string.Format("<td>{0}</td>", HTMLWriterBase.EscapeText(item.Name, false)));
                mfn.AppendLine(string.Format("<td>{0}</td>", item.Count.ToString()));
                mfn.AppendLine("</tr>");
            }

            nextItem = nextItem.Replace("{MenFirstNamesContent}", mfn.ToString());
            #endregion
            #region top 25 women first names 
            RaiseShowProgress("Top 25 Women firstnames");

            StringBuilder wfn = new StringBuilder();
            foreach (var item in gfdbDatabase.GetAllWomen().Where(p => p.FirstName != "(Onbekend)").GroupBy(p => p.FirstName).Select(g => new { Name = g.Key, Count = g.Count() }).OrderByDescending(or => or.Count).Take(25))
            {
                wfn.AppendLine("<tr>");
                wfn.AppendLine(string.Format("<td>{0}</td>", HTMLWriterBase.EscapeText(item.Name, false)));
                wfn.AppendLine(string.Format("<td>{0}</td>", item.Count.ToString()));
                wfn.AppendLine("</tr>");
            }

            nextItem = nextItem.Replace("{WomenFirstNamesContent}", wfn.ToString());
            #endregion
            #region top 25 unique men names
            RaiseShowProgress("Top 25 unique men names");

            // Unique names count single words: each first-name string is split on spaces, so "Jan
            // Hendrik" and "Jan" give Jan 2 and Hendrik 1. Empty pieces from double spaces are
            // dropped. This and the later sections read Globals.GFDBDatabase rather than the
            // gfdbDatabase parameter.
            List<string> fnl = new List<string>();
            foreach (var item in Globals.GFDBDatabase.DataContainer.Persons.Where(p => p.IsMale).Select(p => p.FirstName))
                foreach (var item2 in item.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    fnl.Add(item2);

            sb = new StringBuilder();
            // "(Onbekend)" is removed after splitting, so only a word equal to it is excluded.
            foreach (var v in fnl.Where(u => u != "(Onbekend)").GroupBy(u => u).Select(g => new { Name = g.Key, Count = g.Count() }).OrderByDescending(ob => ob.Count).Take(25))
            {
                sb.AppendLine("<tr>");
                sb.AppendLine(string.Format("<td>{0}</td>", HTMLWriterBase.EscapeText(v.Name, false)));
                sb.AppendLine(string.Format("<td>{0}</td>", v.Count.ToString()));
                sb.AppendLine("</tr>");
            }

            nextItem = nextItem.Replace("{UniqueMenNamesContent}", sb.ToString());
            #endregion
            #region top 25 unique women names
            RaiseShowProgress("Top 25 unique men names");

            // The same split for women, into a new list so the men's words are not counted again.
            fnl = new List<string>();
            foreach (var item in Globals.GFDBDatabase.DataContainer.Persons.Where(p => !p.IsMale).Select(p => p.FirstName))
                foreach (var item2 in item.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    fnl.Add(item2);

            sb = new StringBuilder();
            foreach (var v in fnl.Where(u => u != "(Onbekend)").GroupBy(u => u).Select(g => new { Name = g.Key, Count = g.Count() }).OrderByDescending(ob => ob.Count).Take(25))
            {
                sb.AppendLine("<tr>");
                sb.AppendLine(string.Format("<td>{0}</td>", HTMLWriterBase.EscapeText(v.Name, false)));
                sb.AppendLine(string.Format("<td>{0}</td>", v.Count.ToString()));
                sb.AppendLine("</tr>");
            }

            nextItem = nextItem.Replace("{UniqueWomenNamesContent}", sb.ToString());
            #endregion

            #region top 25 place of birth
            RaiseShowProgress("Top 25 places of birth");

            StringBuilder pl = new StringBuilder();
            // Empty birth places are skipped, and places are grouped by their stored spelling.
            foreach (var v in Globals.GFDBDatabase.DataContainer.Persons.Where(gp => gp.PlaceOfBirth.Length > 0).GroupBy(gp => gp.PlaceOfBirth).Select(g => new { Name = g.Key, Count = g.Count() }).OrderByDescending(ob => ob.Count).Take(25))
            { 
                pl.AppendLine("<tr>");
                pl.AppendLine(string.Format("<td>{0}</td>", HTMLWriterBase.EscapeText(v.Name, false)));
                pl.AppendLine(string.Format("<td>{0}</td>", v.Count.ToString()));
                pl.AppendLine("</tr>");
            }

            nextItem = nextItem.Replace("{PlaceofBirthContent}", pl.ToString());
            #endregion
            #region top 25 place of death
            RaiseShowProgress("Top 25 places of death");

            pl = new StringBuilder();
            // Death places follow the same rule as birth places, with pl given a new builder.
            foreach (var v in Globals.GFDBDatabase.DataContainer.Persons.Where(gp => gp.PlaceOfDeath.Length > 0).GroupBy(gp => gp.PlaceOfDeath).Select(g => new { Name = g.Key, Count = g.Count() }).OrderByDescending(ob => ob.Count).Take(25))
            {
                pl.AppendLine("<tr>");
                pl.AppendLine(string.Format("<td>{0}</td>", HTMLWriterBase.EscapeText(v.Name, false)));
                pl.AppendLine(string.Format("<td>{0}</td>", v.Count.ToString()));
                pl.AppendLine("</tr>");
            }

            nextItem = nextItem.Replace("{PlaceofDeathContent}", pl.ToString());
            #endregion

            #region top 25 fathers with most children
            RaiseShowProgress("Top 25 fathers with most children");

            StringBuilder fc = new StringBuilder();
            // Children whose Father object is found are grouped by FatherId, and the group size is
            // the child count in the last column. Globals.Sons and Globals.Daughers are queried
            // separately for the other two columns.
            foreach (var v in Globals.GFDBDatabase.DataContainer.Persons.Where(f => f.Father != null).GroupBy(f => f.FatherId).Select(g => new { FatherId = g.Key, Count = g.Count() }).OrderByDescending(oc => oc.Count).Take(25))
            {
                // The father record is fetched by id to build the link and the display text.
                Person father = Globals.GFDBDatabase.GetPersonById(v.FatherId);
                // Links have no "../" because the statistics pages sit at the export root, next to
                // persone. Spaces in the display text become non-breaking so the name stays on one
                // line.
                string d = string.Format("<a href=\"persone/{0}/{1}/{2}p.htm\">{3}</a>", GetIDMajorPart(father.Id), GetIDMinorPart(father.Id), father.Id.ToString(), father.ToFirstNameSurnameYOBAndYODHtml().Replace(" ", "&nbsp;"));
                fc.AppendLine("<tr>");
                fc.AppendLine(string.Format("<td>{0}</td>", d));
                fc.AppendLine(string.Format("<td>{0}</td>", Globals.Sons(father).Count.ToString()));
                fc.AppendLine(string.Format("<td>{0}</td>", Globals.Daughers(father).Count.ToString()));
                fc.AppendLine(string.Format("<td>{0}</td>", v.Count.ToString()));
                fc.AppendLine("</tr>");
            }

            nextItem = nextItem.Replace("{FathersContent}", fc.ToString());
            #endregion
            #region top 25 mothers with most children
            RaiseShowProgress("Top 25 mothers with most children");

            fc = new StringBuilder();
            // Mirror of the fathers section, grouped by MotherId.
            foreach (var v in Globals.GFDBDatabase.DataContainer.Persons.Where(f => f.Mother != null).GroupBy(f => f.MotherId).Select(g => new { MotherId = g.Key, Count = g.Count() }).OrderByDescending(oc => oc.Count).Take(25))
            {
                Person mother = Globals.GFDBDatabase.GetPersonById(v.MotherId);
                string d = string.Format("<a href=\"persone/{0}/{1}/{2}p.htm\">{3}</a>", GetIDMajorPart(mother.Id), GetIDMinorPart(mother.Id), mother.Id.ToString(), mother.ToFirstNameSurnameYOBAndYODHtml().Replace(" ", "&nbsp;"));
                fc.AppendLine("<tr>");
                fc.AppendLine(string.Format("<td>{0}</td>", d));
                fc.AppendLine(string.Format("<td>{0}</td>", Globals.Sons(mother).Count.ToString()));
                fc.AppendLine(string.Format("<td>{0}</td>", Globals.Daughers(mother).Count.ToString()));
                fc.AppendLine(string.Format("<td>{0}</td>", v.Count.ToString()));
                fc.AppendLine("</tr>");
            }

            nextItem = nextItem.Replace("{MothersContent}", fc.ToString());
            #endregion

            #region top 25 oldest people
            RaiseShowProgress("Top 25 oldest people");

            fc = new StringBuilder();
            // Only people with both dates count. The age is the difference of the years, so it can
            // be off by one, which is why the cell shows "~". For example, born December 1850 and
            // died January 1930 shows ~80. Equal ages are ordered by the person's text.
            foreach (var item in Globals.GFDBDatabase.DataContainer.Persons.Where(p => !p.DateOfBirth.IsEmpty() && !p.DateOfDeath.IsEmpty()).OrderByDescending(p => p.DateOfDeath.Year - p.DateOfBirth.Year).ThenBy(p => p.ToString()).Take(25))
            {
                string d = string.Format("<a href=\"persone/{0}/{1}/{2}p.htm\">{3}</a>", GetIDMajorPart(item.Id), GetIDMinorPart(item.Id), item.Id.ToString(), item.ToFirstNameSurnameYOBAndYODHtml().Replace(" ", "&nbsp;"));
                fc.AppendLine("<tr>");
                fc.AppendLine(string.Format("<td>{0}</td>", d));
                fc.AppendLine(string.Format("<td>{0}</td>", item.DateOfBirthStr));
                fc.AppendLine(string.Format("<td>{0}</td>", item.DateOfDeathStr));
                fc.AppendLine(string.Format("<td>{0}</td>", "~" + (item.DateOfDeath.Year - item.DateOfBirth.Year).ToString()));
                fc.AppendLine("</tr>");
            }

            nextItem = nextItem.Replace("{OldestPersonContent}", fc.ToString());
            #endregion
            #region top 25 men married more than 1 time
            RaiseShowProgress("Top 25 men remarried");

            fc = new StringBuilder();
            // Marriages whose Husband object is found are grouped by HusbandId and sorted by the
            // number of marriages. No minimum is set, so men married once fill the list when fewer
            // than 25 married more often.
            foreach (var v in Globals.GFDBDatabase.DataContainer.Marriages.Where(m => m.Husband != null).GroupBy(m=>m.HusbandId).OrderByDescending(o=>o.Count()).Select(g=>new {HusbandId = g.Key, MarriageCount = g.Count()}).Take(25))
            {
                Person husband = Globals.GFDBDatabase.GetPersonById(v.HusbandId);
                string d = string.Format("<a href=\"persone/{0}/{1}/{2}p.htm\">{3}</a>", GetIDMajorPart(husband.Id), GetIDMinorPart(husband.Id), husband.Id.ToString(), husband.ToFirstNameSurnameYOBAndYODHtml().Replace(" ", "&nbsp;"));
                fc.AppendLine("<tr>");
                fc.AppendLine(string.Format("<td>{0}</td>", d));
                fc.AppendLine(string.Format("<td>{0}</td>", v.MarriageCount));

                fc.AppendLine("</tr>");
            }

            nextItem = nextItem.Replace("{MenMarriageCountContent}", fc.ToString());
            #endregion
            #region top 25 women married more than 1 time
            RaiseShowProgress("Top 25 women remarried");

            fc = new StringBuilder();
            // The same for wives, keyed on WifeId.
            foreach (var v in Globals.GFDBDatabase.DataContainer.Marriages.Where(m => m.Wife != null).GroupBy(m => m.WifeId).OrderByDescending(o => o.Count()).Select(g => new { WifeId = g.Key, MarriageCount = g.Count() }).Take(25))
            {
                Person wife = Globals.GFDBDatabase.GetPersonById(v.WifeId);
                string d = string.Format("<a href=\"persone/{0}/{1}/{2}p.htm\">{3}</a>", GetIDMajorPart(wife.Id), GetIDMinorPart(wife.Id), wife.Id.ToString(), wife.ToFirstNameSurnameYOBAndYODHtml().Replace(" ", "&nbsp;"));
                fc.AppendLine("<tr>");
                fc.AppendLine(string.Format("<td>{0}</td>", d));
                fc.AppendLine(string.Format("<td>{0}</td>", v.MarriageCount));

                fc.AppendLine("</tr>");
            }

            nextItem = nextItem.Replace("{WomenMarriageCountContent}", fc.ToString());
            #endregion

            #region surnames by most men and most women etc.
            RaiseShowProgress("Top 25 surnames");

            StringBuilder sn = new StringBuilder();
            // Surnames are grouped over every person with no exclusions. Each row gives the men,
            // women and total counts, and the list is ordered by the total.
            foreach (var v in Globals.GFDBDatabase.DataContainer.Persons.GroupBy(p => p.Surname).OrderByDescending(g => g.Count()).Select(g => new { Surname = g.Key, Men = g.Where(p => p.IsMale).Count(), Women = g.Where(p => !p.IsMale).Count(), Count = g.Count() }).Take(25))
            {
                sn.AppendLine("<tr>");
                // Spaces in the surname become non-breaking so multi-word surnames stay on one
                // line.
                sn.AppendLine(string.Format("<td>{0}</td>", v.Surname.Replace(" ", "&nbsp;")));
                sn.AppendLine(string.Format("<td>{0}</td>", v.Men));
                sn.AppendLine(string.Format("<td>{0}</td>", v.Women));
                sn.AppendLine(string.Format("<td>{0}</td>", v.Count));
                sn.AppendLine("</tr>");
            }

            nextItem = nextItem.Replace("{SurnamesCountContent}", sn.ToString());
            #endregion

            // Both language copies start from the same filled text; the label replacements on one
            // do not touch the other.
            htmlNl1 = nextItem;

            htmlNl1 = htmlNl1.Replace("{Title}", "Top 25 statistieke");
            htmlNl1 = htmlNl1.Replace("{NamesLabel}", "Name");
            htmlNl1 = htmlNl1.Replace("{MenFirstNamesLabel}", "Mansvoorname");
            htmlNl1 = htmlNl1.Replace("{WomenFirstNamesLabel}", "Vrouvoorname");
            htmlNl1 = htmlNl1.Replace("{UniqueMenNamesLabel}", "Unieke&nbsp;mansname");
            htmlNl1 = htmlNl1.Replace("{UniqueWomenNamesLabel}", "Unieke&nbsp;vrouename");
            htmlNl1 = htmlNl1.Replace("{PlacesLabel}", "Plekke");
            htmlNl1 = htmlNl1.Replace("{PlaceofBirthLabel}", "Geboorteplekke");
            htmlNl1 = htmlNl1.Replace("{PlaceofDeathLabel}", "Sterfplekke");
            htmlNl1 = htmlNl1.Replace("{NameLabel}", "Naam");
            htmlNl1 = htmlNl1.Replace("{CountLabel}", "Aantal");
            htmlNl1 = htmlNl1.Replace("{ParentsLabel}", "Ouers");
            htmlNl1 = htmlNl1.Replace("{FathersLabel}", "Vaders");
            htmlNl1 = htmlNl1.Replace("{MothersLabel}", "Moeders");
            htmlNl1 = htmlNl1.Replace("{FathersWithMostChildrenLabel}", "Vaders&nbsp;met&nbsp;meeste&nbsp;kinders");
            htmlNl1 = htmlNl1.Replace("{MothersWithMostChildrenLabel}", "Moeders&nbsp;met&nbsp;meeste&nbsp;kinders");
            htmlNl1 = htmlNl1.Replace("{FatherLabel}", "Vader");
            htmlNl1 = htmlNl1.Replace("{MotherLabel}", "Moeder");
            htmlNl1 = htmlNl1.Replace("{SonsLabel}", "Seuns");
            htmlNl1 = htmlNl1.Replace("{DaughtersLabel}", "Dogters");
            htmlNl1 = htmlNl1.Replace("{ChildrenLabel}", "Kinders");
            htmlNl1 = htmlNl1.Replace("{AgesLabel}", "Ouderdomme");
            htmlNl1 = htmlNl1.Replace("{OldestPersonsLabel}", "Oudste&nbsp;persone");
            htmlNl1 = htmlNl1.Replace("{PersonLabel}", "Persoon");
            htmlNl1 = htmlNl1.Replace("{BirthLabel}", "Geboorte");
            htmlNl1 = htmlNl1.Replace("{DeathLabel}", "Dood");
            htmlNl1 = htmlNl1.Replace("{AgeLabel}", "Ouderdom");
            htmlNl1 = htmlNl1.Replace("{MarriagesLabel}", "Huwelike");
            htmlNl1 = htmlNl1.Replace("{MenMarriageCountLabel}", "Mans weer getroud");
            htmlNl1 = htmlNl1.Replace("{WomenMarriageCountLabel}", "Vrouens weer getroud");
            htmlNl1 = htmlNl1.Replace("{SurnamesLabel}", "Vanne");
            htmlNl1 = htmlNl1.Replace("{SurnameLabel}", "Van");
            htmlNl1 = htmlNl1.Replace("{MenLabel}", "Mans");
            htmlNl1 = htmlNl1.Replace("{WomenLabel}", "Vrouens");
            htmlNl1 = htmlNl1.Replace("{DBstatisticsLink}", "dbstatistieke.htm");
            htmlNl1 = htmlNl1.Replace("{DBstatisticsLabel}", "Databasis Statistieke");
            htmlNl1 = htmlNl1.Replace("{Top25StatisticsLink}", "top25statistieke.htm");
            htmlNl1 = htmlNl1.Replace("{Top25StatisticsLabel}", "Top 25 Statistieke");
            htmlNl1 = htmlNl1.Replace("{AgeDifferenceStatistics}", "ouderdomverskilstatistieke.htm");
            htmlNl1 = htmlNl1.Replace("{AgeDifferenceStatisticsLabel}", "Ouderdomsverskil Statistieke");

            // English labels, with the link tokens pointing at the English pages.
            htmlEn1 = nextItem;
            htmlEn1 = htmlEn1.Replace("{Title}", "Top 25 statistics");
            htmlEn1 = htmlEn1.Replace("{NamesLabel}", "Names");
            htmlEn1 = htmlEn1.Replace("{MenFirstNamesLabel}", "Men&nbsp;firstnames");
            htmlEn1 = htmlEn1.Replace("{WomenFirstNamesLabel}", "Women&nbsp;firstnames");
            htmlEn1 = htmlEn1.Replace("{UniqueMenNamesLabel}", "Unique&nbsp;men&nbsp;names");
            htmlEn1 = htmlEn1.Replace("{UniqueWomenNamesLabel}", "Unique&nbsp;women&nbsp;names");
            htmlEn1 = htmlEn1.Replace("{PlacesLabel}", "Places");
            htmlEn1 = htmlEn1.Replace("{PlaceofBirthLabel}", "Places&nbsp;of&nbsp;birth");
            htmlEn1 = htmlEn1.Replace("{PlaceofDeathLabel}", "Places&nbsp;of&nbsp;death");
            htmlEn1 = htmlEn1.Replace("{NameLabel}", "Name");
            htmlEn1 = htmlEn1.Replace("{CountLabel}", "Count");
            htmlEn1 = htmlEn1.Replace("{ParentsLabel}", "Parents");
            htmlEn1 = htmlEn1.Replace("{FathersLabel}", "Fathers");
            htmlEn1 = htmlEn1.Replace("{MothersLabel}", "Mothers");
            htmlEn1 = htmlEn1.Replace("{FathersWithMostChildrenLabel}", "Fathers&nbsp;with&nbsp;most&nbsp;children");
            htmlEn1 = htmlEn1.Replace("{MothersWithMostChildrenLabel}", "Mothers&nbsp;with&nbsp;most&nbsp;children");
            htmlEn1 = htmlEn1.Replace("{FatherLabel}", "Father");
            htmlEn1 = htmlEn1.Replace("{MotherLabel}", "Mother");
            htmlEn1 = htmlEn1.Replace("{SonsLabel}", "Sons");
            htmlEn1 = htmlEn1.Replace("{DaughtersLabel}", "Daughters");
            htmlEn1 = htmlEn1.Replace("{ChildrenLabel}", "Children");
            htmlEn1 = htmlEn1.Replace("{AgesLabel}", "Ages");
            htmlEn1 = htmlEn1.Replace("{OldestPersonsLabel}", "Oldest&nbsp;people");
            htmlEn1 = htmlEn1.Replace("{PersonLabel}", "Person");
            htmlEn1 = htmlEn1.Replace("{BirthLabel}", "Birth");
            htmlEn1 = htmlEn1.Replace("{DeathLabel}", "Death");
            htmlEn1 = htmlEn1.Replace("{AgeLabel}", "Age");
            htmlEn1 = htmlEn1.Replace("{MarriagesLabel}", "Marriages");
            htmlEn1 = htmlEn1.Replace("{MenMarriageCountLabel}", "Men married again");
            htmlEn1 = htmlEn1.Replace("{WomenMarriageCountLabel}", "Women married again");
            htmlEn1 = htmlEn1.Replace("{SurnamesLabel}", "Surnames");
            htmlEn1 = htmlEn1.Replace("{SurnameLabel}", "Surname");
            htmlEn1 = htmlEn1.Replace("{MenLabel}", "Men");
            htmlEn1 = htmlEn1.Replace("{WomenLabel}", "Women");
            htmlEn1 = htmlEn1.Replace("{DBstatisticsLink}", "dbstatistics.htm");
            htmlEn1 = htmlEn1.Replace("{DBstatisticsLabel}", "Database Statistics");
            htmlEn1 = htmlEn1.Replace("{Top25StatisticsLink}", "top25statistics.htm");
            htmlEn1 = htmlEn1.Replace("{Top25StatisticsLabel}", "Top 25 Statistics");
            htmlEn1 = htmlEn1.Replace("{AgeDifferenceStatistics}", "agedifferenceStatistics.htm");
            htmlEn1 = htmlEn1.Replace("{AgeDifferenceStatisticsLabel}", "Age difference Statistics");

            string dir = Path.Combine(new string[] { ExportDirRoot });
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);

            File.WriteAllText(Path.Combine(dir, "top25statistieke.htm"), htmlNl1, Encoding.UTF8);
            File.WriteAllText(Path.Combine(dir, "top25statistics.htm"), htmlEn1, Encoding.UTF8);
        }

        /// <summary>
        /// Writes ouderdomverskilstatistieke.htm and agedifferenceStatistics.htm with six age-gap
        /// tables. Every gap is a difference of birth or marriage years only, not of full dates. As
        /// in CreateTop25Stats, each section replaces a content token, and the filled text is
        /// labelled twice, once per language.
        /// </summary>
        internal void CreateAgeDiffStats(GFDBDatabase gfdbDatabase)
        {
            RaiseShowProgress("Ouderdom verskille stats");
            RaiseShowProgress("Top 25 stats");

            string nextItem;
            string htmlNl1 = "", htmlEn1 = "";
            StringReader reader = new StringReader(Properties.Resources.AgeDifferencesStatistics);
            nextItem = reader.ReadToEnd();

            #region husband and wife
            RaiseShowProgress("Husband and wife");
            StringBuilder mw = new StringBuilder();
            // Only marriages where both spouses are found and both have a date of birth are
            // ranked, by the absolute gap in birth years. A husband born 1820 and a wife born 1845
            // give 25, as would the reverse.
            foreach (var v in Globals.GFDBDatabase.DataContainer.Marriages.Where(m => m.Husband != null && m.Wife != null && !m.Husband.DateOfBirth.IsEmpty() && !m.Wife.DateOfBirth.IsEmpty()).OrderByDescending(m => Math.Abs(m.Husband.DateOfBirth.Year - m.Wife.DateOfBirth.Year)).Select(m => new { HusbandId = m.HusbandId, Husband = m.Husband.ToFirstNameSurnameYOBAndYODHtml(), WifeId = m.WifeId, Wife = m.Wife.ToFirstNameSurnameYOBAndYODHtml(), Years = Math.Abs(m.Husband.DateOfBirth.Year - m.Wife.DateOfBirth.Year) }).Take(25))
            {
                // Each display string has its spaces made non-breaking before being wrapped in a
                // link to the person page.
                string husband = string.Format("<a href=\"persone/{0}/{1}/{2}p.htm\">{3}</a>", GetIDMajorPart(v.HusbandId), GetIDMinorPart(v.HusbandId), v.HusbandId.ToString(), v.Husband.Replace(" ", "&nbsp;"));
                string wife = string.Format("<a href=\"persone/{0}/{1}/{2}p.htm\">{3}</a>", GetIDMajorPart(v.WifeId), GetIDMinorPart(v.WifeId), v.WifeId.ToString(), v.Wife.Replace(" ", "&nbsp;"));
                mw.AppendLine("<tr>");
                mw.AppendLine(string.Format("<td>{0}</td>", husband));
                mw.AppendLine(string.Format("<td>{0}</td>", wife));
                mw.AppendLine(string.Format("<td>{0}</td>", v.Years.ToString()));
                mw.AppendLine("</tr>");
            }

            nextItem = nextItem.Replace("{ManAndWifeContent}", mw.ToString());
            #endregion
            #region child based on marriage date
            RaiseShowProgress("Quickest child after marriage");

            StringBuilder cbm = new StringBuilder();
            // Keeps children with a birth date and both parents found, if some dated marriage has
            // the father as husband and the mother as wife. The first such marriage in Marriages
            // is looked up again for sorting and for the year columns. Years is birth year minus
            // marriage year, sorted ascending, so a child born the year before the marriage (-1)
            // comes before one born that year (0).
            foreach (var v in Globals.GFDBDatabase.DataContainer.Persons.Where(p => !p.DateOfBirth.IsEmpty() && p.Father != null && p.Mother != null && Globals.GFDBDatabase.DataContainer.Marriages.Exists(m => !m.DateOfMarriage.IsEmpty() && m.HusbandId == p.FatherId && m.WifeId == p.MotherId)).OrderBy(p => p.DateOfBirth.Year - Globals.GFDBDatabase.DataContainer.Marriages.First(m => !m.DateOfMarriage.IsEmpty() && m.HusbandId == p.FatherId && m.WifeId == p.MotherId).DateOfMarriage.Year).Select(p => new { FatherId = p.FatherId, Father = p.Father.ToFirstNameSurnameYOBAndYODHtml(), MotherId = p.MotherId, Mother = p.Mother.ToFirstNameSurnameYOBAndYODHtml(), YearOfMarriage = Globals.GFDBDatabase.DataContainer.Marriages.First(m => !m.DateOfMarriage.IsEmpty() && m.HusbandId == p.FatherId && m.WifeId == p.MotherId).DateOfMarriage.Year, ChildId = p.Id, Child = p.ToFirstNameSurnameYOB(), Years = p.DateOfBirth.Year - Globals.GFDBDatabase.DataContainer.Marriages.First(m => !m.DateOfMarriage.IsEmpty() && m.HusbandId == p.FatherId && m.WifeId == p.MotherId).DateOfMarriage.Year }).Take(25))
            {
                string father = string.Format("<a href=\"persone/{0}/{1}/{2}p.htm\">{3}</a>", GetIDMajorPart(v.FatherId), GetIDMinorPart(v.FatherId), v.FatherId.ToString(), v.Father.Replace(" ", "&nbsp;"));
                string mother = string.Format("<a href=\"persone/{0}/{1}/{2}p.htm\">{3}</a>", GetIDMajorPart(v.MotherId), GetIDMinorPart(v.MotherId), v.MotherId.ToString(), v.Mother.Replace(" ", "&nbsp;"));
                // The child is shown with ToFirstNameSurnameYOB, while the parents use the variant
                // that includes the death year.
                string child = string.Format("<a href=\"persone/{0}/{1}/{2}p.htm\">{3}</a>", GetIDMajorPart(v.ChildId), GetIDMinorPart(v.ChildId), v.ChildId.ToString(), v.Child.Replace(" ", "&nbsp;"));

                cbm.AppendLine("<tr>");
                cbm.AppendLine(string.Format("<td>{0}</td>", father));
                cbm.AppendLine(string.Format("<td>{0}</td>", mother));
                cbm.AppendLine(string.Format("<td>{0}</td>", v.YearOfMarriage.ToString()));
                cbm.AppendLine(string.Format("<td>{0}</td>", child));
                cbm.AppendLine(string.Format("<td>{0}</td>", v.Years.ToString()));
                cbm.AppendLine("</tr>");
            }

            nextItem = nextItem.Replace("{QuickestChildAfterMarriageContent}", cbm.ToString());
            #endregion
            #region oldest and youngest by father
            RaiseShowProgress("Oldest and youngest child by father");

            StringBuilder foayc = new StringBuilder();
            // Children with a father and a birth date are sorted by birth year before grouping.
            // GroupBy keeps that order within each group, so First is the eldest and Last the
            // youngest. Fathers with a single dated child are dropped, because First and Last are
            // then the same person. For example, children born 1850, 1852 and 1871 give 21 years.
            foreach (var v in Globals.GFDBDatabase.DataContainer.Persons.Where(c => c.Father != null && !c.DateOfBirth.IsEmpty()).OrderBy(c => c.DateOfBirth.Year).GroupBy(c => c.FatherId).Where(g => g.Last().Id != g.First().Id).OrderByDescending(g => g.Last().DateOfBirth.Year - g.First().DateOfBirth.Year).Select(g => new { FatherId = g.Key, Father = g.First().Father.ToFirstNameSurnameYOBAndYODHtml(), OldestId = g.First().Id, Oldest = g.First().ToFirstNameSurnameYOB(), YoungestId = g.Last().Id, Youngest = g.Last().ToFirstNameSurnameYOB(), Years = g.Last().DateOfBirth.Year - g.First().DateOfBirth.Year }).Take(25))
            {
                string father = string.Format("<a href=\"persone/{0}/{1}/{2}p.htm\">{3}</a>", GetIDMajorPart(v.FatherId), GetIDMinorPart(v.FatherId), v.FatherId.ToString(), v.Father.Replace(" ", "&nbsp;"));
                string older = string.Format("<a href=\"persone/{0}/{1}/{2}p.htm\">{3}</a>", GetIDMajorPart(v.OldestId), GetIDMinorPart(v.OldestId), v.OldestId.ToString(), v.Oldest.Replace(" ", "&nbsp;"));
                string youger = string.Format("<a href=\"persone/{0}/{1}/{2}p.htm\">{3}</a>", GetIDMajorPart(v.YoungestId), GetIDMinorPart(v.YoungestId), v.YoungestId.ToString(), v.Youngest.Replace(" ", "&nbsp;"));

                foayc.AppendLine("<tr>");
                foayc.AppendLine(string.Format("<td>{0}</td>", father));
                foayc.AppendLine(string.Format("<td>{0}</td>", older));
                foayc.AppendLine(string.Format("<td>{0}</td>", youger));
                foayc.AppendLine(string.Format("<td>{0}</td>", v.Years.ToString()));
                foayc.AppendLine("</tr>");
            }

            nextItem = nextItem.Replace("{OldestAndYoungestChildByFatherContent}", foayc.ToString());
            #endregion
            #region oldest and youngest by mother
            RaiseShowProgress("Oldest and youngest child by mother");

            StringBuilder moayc = new StringBuilder();
            // Mother version of the same ranking, grouped by MotherId.
            foreach (var v in Globals.GFDBDatabase.DataContainer.Persons.Where(c => c.Mother != null && !c.DateOfBirth.IsEmpty()).OrderBy(c => c.DateOfBirth.Year).GroupBy(c => c.MotherId).Where(g => g.Last().Id != g.First().Id).OrderByDescending(g => g.Last().DateOfBirth.Year - g.First().DateOfBirth.Year).Select(g => new { MotherId = g.Key, Mother = g.First().Mother.ToFirstNameSurnameYOBAndYODHtml(), OldestId = g.First().Id, Oldest = g.First().ToFirstNameSurnameYOB(), YoungestId = g.Last().Id, Youngest = g.Last().ToFirstNameSurnameYOB(), Years = g.Last().DateOfBirth.Year - g.First().DateOfBirth.Year }).Take(25))
            {
                string mother = string.Format("<a href=\"persone/{0}/{1}/{2}p.htm\">{3}</a>", GetIDMajorPart(v.MotherId), GetIDMinorPart(v.MotherId), v.MotherId.ToString(), v.Mother.Replace(" ", "&nbsp;"));
                string older = string.Format("<a href=\"persone/{0}/{1}/{2}p.htm\">{3}</a>", GetIDMajorPart(v.OldestId), GetIDMinorPart(v.OldestId), v.OldestId.ToString(), v.Oldest.Replace(" ", "&nbsp;"));
                string youger = string.Format("<a href=\"persone/{0}/{1}/{2}p.htm\">{3}</a>", GetIDMajorPart(v.YoungestId), GetIDMinorPart(v.YoungestId), v.YoungestId.ToString(), v.Youngest.Replace(" ", "&nbsp;"));

                moayc.AppendLine("<tr>");
                moayc.AppendLine(string.Format("<td>{0}</td>", mother));
                moayc.AppendLine(string.Format("<td>{0}</td>", older));
                moayc.AppendLine(string.Format("<td>{0}</td>", youger));
                moayc.AppendLine(string.Format("<td>{0}</td>", v.Years.ToString()));
                moayc.AppendLine("</tr>");
            }

            nextItem = nextItem.Replace("{OldestAndYoungestChildByMotherContent}", moayc.ToString());
            #endregion
            #region oldest father
            RaiseShowProgress("Oldest father");

            StringBuilder of = new StringBuilder();
            // Children are sorted by the father's age at their birth, descending, before grouping
            // by father. Groups come out in the order of their first element, so each father
            // appears once, at his greatest age, with the child born then. For example, a father
            // born 1800 with children born 1830 and 1862 shows the 1862 child and 62.
            foreach (var v in Globals.GFDBDatabase.DataContainer.Persons.Where(c => c.Father != null && !c.DateOfBirth.IsEmpty() && !c.Father.DateOfBirth.IsEmpty()).OrderByDescending(c => c.DateOfBirth.Year - c.Father.DateOfBirth.Year).GroupBy(c => c.FatherId).Select(g => new { FatherId = g.Key, Father = g.First().Father.ToFirstNameSurnameYOBAndYODHtml(), ChildId = g.First().Id, Child = g.First().ToFirstNameSurnameYOB(), Years = g.First().DateOfBirth.Year - g.First().Father.DateOfBirth.Year }).Take(25))
            {
                string father = string.Format("<a href=\"persone/{0}/{1}/{2}p.htm\">{3}</a>", GetIDMajorPart(v.FatherId), GetIDMinorPart(v.FatherId), v.FatherId.ToString(), v.Father.Replace(" ", "&nbsp;"));
                string child = string.Format("<a href=\"persone/{0}/{1}/{2}p.htm\">{3}</a>", GetIDMajorPart(v.ChildId), GetIDMinorPart(v.ChildId), v.ChildId.ToString(), v.Child.Replace(" ", "&nbsp;"));

                of.AppendLine("<tr>");
                of.AppendLine(string.Format("<td>{0}</td>", father));
                of.AppendLine(string.Format("<td>{0}</td>", child));
                of.AppendLine(string.Format("<td>{0}</td>", v.Years.ToString()));
                of.AppendLine("</tr>");
            }

            nextItem = nextItem.Replace("{OldestFatherContent}", of.ToString());
            #endregion
            #region oldest mother
            RaiseShowProgress("Oldest mother");

            StringBuilder om = new StringBuilder();
            // The same ranking for mothers, which also requires the mother's birth date.
            foreach (var v in Globals.GFDBDatabase.DataContainer.Persons.Where(c => c.Mother != null && !c.DateOfBirth.IsEmpty() && !c.Mother.DateOfBirth.IsEmpty()).OrderByDescending(c => c.DateOfBirth.Year - c.Mother.DateOfBirth.Year).GroupBy(c => c.MotherId).Select(g => new { MotherId = g.Key, Mother = g.First().Mother.ToFirstNameSurnameYOBAndYODHtml(), ChildId = g.First().Id, Child = g.First().ToFirstNameSurnameYOB(), Years = g.First().DateOfBirth.Year - g.First().Mother.DateOfBirth.Year }).Take(25))
            {
                string mother = string.Format("<a href=\"persone/{0}/{1}/{2}p.htm\">{3}</a>", GetIDMajorPart(v.MotherId), GetIDMinorPart(v.MotherId), v.MotherId.ToString(), v.Mother.Replace(" ", "&nbsp;"));
                string child = string.Format("<a href=\"persone/{0}/{1}/{2}p.htm\">{3}</a>", GetIDMajorPart(v.ChildId), GetIDMinorPart(v.ChildId), v.ChildId.ToString(), v.Child.Replace(" ", "&nbsp;"));

                om.AppendLine("<tr>");
                om.AppendLine(string.Format("<td>{0}</td>", mother));
                om.AppendLine(string.Format("<td>{0}</td>", child));
                om.AppendLine(string.Format("<td>{0}</td>", v.Years.ToString()));
                om.AppendLine("</tr>");
            }

            nextItem = nextItem.Replace("{OldestMotherContent}", om.ToString());
            #endregion

            // Afrikaans labels for the age-difference page.
            htmlNl1 = nextItem;
            htmlNl1 = htmlNl1.Replace("{Title}", "Ouderdomsverskil statistieke");
            htmlNl1 = htmlNl1.Replace("{MarriagesLabel}", "Huwelike");
            htmlNl1 = htmlNl1.Replace("{ManAndWifeLabel}", "Man en vrou");
            htmlNl1 = htmlNl1.Replace("{QuickestChildAfterMarriageLabel}", "Vinnigste kind na huwelik");
            htmlNl1 = htmlNl1.Replace("{ParentsLabel}", "Ouers");
            htmlNl1 = htmlNl1.Replace("{OldestAndYoungestChildByFatherLabel}", "Oudste en jongste kind by vader");
            htmlNl1 = htmlNl1.Replace("{OldestAndYoungestChildByMotherLabel}", "Oudste en jongste kind by moeder");
            htmlNl1 = htmlNl1.Replace("{OldestFatherLabel}", "Oudste vader");
            htmlNl1 = htmlNl1.Replace("{OldestMotherLabel}", "Oudste moeder");
            htmlNl1 = htmlNl1.Replace("{HusbandLabel}", "Man");
            htmlNl1 = htmlNl1.Replace("{WifeLabel}", "Vrou");
            htmlNl1 = htmlNl1.Replace("{YearsLabel}", "Jare");
            htmlNl1 = htmlNl1.Replace("{FatherLabel}", "Vader");
            htmlNl1 = htmlNl1.Replace("{MotherLabel}", "Moeder");
            htmlNl1 = htmlNl1.Replace("{ChildLabel}", "Kind");
            htmlNl1 = htmlNl1.Replace("{OldestLabel}", "Oudste");
            htmlNl1 = htmlNl1.Replace("{YoungestLabel}", "Jongste");
            htmlNl1 = htmlNl1.Replace("{MarriageLabel}", "Huwelik");
            htmlNl1 = htmlNl1.Replace("{DBstatisticsLink}", "dbstatistieke.htm");
            htmlNl1 = htmlNl1.Replace("{DBstatisticsLabel}", "Databasis Statistieke");
            htmlNl1 = htmlNl1.Replace("{Top25StatisticsLink}", "top25statistieke.htm");
            htmlNl1 = htmlNl1.Replace("{Top25StatisticsLabel}", "Top 25 Statistieke");
            htmlNl1 = htmlNl1.Replace("{AgeDifferenceStatistics}", "ouderdomverskilstatistieke.htm");
            htmlNl1 = htmlNl1.Replace("{AgeDifferenceStatisticsLabel}", "Ouderdomsverskil Statistieke");

            // English labels; the file names in the link tokens match those written below.
            htmlEn1 = nextItem;
            htmlEn1 = htmlEn1.Replace("{Title}", "Age difference statistics");
            htmlEn1 = htmlEn1.Replace("{MarriagesLabel}", "Marriages");
            htmlEn1 = htmlEn1.Replace("{ManAndWifeLabel}", "Husband and wife");
            htmlEn1 = htmlEn1.Replace("{QuickestChildAfterMarriageLabel}", "Quickest child after marriage");
            htmlEn1 = htmlEn1.Replace("{ParentsLabel}", "Parents");
            htmlEn1 = htmlEn1.Replace("{OldestAndYoungestChildByFatherLabel}", "Oldest and youngest child by father");
            htmlEn1 = htmlEn1.Replace("{OldestAndYoungestChildByMotherLabel}", "Oldest and youngest child by mother");
            htmlEn1 = htmlEn1.Replace("{OldestFatherLabel}", "Oldest father");
            htmlEn1 = htmlEn1.Replace("{OldestMotherLabel}", "Oldest mother");
            htmlEn1 = htmlEn1.Replace("{HusbandLabel}", "Husband");
            htmlEn1 = htmlEn1.Replace("{WifeLabel}", "Wife");
            htmlEn1 = htmlEn1.Replace("{YearsLabel}", "Years");
            htmlEn1 = htmlEn1.Replace("{FatherLabel}", "Father");
            htmlEn1 = htmlEn1.Replace("{MotherLabel}", "Mother");
            htmlEn1 = htmlEn1.Replace("{ChildLabel}", "Child");
            htmlEn1 = htmlEn1.Replace("{OldestLabel}", "Oldest");
            htmlEn1 = htmlEn1.Replace("{YoungestLabel}", "Youngest");
            htmlEn1 = htmlEn1.Replace("{MarriageLabel}", "Marriage");
            htmlEn1 = htmlEn1.Replace("{DBstatisticsLink}", "dbstatistics.htm");
            htmlEn1 = htmlEn1.Replace("{DBstatisticsLabel}", "Database Statistics");
            htmlEn1 = htmlEn1.Replace("{Top25StatisticsLink}", "top25statistics.htm");
            htmlEn1 = htmlEn1.Replace("{Top25StatisticsLabel}", "Top 25 Statistics");
            htmlEn1 = htmlEn1.Replace("{AgeDifferenceStatistics}", "agedifferenceStatistics.htm");
            htmlEn1 = htmlEn1.Replace("{AgeDifferenceStatisticsLabel}", "Age difference Statistics");

            string dir = Path.Combine(new string[] { ExportDirRoot });
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);

            // Both files overwrite earlier output in the export root.
            File.WriteAllText(Path.Combine(dir, "ouderdomverskilstatistieke.htm"), htmlNl1, Encoding.UTF8);
            File.WriteAllText(Path.Combine(dir, "agedifferenceStatistics.htm"), htmlEn1, Encoding.UTF8);

        }
    }
}
