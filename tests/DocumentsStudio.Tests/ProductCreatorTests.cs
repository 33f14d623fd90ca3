/*
 * Tests of the creators that scan procedure and document XHTML files and write register and list
 * files. Helpers write pages, step tables and a procedures list into a temporary application root.
 * Each test runs a creator through a fresh controller, then loads the written XML and compares
 * titles, states and statuses. The tests cover acronym and score registers, the procedure State
 * and IllustrationStatus values, how a scope picks the list copied over the procedures document,
 * and reference lists split by type. Cancelled runs are checked to leave files saved earlier
 * whole.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace TorneNex.SymeLix.Tests
{
    public class ProductCreatorTests
    {
        /// <summary>
        /// Real is an image source that counts as a finished step image. Open, the "xx" source,
        /// marks an image that is still open.
        /// </summary>
        const string Real = "src=\"s.png\"", Open = "src=\"xx\"";

        static string Page(string theTitle, string theBody, string theBodyAttributes = "")
        {
            // Adds the given attributes to the body tag, where the acronym and score creators also
            // look. With the default empty string, the tag becomes "<body >".
            return ApplicationRoot.Xhtml(theTitle, theBody).Replace("<body>", "<body " + theBodyAttributes + ">");
        }

        /// <summary>
        /// A step table: each row's second cell holds the step image; the first cell an open image that must not count.
        /// </summary>
        static string Steps(string theTableAttributes, params string[] theImages)
        {
            // One table row per image. The first cell always holds an open image that must not
            // count, so the second cell alone decides the step.
            return "<table " + theTableAttributes + ">" + string.Concat(theImages.Select(anImage =>
                "<tr><td><span>Schritt</span><img src=\"xx\"/></td><td><img " + anImage + "/></td></tr>")) + "</table>";
        }

        /// <summary>
        /// Arguments come in threes: title, file name or null, and page text or null. A null file
        /// leaves out the File attribute, and a null text writes no page, so the file is named but
        /// absent.
        /// </summary>
        static void WriteProcedures(ApplicationRoot theRoot, params string[] theTitleFileText)
        {
            string aProcedures = "";
            for (int i = 0; i < theTitleFileText.Length; i += 3)
            {
                // Example: "Bereit", "bereit", null gives a Procedure with Title="Bereit",
                // Category="K" and File="bereit", and no bereit.xhtml is written.
                aProcedures += "<Procedure Title=\"" + theTitleFileText[i] + "\" Category=\"K\"" + (theTitleFileText[i + 1] == null ? "" : " File=\"" + theTitleFileText[i + 1] + "\"") + "/>";
                if (theTitleFileText[i + 2] != null)
                    theRoot.Write(@"Data\Procedures\Text\" + theTitleFileText[i + 1] + ".xhtml", theTitleFileText[i + 2]);
            }
            theRoot.Write(@"Data\Procedures\ProceduresData.xml", "<Procedures>" + aProcedures + "</Procedures>");
        }

        static Dictionary<string, string> Attributes(ApplicationRoot theRoot, string thePath, string theAttribute)
        {
            // Maps each Procedure's Title to one of its attributes. ToDictionary throws if a title
            // repeats, so every test uses distinct titles.
            return theRoot.Load(thePath).Elements("Procedure").ToDictionary(aProcedure => (string)aProcedure.Attribute("Title"), aProcedure => (string)aProcedure.Attribute(theAttribute));
        }

        [Fact]
        public void AcronymsAndScoresRegistersHoldTheMarkedBodyAndDivElementsSorted()
        {
            using (var aRoot = new ApplicationRoot())
            {
                // Page a: the first div has a score but no acronym, and the p with acronym ZZ
                // inside it must not be read. The second div carries both an acronym and a score,
                // and the body tag adds NIV.
                aRoot.Write(@"Data\Procedures\Text\a.xhtml", Page("Beatmung", "<div data.score=\"GCS\"><p data.acronym=\"ZZ\"><span>p is not read</span></p></div>" +
                    "<div data.acronym=\"AED\" data.acronym-title=\"Defibrillator\" data.score=\"APGAR\"/>", "data.acronym=\"NIV\" data.acronym-title=\"Nicht-invasive Beatmung\""));
                aRoot.Write(@"Data\Procedures\Text\b.xhtml", Page("Atemweg", "<div data.acronym=\"CPR\" data.acronym-title=\"Reanimation\"/>", "data.score=\"BE\""));

                var aController = ApplicationRoot.Controller();
                // Both creators share one controller and read the same pages independently.
                Assert.True(new AcronymsDataCreator(aController).Create());
                Assert.True(new ScoresDataCreator(aController).Create());

                var anAcronyms = aRoot.Load(@"Data\Procedures\AcronymsData.xml").Elements("Acronym").ToList();
                // Acronyms come sorted by code: AED, CPR, NIV. SourceTitle is the title of the
                // page the acronym was found on.
                Assert.Equal(new[] { "AED|Defibrillator|Beatmung", "CPR|Reanimation|Atemweg", "NIV|Nicht-invasive Beatmung|Beatmung" },
                    anAcronyms.Select(anItem => anItem.Element("AcronymCode").Value + "|" + anItem.Element("AcronymTitle").Value + "|" + anItem.Element("SourceTitle").Value));
                Assert.EndsWith("b.xhtml", anAcronyms[1].Element("SourceFilePath").Value);
                // The stored SourceFilePath resolves from the application root to an existing
                // file.
                Assert.True(File.Exists(aRoot.Local(anAcronyms[1].Element("SourceFilePath").Value)));

                var aScores = aRoot.Load(@"Data\Procedures\ScoresData.xml").Elements("Score").ToList();
                // Scores come sorted by title: APGAR, BE, GCS. GCS is taken from the outer div of
                // page a.
                Assert.Equal(new[] { "APGAR|Beatmung", "BE|Atemweg", "GCS|Beatmung" }, aScores.Select(anItem => anItem.Element("ScoreTitle").Value + "|" + anItem.Element("SourceTitle").Value));
                Assert.EndsWith("a.xhtml", aScores[2].Element("SourceFilePath").Value);
            }
        }

        [Fact]
        public void AcronymWithoutTitleFailsWithoutRegister()
        {
            using (var aRoot = new ApplicationRoot())
            {
                aRoot.Write(@"Data\Procedures\Text\a.xhtml", Page("Beatmung", "<div data.acronym=\"NIV\"/>"));

                var aController = ApplicationRoot.Controller();
                // An acronym without data.acronym-title makes the whole run fail.
                Assert.False(new AcronymsDataCreator(aController).Create());
                Assert.True(ApplicationRoot.LogHolds(aController, "create acronyms data file failed"));
                // No register is written at all, not even with the acronyms that are valid.
                Assert.False(File.Exists(aRoot.Local(@"Data\Procedures\AcronymsData.xml")));
            }
        }

        [Fact]
        public void ProcedureStateFollowsFileAndOpenSpans()
        {
            using (var aRoot = new ApplicationRoot())
            {
                // Six procedures, one for each state case: no file, a file without a page, an "xx"
                // title, only "xx" spans, some "xx" spans, and "xx" mixed with text.
                WriteProcedures(aRoot,
                    "Angelegt", null, null,
                    "Bereit", "bereit", null,
                    "Leer", "leer", ApplicationRoot.Xhtml("xx", "<p><span>xx</span></p>"),
                    "Roh", "roh", ApplicationRoot.Xhtml("Roh", "<p><span>xx</span><span>xx</span><span>xx</span></p>"),
                    "Teil", "teil", ApplicationRoot.Xhtml("Teil", "<p><span>xx</span><span>xx</span><span>Text</span></p>"),
                    "Fertig", "fertig", ApplicationRoot.Xhtml("Fertig", "<p><span>xx Text</span> xx</p>"));

                Assert.True(new ProcedureTitlesDataFileCreator(ApplicationRoot.Controller()).Create("Developement"));

                var aStates = Attributes(aRoot, @"Data\Procedures\ProceduresDocumentsData.xml", "State");
                // No File gives created; a named but absent page gives ready; an "xx" title or
                // spans that are all "xx" give in work; some "xx" spans give incomplete. A span
                // holding "xx" plus text, or "xx" outside any span, still gives finished.
                Assert.Equal(new Dictionary<string, string> { { "Angelegt", "created" }, { "Bereit", "ready" }, { "Leer", "in work" },
                    { "Roh", "in work" }, { "Teil", "incomplete" }, { "Fertig", "finished" } }, aStates);
                var aStatus = Attributes(aRoot, @"Data\Procedures\ProceduresDocumentsData.xml", "IllustrationStatus");
                // Procedures that have no page get NotDefinable, because there is nothing to
                // inspect.
                Assert.Equal("NotDefinable", aStatus["Angelegt"]);
                Assert.Equal("NotDefinable", aStatus["Bereit"]);
            }
        }

        [Fact]
        public void IllustrationStatusFollowsSequenceTablesAndStepImages()
        {
            using (var aRoot = new ApplicationRoot())
            {
                WriteProcedures(aRoot,
                    "Ohne", "ohne", ApplicationRoot.Xhtml("Ohne", Steps("class=\"Layout\"", Real)),
                    "Ausgelassen", "ausgelassen", ApplicationRoot.Xhtml("Ausgelassen",
                        Steps("class=\"Sequence\" data-illustrationstatus=\"omitted\"", Open) + Steps("class=\"TwoAidmanSequence\" data-illustrationstatus=\"omitted\"", Open)),
                    "Unfertig", "unfertig", ApplicationRoot.Xhtml("Unfertig",
                        Steps("class=\"Sequence\" data-illustrationstatus=\"omitted\"", Real) + Steps("class=\"Sequence\" data-illustrationstatus=\"not-ready\"", Real)),
                    "Keine", "keine", ApplicationRoot.Xhtml("Keine", Steps("class=\"Sequence\"", Open, Open)),
                    "Alle", "alle", ApplicationRoot.Xhtml("Alle", Steps("class=\"Sequence\"", Real) + Steps("class=\"TwoAidmanSequence\"", Real)),
                    "Wenige", "wenige", ApplicationRoot.Xhtml("Wenige", Steps("class=\"Sequence\"", Real, Open) + Steps("class=\"TwoAidmanSequence\"", Open, Open)),
                    "Halb", "halb", ApplicationRoot.Xhtml("Halb", Steps("class=\"Sequence\"", Real, Real, Open, Open)),
                    "Moeglich", "moeglich", ApplicationRoot.Xhtml("Moeglich", Steps("class=\"Sequence\"", Real, Real, Open + " data-imagestatus=\"NotApplicable\"")));

                Assert.True(new ProcedureTitlesDataFileCreator(ApplicationRoot.Controller()).Create("Developement"));

                var aStatus = Attributes(aRoot, @"Data\Procedures\ProceduresDocumentsData.xml", "IllustrationStatus");
                // Layout tables only give NotApplicable; every sequence table omitted gives
                // Omitted; any not-ready table gives NotReady. No real step image gives
                // NoStepImages, and all real gives AllStepImages. Wenige has 1 real image of 4
                // steps and gets LessStepImages; Halb has 2 of 4 and gets NotAllStepImages.
                // Moeglich's open image is marked NotApplicable, so it is not required and the
                // result is AllPossibleStepImages.
                Assert.Equal(new Dictionary<string, string> { { "Ohne", "NotApplicable" }, { "Ausgelassen", "Omitted" }, { "Unfertig", "NotReady" },
                    { "Keine", "NoStepImages" }, { "Alle", "AllStepImages" }, { "Wenige", "LessStepImages" }, { "Halb", "NotAllStepImages" },
                    { "Moeglich", "AllPossibleStepImages" } }, aStatus);
                var aHelp = Attributes(aRoot, @"Data\Procedures\ProceduresDocumentsData.xml", "IllustrationStatusHelpText");
                // The help text states the counts behind LessStepImages, 1 of 4 steps.
                Assert.Contains("1'D der 4'D Schritte", aHelp["Wenige"]);
            }
        }

        [Fact]
        public void ScopeChoosesTheListCopiedOverTheProceduresDocument()
        {
            using (var aRoot = new ApplicationRoot())
            {
                // Four procedures, of which only Teil (incomplete) and Fertig (finished) qualify
                // for release.
                WriteProcedures(aRoot,
                    "Angelegt", null, null,
                    "Teil", "teil", ApplicationRoot.Xhtml("Teil", "<p><span>xx</span><span>Text</span></p>"),
                    "Roh", "roh", ApplicationRoot.Xhtml("xx", ""),
                    "Fertig", "fertig", ApplicationRoot.Xhtml("Fertig", ""));
                const string Documents = @"Data\Procedures\ProceduresDocumentsData.xml";

                Assert.True(new ProcedureTitlesDataFileCreator(ApplicationRoot.Controller()).Create("Release"));
                // A Release run keeps only the two qualifying procedures and marks both released.
                Assert.Equal(new Dictionary<string, string> { { "Teil", "released" }, { "Fertig", "released" } }, Attributes(aRoot, Documents, "State"));
                // Released entries get the "Praxisanleitung: " prefix in DisplayTitle, and Fertig
                // comes last.
                Assert.Equal("Praxisanleitung: Fertig", (string)aRoot.Load(Documents).Elements("Procedure").Last().Attribute("DisplayTitle"));
                // The same Release run also writes the development list with all four procedures.
                Assert.Equal(4, aRoot.Load(@"Data\Procedures\ProceduresDevelopementData.xml").Elements("Procedure").Count());

                Assert.True(new ProcedureTitlesDataFileCreator(ApplicationRoot.Controller()).Create("Developement"));
                // A Developement run copies the development list, with its own states, over the
                // documents file.
                Assert.Equal(new Dictionary<string, string> { { "Angelegt", "created" }, { "Teil", "incomplete" }, { "Roh", "in work" }, { "Fertig", "finished" } },
                    Attributes(aRoot, Documents, "State"));

                var aController = ApplicationRoot.Controller();
                // An unknown scope fails at the copy step.
                Assert.False(new ProcedureTitlesDataFileCreator(aController).Create("Test"));
                Assert.True(ApplicationRoot.LogHolds(aController, "set procedures document by copy"));
                Assert.True(ApplicationRoot.LogHolds(aController, "failed"));
                // The documents file still holds the four development items from the previous run.
                Assert.Equal(4, aRoot.Load(Documents).Elements("Procedure").Count());

                // A cancelled run keeps the release list and copies no partial one.
                Assert.False(new ProcedureTitlesDataFileCreator(ApplicationRoot.CancelledController()).Create("Release"));
                // The release list saved by the earlier Release run is unchanged.
                Assert.Equal(2, aRoot.Load(@"Data\Procedures\ProceduresReleaseData.xml").Elements("Procedure").Count());
                // The documents file is back to the saved two-item release list instead of the
                // four development items it held before.
                Assert.Equal(2, aRoot.Load(Documents).Elements("Procedure").Count());
            }
        }

        [Fact]
        public void ReferenceListsSplitByTypeAndBundleTitlesEqualUpToWhiteSpace()
        {
            using (var aRoot = new ApplicationRoot())
            {
                // The padded citation title here is expected to match the single-spaced one on
                // page Alpha. A citation without a title is left out.
                aRoot.Write(@"Data\Documents\Text\z.xhtml", ApplicationRoot.Xhtml("Zeta",
                    "<p data.reference=\"Citation\" data.reference-title=\"  Müller   2020 \">a</p><p data.reference=\"FurtherReading\" data.reference-title=\"Buch\">b</p>" +
                    "<p data.reference=\"Citation\">no title</p>"));
                // A page in a nested folder, with the reference on a span, must still be found.
                aRoot.Write(@"Data\Procedures\Text\Deep\a.xhtml", ApplicationRoot.Xhtml("Alpha", "<div><span data.reference=\"Citation\" data.reference-title=\"Müller 2020\">c</span></div>"));
                // The run is still expected to succeed with this unreadable file in the text
                // folder.
                aRoot.Write(@"Data\Procedures\Text\a.xml", "not xml");
                // The test creates the references output directory itself.
                Directory.CreateDirectory(aRoot.Local(@"Data\Documents\References"));

                Assert.True(new ReferencesListDataFilesCreator(ApplicationRoot.Controller()).Create());

                XElement aCitations = aRoot.Load(@"Data\Documents\References\CitationListData.xml");
                Assert.Equal("Citation", (string)aCitations.Attribute("Type"));
                XElement aReference = aCitations.Elements("Reference").Single();
                // The bundled citation shows its title with the spacing normalised.
                Assert.Equal("Müller 2020", aReference.Element("DisplayTitle").Value);
                var aQuotations = aReference.Element("Quotations").Elements("Reference").ToList();
                // Quotations are sorted by source title, so Alpha comes before Zeta.
                Assert.Equal(new[] { "Alpha", "Zeta" }, aQuotations.Select(aQuotation => aQuotation.Element("SourceTitle").Value));
                Assert.True(File.Exists(aRoot.Local(aQuotations[0].Element("SourceFilePath").Value)));

                Assert.Equal(new[] { "Buch" }, aRoot.Load(@"Data\Documents\References\FurtherReadingListData.xml").Elements("Reference").Select(anItem => anItem.Element("DisplayTitle").Value));
                XElement anAll = aRoot.Load(@"Data\Documents\References\ReferenceListData.xml");
                // The combined list holds both types, sorted by title. Buch has one quotation and
                // the bundled citation has two.
                Assert.Equal(new[] { "Buch|1", "Müller 2020|2" }, anAll.Elements("Reference").Select(anItem =>
                    anItem.Element("DisplayTitle").Value + "|" + anItem.Element("Quotations").Elements().Count()));

                // A cancelled run leaves the saved lists whole.
                Assert.False(new ReferencesListDataFilesCreator(ApplicationRoot.CancelledController()).Create());
                // After the cancelled run, both the citation list and the combined list still hold
                // their earlier entries.
                Assert.Single(aRoot.Load(@"Data\Documents\References\CitationListData.xml").Elements("Reference"));
                Assert.Equal(2, aRoot.Load(@"Data\Documents\References\ReferenceListData.xml").Elements("Reference").Count());
            }
        }
    }
}
