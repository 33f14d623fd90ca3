/*
 * Tests the product data creators, each against a fresh ApplicationRoot opened in a using block.
 * Each test writes its input files into the root, builds a DataCreationController with
 * ApplicationRoot.Controller (passing the edition "A7" where the release list is read), runs one
 * creator, and checks the files it wrote and the lines in its log. The creators covered are the
 * root directory, Configuration.xml with Global.asax, the edition data copied as the release list
 * names it, and the study query data. The last two tests share RunFailedCreation: it gives a run
 * with one failure and one warning, so the status report and the progress colours have both kinds
 * of entry to show.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace TorneNex.SymeLix.Tests
{
    public class ProgramCreatorTests
    {
        /// <summary>
        /// The tests that read this release list pass the same A7 to ApplicationRoot.Controller.
        /// </summary>
        const string ReleaseList = @"ReleaseManager\ReleaseList--A7.xml";

        /// <summary>
        /// Each file's content is its own relative path, so a copied file's text shows which source
        /// file it came from, as the edition data test checks for b.png.
        /// </summary>
        static void Files(ApplicationRoot theRoot, params string[] thePaths)
        {
            foreach (string aPath in thePaths)
                theRoot.Write(aPath, aPath);
        }

        [Fact]
        public void RootDirectoryCreatorCreatesTheRootAndFailsWhereAFileStands()
        {
            using (var aRoot = new ApplicationRoot())
            {
                var aController = ApplicationRoot.Controller();
                // Both levels of the nested path are expected to exist after one call.
                Assert.True(new RootDirectoryCreator(aController).Create(@"Release\Product"));
                Assert.True(Directory.Exists(aRoot.Local(@"Release\Product")));

                // A plain file named Blocked takes the place of the directory, so Create must
                // return false and log the failure.
                aRoot.Write("Blocked", "");
                Assert.False(new RootDirectoryCreator(aController).Create("Blocked"));
                Assert.True(ApplicationRoot.LogHolds(aController, "create product root directory 'Blocked' failed"));
            }
        }

        [Fact]
        public void ConfigurationHoldsEditionTitleAndReleaseDateOfThePathAndGlobalAsaxIsWritten()
        {
            using (var aRoot = new ApplicationRoot())
            {
                aRoot.Write(ReleaseList, "<ReleaseList Title=\"SanArena Trainer A7\"/>");
                // The date and time follow "Release--": 2024-03-05-141516 must give Date
                // 2024-03-05 and Time 14:15:16.
                const string aTarget = "Release--2024-03-05-141516";
                Directory.CreateDirectory(aRoot.Local(aTarget));
                var aController = ApplicationRoot.Controller("A7");

                Assert.True(new ProgramsConfigurationCreator(aController).Create(aTarget));
                // A second creator writes Global.asax into the same target, beside
                // Configuration.xml.
                Assert.True(new StudyServiceAspNetWebApiConfigurationCreator(aController).Create(aTarget));

                XElement aConfiguration = aRoot.Load(aTarget + @"\Configuration.xml");
                Assert.Equal("SanArena Trainer A7", aConfiguration.Element("Release").Element("ProductName").Value);
                Assert.Equal("2024-03-05", aConfiguration.Element("Release").Element("Date").Value);
                Assert.Equal("14:15:16", aConfiguration.Element("Release").Element("Time").Value);
                Assert.Equal("Trainer", aConfiguration.Element("Edition").Value);
                XElement aResult = aConfiguration.Element("PathProvider").Element("Result");
                Assert.Equal("Images", (string)aResult.Attribute("Id"));
                Assert.Equal("Sf-Images", (string)aResult.Attribute("DirectoryName"));
                Assert.StartsWith("<%@ Application Inherits='TorneNex.SymeLix.StudyOnlineStudyService.StudyApplication'",
                    File.ReadAllText(aRoot.Local(aTarget + @"\Global.asax")));
            }
        }

        [Fact]
        public void ConfigurationWithBadDateInThePathFails()
        {
            using (var aRoot = new ApplicationRoot())
            {
                aRoot.Write(ReleaseList, "<ReleaseList Title=\"T\"/>");
                // "notadate" sits where the date and time belong, so the creator must fail and
                // leave no Configuration.xml behind.
                Directory.CreateDirectory(aRoot.Local("Release--notadate"));
                var aController = ApplicationRoot.Controller("A7");

                Assert.False(new ProgramsConfigurationCreator(aController).Create("Release--notadate"));
                Assert.True(ApplicationRoot.LogHolds(aController, "- create configuration failed"));
                Assert.False(File.Exists(aRoot.Local(@"Release--notadate\Configuration.xml")));
            }
        }

        [Fact]
        public void EditionDataCopiesWhatTheReleaseListNamesAndFilesOptionLimitsTheDepth()
        {
            using (var aRoot = new ApplicationRoot())
            {
                // Four entries: a Directory, which is created even when empty; a single File;
                // Files matching *.png with no Option, which recurse into subdirectories; and
                // Files with TopDirectoryOnly, which do not.
                aRoot.Write(ReleaseList, "<ReleaseList Title=\"A7\"><Directory Path=\"Data\\Empty\"/><File Path=\"Data\\One.xml\"/>" +
                    "<Files Path=\"Data\\Icons\" Pattern=\"*.png\"/><Files Path=\"Data\\Pics\" Pattern=\"*.png\" Option=\"TopDirectoryOnly\"/></ReleaseList>");
                Files(aRoot, @"Source\Data\One.xml", @"Source\Data\Two.xml", @"Source\Data\Icons\a.png", @"Source\Data\Icons\Sub\b.png",
                    @"Source\Data\Icons\c.txt", @"Source\Data\Pics\d.png", @"Source\Data\Pics\Sub\e.png");
                var aController = ApplicationRoot.Controller("A7");

                Assert.True(new ApplicationsEditionDataCreator(aController).Create("Source", "Target"));

                Assert.True(Directory.Exists(aRoot.Local(@"Target\Data\Empty")));
                Assert.Equal(@"Source\Data\Icons\Sub\b.png", File.ReadAllText(aRoot.Local(@"Target\Data\Icons\Sub\b.png")));
                // Expected outcome per candidate: One.xml is named and copied, but Two.xml is not
                // named; Icons\a.png matches the pattern, but c.txt does not; Pics\d.png is at the
                // top, but Pics\Sub\e.png is below it and left out.
                var aCopied = new[] { "One.xml", "Two.xml", @"Icons\a.png", @"Icons\c.txt", @"Pics\d.png", @"Pics\Sub\e.png" }
                    .Where(aFile => File.Exists(aRoot.Local(@"Target\Data\" + aFile)));
                Assert.Equal(new[] { "One.xml", @"Icons\a.png", @"Pics\d.png" }, aCopied);
            }
        }

        [Fact]
        public void EditionDataWithoutReleaseListFails()
        {
            using (var aRoot = new ApplicationRoot())
            {
                var aController = ApplicationRoot.Controller("A7");
                // No release list was written, so the run must fail and log.
                Assert.False(new ApplicationsEditionDataCreator(aController).Create("Source", "Target"));
                Assert.True(ApplicationRoot.LogHolds(aController, "- create applications edition data failed"));
            }
        }

        [Fact]
        public void QueryDataListsStudiesInTitleOrderWithNameAndKeyWords()
        {
            using (var aRoot = new ApplicationRoot())
            {
                // The records are written in the order Unfall, then Atemnot, which is not title
                // order, so the sort can be seen.
                aRoot.Write(@"Data\MedicalRecords\MedicalRecordsData.xml", "<MedicalRecords>" +
                    "<MedicalRecord Title=\"Unfall\" Name=\"Max\"><KeyWords><KeyWord>Bein</KeyWord><KeyWord>Arm</KeyWord></KeyWords></MedicalRecord>" +
                    "<MedicalRecord Title=\"Atemnot\" Name=\"Eva\"><KeyWords><KeyWord>Thorax</KeyWord></KeyWords></MedicalRecord></MedicalRecords>");
                // The provider is reached through its Instance, and ReloadData runs after the
                // write so that it reads these two records.
                MedicalRecordProvider.Instance.ReloadData();
                Directory.CreateDirectory(aRoot.Local(@"Target\Data\Query"));

                Assert.True(new QueryDataCreator(ApplicationRoot.Controller()).Create("Target"));

                // Each study becomes "Title/Name/keywords", with its keywords joined by commas in
                // file order; Atemnot must sort before Unfall.
                var aStudies = aRoot.Load(@"Target\Data\Query\StudyQueryData.xml").Elements("Study")
                    .Select(aStudy => (string)aStudy.Attribute("Title") + "/" + (string)aStudy.Attribute("Name") + "/" +
                        string.Join(",", aStudy.Element("KeyWords").Elements("KeyWord").Select(aKeyWord => aKeyWord.Value)));
                Assert.Equal(new[] { "Atemnot/Eva/Thorax", "Unfall/Max/Bein,Arm" }, aStudies);
            }
        }

        /// <summary>
        /// A failed run (no release list) and a warning in its log book, as the status report finds them.
        /// </summary>
        static ProductDataCreator RunFailedCreation(DataCreationController theController)
        {
            // Create fails here because this root has no release list; its return value is
            // ignored.
            var aCreator = new ApplicationsEditionDataCreator(theController);
            aCreator.Create("Source", "Target");
            // The warning is logged straight into the controller's log book after the failed run.
            theController.LogBook.Log("- icon size warning");
            return aCreator;
        }

        [Fact]
        public void StatusReportCountsProblemsAndDoubtsAndWritesTheLogBookOnlyInDebug()
        {
            using (var aRoot = new ApplicationRoot())
            {
                Directory.CreateDirectory(aRoot.Local("Debug"));
                Directory.CreateDirectory(aRoot.Local("Plain"));
                var aController = ApplicationRoot.Controller("A7");
                // Only this controller is set to debug; the second one, for Plain, is not, so no
                // LogBook.txt is expected there.
                aController.SetDebug();

                // The report returns false because the run holds a failure.
                Assert.False(RunFailedCreation(aController).CreateStatusReport("Debug"));
                RunFailedCreation(ApplicationRoot.Controller("A7")).CreateStatusReport("Plain");

                var aLines = File.ReadAllLines(aRoot.Local(@"Debug\LogBook.txt"));
                Assert.Contains("- 1'D problematic actions found", aLines);
                Assert.Contains("- 1'D doubtful actions found", aLines);
                // The failure line and the warning line must each appear twice in LogBook.txt, and
                // some line must end in " machining time".
                Assert.Equal(2, aLines.Count(aLine => aLine.StartsWith("- create applications edition data failed")));
                Assert.Equal(2, aLines.Count(aLine => aLine == "- icon size warning"));
                Assert.Contains(aLines, aLine => aLine.EndsWith(" machining time"));
                Assert.False(File.Exists(aRoot.Local(@"Plain\LogBook.txt")));
            }
        }

        [Fact]
        public void ProgressIsColouredByTheMessage()
        {
            using (var aRoot = new ApplicationRoot())
            {
                var aController = ApplicationRoot.Controller("A7");
                var aReports = new List<XElement>();
                // UserState carries a CreatorProgressData, and each report's ProgressInformation
                // element is collected in the order it is raised.
                aController.Worker.ProgressChanged += (theSender, theArguments) => aReports.Add(((CreatorProgressData)theArguments.UserState).ProgressInformation);
                RunFailedCreation(aController).CreateStatusReport("Target");

                // Takes the first report whose Text starts with the given text; First throws if
                // there is none, which fails the test.
                string Colour(string theText) => aReports.First(aReport => aReport.Element("Text").Value.StartsWith(theText)).Element("ForegroundColor").Value;
                Assert.Equal("Black", Colour("- use release list file"));
                Assert.Equal("Red", Colour("- create applications edition data failed"));
                Assert.Equal("Red", Colour("Create Applications Edition Data - cancelled"));
                Assert.Equal("Orange", Colour("- icon size warning"));
                // The static method is checked directly: a "debug:" text gives Plum, and a text
                // holding both "failed" and "warning" gives Red, not the Orange that a warning
                // alone gets.
                Assert.Equal("Plum", CreatorProgressData.GetActionProgressData("debug: icon").ProgressInformation.Element("ForegroundColor").Value);
                Assert.Equal("Red", CreatorProgressData.GetActionProgressData("- copy failed (warning)").ProgressInformation.Element("ForegroundColor").Value);
            }
        }
    }
}
