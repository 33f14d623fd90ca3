/*
 * Runs the studio's document chain against the product data in the test output directory, and
 * checks a FileWatcher and a TopicGenerator built without a tree item. GetTopic follows the choice
 * a tree item's generator makes. One without a data generator is fetched from DocumentServer by
 * its identifier. An InformationProvider item is run through its list XSLT. Other generators get
 * an identifier built from the prefix and either the section name or the XHTML path. Every topic
 * must be a WPF FlowDocument whose first child is a Section. The product data test sets the
 * current directory to the base directory, so that relative paths such as Configuration.xml
 * resolve there, and restores it afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Xsl;
using Xunit;

namespace TorneNex.SymeLix.Tests
{
    /// <summary>
    /// The studio's chain below its WPF window, on the product data that the build puts beside DocumentsStudio.exe.
    /// </summary>
    public class StudioTests
    {
        /// <summary>
        /// Element names are compared with this namespace, so a FlowDocument without it would not
        /// match.
        /// </summary>
        static readonly XNamespace Wpf = XamlEngine.WpfNamespace;

        /// <summary>
        /// What StudioWindow.NavigateIndexItem hands the browser for a tree item; the XSLT step is the browser's.
        /// </summary>
        static XElement GetTopic(TopicGenerator theGenerator)
        {
            if (!theGenerator.HasTopicDataGenerator)
                return DocumentServer.GetDocument(theGenerator.UniformDocumentIdentifier);

            switch (theGenerator.DataGeneratorTransformerName)
            {
                case "InformationProvider":
                    // The item's data and its list XSLT are both looked up by item type and title.
                    XElement aData = InformationProvider.Instance.GetInformationDataByTitle(theGenerator.DataGeneratorTransformerItemType, theGenerator.DataGeneratorTransformerItemTitle);
                    FileInfo anXslt = InformationProvider.Instance.GetListXsltFileInfoByTitle(theGenerator.DataGeneratorTransformerItemType, theGenerator.DataGeneratorTransformerItemTitle);
                    XslCompiledTransform aTransform = new XslCompiledTransform();
                    aTransform.Load(anXslt.FullName);
                    // The transform writes into an XDocument through its writer, and the root of
                    // that result is the topic.
                    XDocument aXaml = new XDocument();
                    using (XmlWriter aWriter = aXaml.CreateWriter())
                        aTransform.Transform(aData.CreateReader(), aWriter);
                    return aXaml.Root;
                case "SanTrainingProvider":
                    // "::" separates the prefix from the section name, and ".SectionTopics" is
                    // appended.
                    return DocumentServer.GetDocument(theGenerator.UniformDocumentIdentifierPrefix + "::" + theGenerator.DataGeneratorTransformerSectionName + ".SectionTopics");
                default:
                    return DocumentServer.GetDocument(theGenerator.UniformDocumentIdentifierPrefix + "::" + theGenerator.DataGeneratorTransformerXhtmlFilePath);
            }
        }

        static void AssertFlowDocument(XElement theDocument)
        {
            Assert.Equal(Wpf + "FlowDocument", theDocument.Name);
            Assert.Equal(Wpf + "Section", theDocument.Elements().First().Name);
        }

        [Fact]
        public void ProductDataStartsAndGivesEveryTreeItemAndTheImpressumATopic()
        {
            string aPreviousDirectory = Directory.GetCurrentDirectory();
            // Relative paths such as Configuration.xml and Data\Documents resolve against the
            // current directory.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            try
            {
                Assert.StartsWith("Administrator", XElement.Load("Configuration.xml").Element("Edition").Value);
                MedicalRecordProvider.Instance.ReloadData();
                Assert.Equal(2, MedicalRecordProvider.Instance.StudyTitles.Count());
                SanTrainingProvider.Instance.ReloadData();

                // Every element of the screen tree becomes a generator, and only those with a
                // topic are kept: 3 built by a data generator plus 5 plain documents, 8 in all.
                var aGenerators = DocumentsTreeProvider.ScreenTree.SelectNodes("//*").Cast<XmlElement>().Select(anItem => new TopicGenerator(anItem)).Where(aGenerator => aGenerator.HasTopic).ToList();
                Assert.Equal(3, aGenerators.Count(aGenerator => aGenerator.HasTopicDataGenerator));
                Assert.Equal(5, aGenerators.Count(aGenerator => !aGenerator.HasTopicDataGenerator));
                foreach (TopicGenerator aGenerator in aGenerators)
                    AssertFlowDocument(GetTopic(aGenerator));

                // Documents are addressed as "XhtmlFilePath::" or "XamlFilePath::" followed by a
                // relative path.
                XElement anImpressum = DocumentServer.GetDocument("XhtmlFilePath::" + "Data\\Documents\\Text\\Impressum.xhtml");
                AssertFlowDocument(anImpressum);
                AssertFlowDocument(DocumentServer.GetDocument("XamlFilePath::Data\\Documents\\CoverPages\\CoverPage-DocumentsStudio.xaml"));
            }
            finally
            {
                Directory.SetCurrentDirectory(aPreviousDirectory);
            }
        }

        [Fact]
        public void FileWatcherReportsChangesUntilDisposed()
        {
            using (var aRoot = new ApplicationRoot())
            {
                aRoot.Write(@"Data\Watched.xml", "<a/>");
                int aChanges = 0;
                FileWatcher aWatcher = new FileWatcher(aRoot.Local(@"Data\Watched.xml"));
                // The event may be raised on another thread, so the counter is incremented with
                // Interlocked and polled with SpinUntil for up to 5000 ms.
                aWatcher.FileChanged += (theSender, theArguments) => Interlocked.Increment(ref aChanges);
                aRoot.Write(@"Data\Watched.xml", "<b/>");
                Assert.True(SpinWait.SpinUntil(() => aChanges > 0, 5000));

                aWatcher.Dispose();
                // This pause lets events already under way arrive before the count is taken.
                Thread.Sleep(500);
                int aChangesBeforeDisposal = aChanges;
                aRoot.Write(@"Data\Watched.xml", "<c/>");
                // The 2 s wait gives any late event time to arrive; the count must not change
                // after disposal.
                Thread.Sleep(2000);
                Assert.Equal(aChangesBeforeDisposal, aChanges);
            }
        }

        [Fact]
        public void TopicGeneratorWithoutItemHasNoTopic()
        {
            // A click beside the tree's items selects nothing.
            Assert.False(new TopicGenerator(null).HasTopic);
        }
    }
}
