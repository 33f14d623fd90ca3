/*
 * Tests of the icon and clipart creators and of the XAML pictograms they draw. A workspace helper
 * writes flat one-colour 64 by 64 PNG templates two levels above the application root and creates
 * the icon output directory. Icon checks then open each output size and compare its centre pixel
 * with the template colour. The creators that render XAML are expected to fail at the conversion
 * step here, so their tests check the steps logged before it and the files left on disk. The
 * pictogram and survey-state helpers are tested directly.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace TorneNex.SymeLix.Tests
{
    public class ImageCreatorTests
    {
        static readonly XNamespace Wpf = XamlEngine.WpfNamespace;
        /// <summary>
        /// From the application root WorkSpace\Products\Root, ..\..\ reaches the workspace, where
        /// Sf-Pictures sits.
        /// </summary>
        const string Templates = @"..\..\Sf-Pictures\Icons\Templates\";

        /// <summary>
        /// One medical record with the key word Kopf. Its primary survey has Anweisung items for A,
        /// C and E and a Befund item for B. Its secondary survey has an Anweisung item for D and a
        /// Befund item for A.
        /// </summary>
        const string Record = "<MedicalRecord Title=\"Sturz vom Dach\" Name=\"Sturz\"><KeyWords><KeyWord>Kopf</KeyWord></KeyWords>" +
            "<PrimarySurvey><Item Letter=\"A\" Type=\"Anweisung\">a</Item><Item Letter=\"B\" Type=\"Befund\">b</Item>" +
            "<Item Letter=\"C\" Type=\"Anweisung\">c</Item><Item Letter=\"E\" Type=\"Anweisung\">e</Item></PrimarySurvey>" +
            "<SecondarySurvey><Item Letter=\"D\" Type=\"Anweisung\">d</Item><Item Letter=\"A\" Type=\"Befund\">a</Item></SecondarySurvey></MedicalRecord>";

        // A work space with the template and icon directories, the templates drawn in one colour each.
        static ApplicationRoot Workspace(params (string Name, Color Colour)[] theTemplates)
        {
            var aRoot = new ApplicationRoot();
            Directory.CreateDirectory(aRoot.Local(Templates));
            Directory.CreateDirectory(aRoot.Local(@"..\..\Sf-Images\Data\Icons\Images"));
            // Each template is a flat fill, so any scaled copy of it shows the same colour at its
            // centre.
            foreach (var aTemplate in theTemplates)
                using (var aBitmap = new Bitmap(64, 64))
                {
                    using (var aGraphics = Graphics.FromImage(aBitmap)) aGraphics.Clear(aTemplate.Colour);
                    // The template file is <Name>.png, the name the creators look for by family
                    // prefix.
                    aBitmap.Save(aRoot.Local(Templates + aTemplate.Name + ".png"));
                }
            return aRoot;
        }

        static void AssertIcons(ApplicationRoot theRoot, string theName, Color theColour)
        {
            // Each icon is expected in three sizes, named <name>--<size>x<size>.png.
            foreach (int aSize in new[] { 16, 32, 48 })
                using (var anIcon = new Bitmap(theRoot.Local(string.Format(@"..\..\Sf-Images\Data\Icons\Images\{0}--{1}x{1}.png", theName, aSize))))
                {
                    Assert.Equal(new Size(aSize, aSize), anIcon.Size);
                    // The colours are compared as ARGB integers, because Color equality also
                    // compares whether a colour is a named colour.
                    Assert.Equal(theColour.ToArgb(), anIcon.GetPixel(aSize / 2, aSize / 2).ToArgb());
                }
        }

        static void WriteRecords(ApplicationRoot theRoot)
        {
            theRoot.Write(@"Data\MedicalRecords\MedicalRecordsData.xml", "<MedicalRecords>" + Record + "</MedicalRecords>");
            // The provider is reached through its shared Instance, so the file just written is
            // loaded explicitly before any creator reads it.
            MedicalRecordProvider.Instance.ReloadData();
        }

        [Fact]
        public void FamilyTemplatesBecomeIconsOfThreeSizes()
        {
            // Two families share the template directory, and only the Altersgruppe template should
            // become icons.
            using (var aRoot = Workspace(("Altersgruppe-Kind", Color.Red), ("Applikation-Tablet", Color.Blue)))
            {
                var aController = ApplicationRoot.Controller();

                Assert.True(new AgeGroupIconsCreator(aController).Create());

                AssertIcons(aRoot, "Altersgruppe-Kind", Color.Red);
                // The template of the other family produces no icon.
                Assert.False(File.Exists(aRoot.Local(@"..\..\Sf-Images\Data\Icons\Images\Applikation-Tablet--16x16.png")));
                // The log counts the one template that matched the family.
                Assert.True(ApplicationRoot.LogHolds(aController, "1'D 'Altersgruppe' template files"));
            }
        }

        [Fact]
        public void MissingTemplateDirectoryFails()
        {
            using (var aRoot = new ApplicationRoot())
            {
                var aController = ApplicationRoot.Controller();

                // A bare root has no template directory, so Create returns false and logs the
                // failure instead of throwing.
                Assert.False(new QualificationIconsCreator(aController).Create());
                Assert.True(ApplicationRoot.LogHolds(aController, "create qualification icon files failed"));
            }
        }

        [Fact]
        public void StressFactorsWithoutTemplateGetThePlaceholder()
        {
            using (var aRoot = Workspace(("Stressfaktor-Laerm", Color.Red), ("Stressfaktor-Placeholder", Color.Blue)))
            {
                // Of the two stress factors, only Laerm has a template. Hitze is expected to fall
                // back to the Placeholder template, which is drawn in blue.
                aRoot.Write(@"Data\StressFactors\StressFactorsData.xml", "<StressFactors><StressFactor Id=\"Laerm\" Title=\"Lärm\"/><StressFactor Id=\"Hitze\" Title=\"Hitze\"/></StressFactors>");
                StressFactorsProvider.Instance.ReloadData();

                Assert.True(new StressFactorIconsCreator(ApplicationRoot.Controller()).Create());

                AssertIcons(aRoot, "Stressfaktor-Laerm", Color.Red);
                // The blue centre pixel shows that the Hitze icons came from the placeholder.
                AssertIcons(aRoot, "Stressfaktor-Hitze", Color.Blue);
            }
        }

        [Fact]
        public void StudyIconsDeleteStaleFallbeispielTemplatesThenReachRendering()
        {
            // A stale Fallbeispiel template sits next to a template of another family.
            using (var aRoot = Workspace(("Fallbeispiel-Alt", Color.Red), ("Notfallart-Bleibt", Color.Red)))
            {
                WriteRecords(aRoot);
                var aController = ApplicationRoot.Controller();

                Assert.False(new StudyIconsCreator(aController).Create()); // no WPF under Mono

                // Templates with the Fallbeispiel prefix are removed before rendering, while
                // templates of other families stay.
                Assert.False(File.Exists(aRoot.Local(Templates + "Fallbeispiel-Alt.png")));
                Assert.True(File.Exists(aRoot.Local(Templates + "Notfallart-Bleibt.png")));
                Assert.True(ApplicationRoot.LogHolds(aController, "remove 1'D existing THUMSi-Man template files"));
                // The one record in the register yields one study specification.
                Assert.True(ApplicationRoot.LogHolds(aController, "based on 1'D study specifications"));
                Assert.True(ApplicationRoot.LogHolds(aController, "create study icon files failed: Convert XAML to image file"));
                // The logged target name is Fallbeispiel- followed by the record's Name, here
                // Sturz.
                Assert.True(ApplicationRoot.LogHolds(aController, "Fallbeispiel-Sturz.png"));
            }
        }

        [Fact]
        public void ProcessingClipartsFindStatesAndOpenTheRegisterBeforeRendering()
        {
            using (var aRoot = new ApplicationRoot())
            {
                WriteRecords(aRoot);
                // The existing register holds an old entry, which is used to see whether the
                // register is rewritten.
                aRoot.Write(@"Data\Images\Cliparts.xml", "<Cliparts Version=\"2000-01-01\"><Processings><Clipart Title=\"Alt\"/></Processings></Cliparts>");
                var aController = ApplicationRoot.Controller();

                Assert.False(new ProcessingClipartsCreator(aController).Create()); // no WPF under Mono

                // "A-C-E" and "---D-" from the record, "ABCDE" and "-----" always; sorted, "-----" comes first.
                Assert.True(ApplicationRoot.LogHolds(aController, "find processing data based on 1'D medical records"));
                // Four distinct states are expected from the record's two Anweisung states plus
                // the two fixed ones.
                Assert.True(ApplicationRoot.LogHolds(aController, "create 4'D processing donut clipart files"));
                Assert.True(ApplicationRoot.LogHolds(aController, "Processing-" + "-----" + "--100x100.png"));
                Assert.True(ApplicationRoot.LogHolds(aController, "create processing cliparts files failed: Convert XAML to image file"));
                // The register keeps its written Version, so nothing was saved over it before
                // rendering failed.
                Assert.Equal("2000-01-01", (string)aRoot.Load(@"Data\Images\Cliparts.xml").Attribute("Version"));
            }
        }

        [Fact]
        public void DonutColoursTheLettersOfTheStateAndGreysTheRest()
        {
            // The state "A-C-E" marks letters A, C and E as set, and B and D as unset.
            XElement aCanvas = AbcdeActionsDonutPictogram.CreateXamlTag(ProcessingClipartsCreatorBasics.ConvertSurveyState("A-C-E"));

            Assert.Equal(Wpf + "Canvas", aCanvas.Name);
            Assert.Equal(new[] { "100", "100" }, new[] { (string)aCanvas.Attribute("Width"), (string)aCanvas.Attribute("Height") });
            // Five Paths in A to E order: each set letter has its own colour, and B and D are
            // LightGray.
            Assert.Equal(new[] { "Red", "LightGray", "Gold", "LightGray", "RoyalBlue" }, aCanvas.Elements(Wpf + "Path").Select(aPath => (string)aPath.Attribute("Fill")));
        }

        [Fact]
        public void ThumsiManFillsTheNamedPartRed()
        {
            // The Canvas is taken as the direct child of the returned Viewbox.
            XElement aCanvas = new ThumsiManXamlEngine().GetMedicalCaseThumsiMan(new[] { "Kopf" }).Element(Wpf + "Canvas");

            Assert.Equal(new[] { "256", "256" }, new[] { (string)aCanvas.Attribute("Width"), (string)aCanvas.Attribute("Height") });
            Assert.Equal("Red", (string)aCanvas.Element(Wpf + "Ellipse").Attribute("Fill"));
            // Only "Kopf" is given, and it names the Ellipse, so every Rectangle stays White.
            Assert.Equal(new[] { "White" }, aCanvas.Elements(Wpf + "Rectangle").Select(aPart => (string)aPart.Attribute("Fill")).Distinct());
            // The five Rectangles are the trunk, two arms and two legs.
            Assert.Equal(5, aCanvas.Elements(Wpf + "Rectangle").Count());
        }

        [Fact]
        public void SurveyStatesHoldTheLettersOfItemsOfTheType()
        {
            XElement aRecord = XElement.Parse(Record);

            // A state has one position for each letter A to E. A position shows its letter where
            // an item of the requested type carries it, and "-" otherwise. Primary Anweisung items
            // A, C and E give A-C-E, the secondary D gives ---D-, and the primary Befund B gives
            // -B---.
            Assert.Equal("A-C-E", ProcessingClipartsCreatorBasics.FindPrimarySurveyState(aRecord, "Anweisung"));
            Assert.Equal("---D-", ProcessingClipartsCreatorBasics.FindSecondarySurveyState(aRecord, "Anweisung"));
            Assert.Equal("-B---", ProcessingClipartsCreatorBasics.FindPrimarySurveyState(aRecord, "Befund"));
        }
    }
}
