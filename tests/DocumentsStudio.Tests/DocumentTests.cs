/*
 * Tests that build a XAML FlowDocument from the checked items of the printer tree. Each test
 * writes a documents tree and XHTML topic files into a temporary application root, hands the items
 * marked IsSelected='True' to the manual document creator, and checks the parts of the single
 * Section it returns. The tests cover a numbered chapter with its section heading and page breaks,
 * appendix topics that become credit lists or sub-headings, and a failing topic that is logged and
 * skipped while the rest of the document is still built.
 */
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Xunit;

namespace TorneNex.SymeLix.Tests
{
    public class DocumentTests
    {
        static readonly XNamespace Wpf = XamlEngine.WpfNamespace;

        /// <summary>
        /// A minimal chapter template: the creator fills the two named Spans with the chapter
        /// number and title. The first test expects the empty List to receive the section titles.
        /// </summary>
        const string ChapterTemplate = "<FlowDocument xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"><Section>" +
            "<Paragraph><Span Name=\"ChapterNumber\"/></Paragraph><Paragraph><Span Name=\"ChapterTitle\"/></Paragraph><List/></Section></FlowDocument>";

        static string Tree(string theChapters)
        {
            return "<Documents Title=\"D\" DisplayTitle=\"D\" IsExpanded=\"False\" IsSelected=\"False\">" + theChapters + "</Documents>";
        }

        static string Topic(string theTitle, string theFile, string theSelected = "True")
        {
            return string.Format("<Topic Title=\"{0}\" DisplayTitle=\"{0}\" IsExpanded=\"False\" IsSelected=\"{2}\" UniformDocumentIdentifier=\"XhtmlFilePath::Data\\Documents\\Text\\{1}.xhtml\" UniformArtefactIdentifier=\"A_{1}\"/>", theTitle, theFile, theSelected);
        }

        static XElement CreateDocument(DataCreationController theController)
        {
            // As the studio does: the checked items of a fresh printer tree.
            XmlNodeList aSelection = DocumentsTreeProvider.PrinterTree.SelectNodes("//*[@IsSelected = 'True']");
            // The controller passed in collects the log lines and the cancel flag that the tests
            // inspect afterwards.
            return new ManualXamlDocumentCreator(theController).Create(aSelection);
        }

        [Fact]
        public void PrinterTreeSelectionBuildsChapterSectionAndTopicsOnNewPages()
        {
            using (var aRoot = new ApplicationRoot())
            {
                aRoot.Write(@"Data\Documents\Templates\DocumentChapterTemplate.xaml", ChapterTemplate);
                aRoot.Write(@"Data\Documents\Text\One.xhtml", ApplicationRoot.Xhtml("Eins", "<p><span>Erster Text</span></p>"));
                aRoot.Write(@"Data\Documents\Text\Two.xhtml", ApplicationRoot.Xhtml("Zwei", "<p>Zweiter <a href=\"/ExternalLink/https://example.org/\">Link</a></p>"));
                aRoot.Write(@"Data\Documents\DocumentsTree.xml", Tree(
                    "<Chapter Title=\"K\" DisplayTitle=\"Grundlagen\" DisplayNumber=\"1\" IsExpanded=\"False\" IsSelected=\"True\">" +
                    "<Section Title=\"S\" DisplayTitle=\"Lagerung\" IsExpanded=\"False\" IsSelected=\"True\">" + Topic("Eins", "One") + Topic("Zwei", "Two") + "</Section></Chapter>"));

                // The chapter and section are checked here, so they produce parts of their own
                // ahead of the topics.
                XElement aDocument = CreateDocument(ApplicationRoot.Controller());

                Assert.Equal(Wpf + "FlowDocument", aDocument.Name);
                var aParts = aDocument.Element(Wpf + "Section").Elements().ToList();
                // Four parts in tree order: the chapter container taken from the template, the
                // section heading, then one element for each topic.
                Assert.Equal(4, aParts.Count);
                // The first two Spans are ChapterNumber and ChapterTitle in template order, filled
                // from DisplayNumber "1" and DisplayTitle.
                Assert.Equal(new[] { "1", "Grundlagen" }, aParts[0].Descendants(Wpf + "Span").Take(2).Select(aSpan => aSpan.Value));
                Assert.Equal("Lagerung", aParts[0].Element(Wpf + "List").Value);
                Assert.Equal("Lagerung", aParts[1].Value);
                Assert.Equal("Eins", aParts[2].Element(Wpf + "Paragraph").Value);
                // The first topic after a section heading starts no new page; only the second
                // topic (line below) is expected to carry BreakPageBefore.
                Assert.Null(aParts[2].Attribute("BreakPageBefore"));
                // The heading Paragraph takes the artefact identifier as its Name, which ties it
                // back to the tree item.
                Assert.Equal("A_One", (string)aParts[2].Element(Wpf + "Paragraph").Attribute("Name"));
                Assert.Equal("True", (string)aParts[3].Attribute("BreakPageBefore"));
                // The XHTML anchor becomes exactly one Hyperlink, and its NavigateUri keeps the
                // href exactly as written.
                Assert.Equal("/ExternalLink/https://example.org/", (string)aParts[3].Descendants(Wpf + "Hyperlink").Single().Attribute("NavigateUri"));
            }
        }

