/*
 * Checks a loaded .gfdb file against the Family fixture: field values, notes, photos, merged
 * marriages and lazily resolved parents and spouses. Other tests cover removing parents and
 * deleting a person, loading phrases from inline XML, a load that throws, and HTML escaping.
 */
using System;
using System.Linq;
using Xunit;
using ZalsaVel.Genealogy.DataAccess;
using ZalsaVel.Genealogy.Utility;
using ZalsaVel.Text;

namespace ZalsaVel.Genealogy.Tests
{
    public class DatabaseTests
    {
        [Fact]
        public void LoadsPersonsMarriagesAndPhotosWithLazyRelations()
        {
            // Family.Load writes the fixture to a new temporary folder and loads it through
            // Globals, the same path the export uses.
            GFDBDatabase db = Family.Load();

            Assert.Equal(9, db.DataContainer.Persons.Count);
            Person pieter = db.GetPersonById(3);
            Assert.Equal("Pieter", pieter.FirstName);
            Assert.Equal("Botha", pieter.Surname);
            Assert.True(pieter.IsMale);
            Assert.Equal("Pieter", pieter.NickName);
            Assert.Equal("Mia", db.GetPersonById(2).NickName);
            // The birth date comes back as the text written in the file, not in a reformatted
            // style.
            Assert.Equal("1880-5-1", pieter.DateOfBirthStr);
            Assert.Equal("Paarl", pieter.PlaceOfBirth);
            Assert.Equal("a1.b1", pieter.GenNo);
            Assert.Equal(1, pieter.ChildNo);
            Assert.True(db.GetPersonById(1).IsProgenitor);
            Assert.Equal("a1", db.GetPersonById(1).ProgenitorCode);

            // The entities in the his element become a real CR LF pair in History.
            Assert.Equal("Boer op Paarl.\r\nLater na Wellington.", pieter.History);
            Note note = Assert.Single(pieter.Notes);
            Assert.Equal(2, note.Type);
            Assert.Equal("Kerkregister Paarl", note.Text);
            Photo photo = Assert.Single(db.DataContainer.Photos);
            Assert.Equal("Die familie", photo.Description);
            // Person 3's img has an id and person 123's has none, but they share a src, and both
            // resolve to the single Photo object in the container.
            Assert.Same(photo, pieter.Photos.Single());
            Assert.Same(photo, db.GetPersonById(123).Photos.Single());

            // The marriage nested under Anna and the same couple at top level load as one.
            Assert.Equal(3, db.DataContainer.Marriages.Count);
            Marriage divorced = Assert.Single(db.DataContainer.Marriages, m => m.HusbandId == 3 && m.WifeId == 4);
            // The dodi attribute of the marriage becomes DateOfDivorce.
            Assert.Equal(1910, divorced.DateOfDivorce.Year);
            Assert.Equal("Paarl", divorced.PlaceOfMarriage);

            // Father, Mother, Husband and Wife are checked with Assert.Same, so each must resolve
            // to the very object GetPersonById returns, not to a copy.
            Assert.Same(db.GetPersonById(1), pieter.Father);
            Assert.Same(db.GetPersonById(2), pieter.Mother);
            Assert.Same(pieter, divorced.Husband);
            Assert.Same(db.GetPersonById(4), divorced.Wife);
        }

        [Fact]
        public void RemovedParentsAndDeletedFathersAreNoLongerReturned()
        {
            GFDBDatabase db = Family.Load();
            Person pieter = db.GetPersonById(3);
            Assert.NotNull(pieter.Father);
            Assert.NotNull(pieter.Mother);

            pieter.Father = null;
            pieter.Mother = null;
            Assert.Null(pieter.Father);
            Assert.Null(pieter.Mother);

            // Klaas still names Jan as his father after Jan is deleted.
            db.DeletePerson(db.GetPersonById(1));
            // Fathers named by fid are 1 (by persons 3 and 9) and 3 (by persons 123 and 124).
            // Person 3's link was cleared and person 1 was deleted, so only 3 is left.
            Assert.Equal(new[] { 3 }, db.GetAllFathers().Select(f => f.Id));
        }

        [Fact]
        public void PhraseWithoutTextForTheLanguageGivesEmptyText()
        {
            // Setting PhraseSource to an inline string before LoadPhrases loads the phrases from
            // that text; the one phrase has only an "af" entry.
            LanguageHandler.PhraseSource = "<ArrayOfPhrase><phrase id=\"AppName\"><phraseEntry lang=\"af\">Naam</phraseEntry></phrase></ArrayOfPhrase>";
            LanguageHandler.LoadPhrases();

            Assert.Equal("", LanguageHandler.GetLanguagePhrase("AppName"));
        }

        [Fact]
        public void PersonWithoutGenderStopsTheLoad()
        {
            // The person element has no g attribute.
            string path = Family.WriteFile("<gfdb><p id=\"1\" fn=\"Jan\" sn=\"Botha\" /></gfdb>");

            // The failure surfaces from the constructor, before LoadDatabase is ever called.
            Assert.Throws<NullReferenceException>(() => new GFDBDatabase(path));
        }

        [Fact]
        public void EscapeTextWritesEntities()
        {
            // The input draws on all three enums: é from the letters, "&", "<" and ">" from the
            // HTML characters, and © from the symbols.
            Assert.Equal("Ren&eacute;e &amp; &lt;Piet&gt; &copy;",
                HTMLWriterBase.EscapeText("Renée & <Piet> ©"));
        }
    }
}