        [Fact]
        public void AppendixTopicsBecomeIllustrationCreditsOrSubHeadings()
        {
            using (var aRoot = new ApplicationRoot())
            {
                // The credit entry is matched by the part of the figure topic's title after the
                // prefix, here "Lagerung".
                aRoot.Write(@"Data\Illustrations\IllustrationsData.xml", "<Illustrations><Illustration Title=\"Lagerung\" CopyRight=\"Zeichnung: Grafikbüro\"/></Illustrations>");
                aRoot.Write(@"Data\Documents\Text\Figure.xhtml", ApplicationRoot.Xhtml("Abbildung: Lagerung", "<p>Bild</p>"));
                aRoot.Write(@"Data\Documents\Text\Sources.xhtml", ApplicationRoot.Xhtml("Quellen: Literatur", "<p>Buch</p>"));
                aRoot.Write(@"Data\Documents\DocumentsTree.xml", Tree(
                    "<Chapter Title=\"A\" DisplayTitle=\"Anhang\" DisplayNumber=\"A\" IsExpanded=\"False\" IsSelected=\"False\">" +
                    "<Section Title=\"S\" DisplayTitle=\"Verzeichnisse\" IsExpanded=\"False\" IsSelected=\"False\">" + Topic("Abbildung", "Figure") + Topic("Quellen", "Sources") + "</Section></Chapter>"));

                // The chapter and section are unchecked, so only the two topics come back as
                // parts. No chapter template is written for this test.
                var aTopics = CreateDocument(ApplicationRoot.Controller()).Element(Wpf + "Section").Elements().ToList();

                // Tag holds the title prefix before the colon, which decides how the topic is
                // rendered.
                Assert.Equal("Abbildung", (string)aTopics[0].Attribute("Tag"));
                Assert.Equal("Lagerung, Zeichnung: Grafikbüro.", aTopics[0].Element(Wpf + "List").Value);
                // A figure topic yields only the credit List, without the usual heading Paragraph.
                Assert.Null(aTopics[0].Element(Wpf + "Paragraph"));
                Assert.Equal("Quellen", (string)aTopics[1].Attribute("Tag"));
                // A sources topic keeps only the text after "Quellen: " and turns it into a
                // heading styled HeadLine2Style.
                Assert.Equal("Literatur", aTopics[1].Element(Wpf + "Paragraph").Value);
                Assert.Equal("{StaticResource HeadLine2Style}", (string)aTopics[1].Element(Wpf + "Paragraph").Attribute("Style"));
            }
        }

        [Fact]
        public void FailingTopicLeavesTheRestOfTheDocument()
        {
            using (var aRoot = new ApplicationRoot())
            {
                aRoot.Write(@"Data\Documents\Text\One.xhtml", ApplicationRoot.Xhtml("Eins", "<p>Text</p>"));
                // The first topic names Missing.xhtml, which is never written, so reading it has
                // to fail.
                aRoot.Write(@"Data\Documents\DocumentsTree.xml", Tree(
                    "<Chapter Title=\"K\" DisplayTitle=\"Grundlagen\" DisplayNumber=\"1\" IsExpanded=\"False\" IsSelected=\"False\">" +
                    "<Section Title=\"S\" DisplayTitle=\"S\" IsExpanded=\"False\" IsSelected=\"False\">" + Topic("Fehlt", "Missing") + Topic("Eins", "One") + "</Section></Chapter>"));
                DataCreationController aController = ApplicationRoot.Controller();

                var aTopics = CreateDocument(aController).Element(Wpf + "Section").Elements().ToList();

                // Single() also proves that the failed topic added nothing to the Section.
                Assert.Equal("Eins", aTopics.Single().Element(Wpf + "Paragraph").Value);
                // The failure sets Cancel on the worker's event arguments even though the later
                // topic was still added.
                Assert.True(aController.WorkerEventArguments.Cancel);
                // The log line names both the topic title and its full document identifier.
                Assert.True(ApplicationRoot.LogHolds(aController, "- add topic 'Fehlt' (Uniform Document Identifier: 'XhtmlFilePath::Data\\Documents\\Text\\Missing.xhtml') failed"));
            }
        }
    }
}
