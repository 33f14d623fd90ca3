/*
 * Collects score markers from the XHTML procedure files in Data\Procedures\Text and writes them,
 * sorted by title, to the scores data file path given by ScoresProvider. Each XHTML body or div
 * carrying a data.score attribute yields one Score entry. The entry holds the score title, the
 * source file path and the procedure title taken from the page's h1 span. Collecting, building and
 * saving run in sequence inside one try. A collection or build failure is logged there and sets
 * the shared cancel flag. A save failure is caught, logged and flagged inside
 * SaveScoreItemsDocument itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace TorneNex.SymeLix
{
    public class ScoresDataCreator : ProductDataCreator
    {
        /// <summary>
        /// A relative path, resolved against the current working directory when Directory.GetFiles
        /// reads it.
        /// </summary>
        private string SourceDirectoryPath
        {
            get;
        } = @"Data\Procedures\Text";

        private ScoresDataCreator()
            : base()
        {
        }

        public ScoresDataCreator(DataCreationController theController)
            : base(theController)
        {
        }

        public bool Create()
        {
            ProtocolTaskStart("Create Scores Data");

            CreateTaskArtefacts();

            ProtocolTaskStop("Create Scores Data");

            return !Controller.WorkerEventArguments.Cancel;
        }

        private void CreateTaskArtefacts()
        {
            try
            {
                IList<XElement> aScores = CollectScoreTags();
                
                XDocument aScoresDocument = GetScoreItemsDocument(aScores);
                
                SaveScoreItemsDocument(aScoresDocument);
            }
            catch (Exception e)
            {
                ProtocolMajorAction(string.Format("- create scores data file failed:{0}", ConcatenateExceptionMessages(e)));
                Controller.WorkerEventArguments.Cancel = true;
            }
        }

        private IList<XElement> CollectScoreTags()
        {
            IList<XElement> aScores = GetScoreTagsFromProcedures();
            aScores = SortFoundScoreTags(aScores);

            ProtocolMajorAction(string.Format("- {0}'D score tags found", aScores.Count.ToString()));

            return aScores;
        }

        private XDocument GetScoreItemsDocument(IList<XElement> theScores)
        {
            XDocument aDocument = new XDocument(new XDeclaration("1.0", "utf-8", null));

            // Version carries the local date as yyyy-MM-dd.
            aDocument.Add(new XElement("Scores", new XAttribute("Version", DateTime.Now.ToString("yyyy-MM-dd"))));

            foreach (XElement aScore in theScores)
            {
                ProtocolNormalAction(string.Format("- add score item '{0}' to score items document", aScore.Element("ScoreTitle").Value));
                // The Score elements are newly built and have no parent, so they are attached
                // directly without being copied.
                aDocument.Root.Add(aScore);
            }

            return aDocument;
        }

        private void SaveScoreItemsDocument(XDocument theDocument)
        {
            FileInfo aDocumentFile = new FileInfo(ScoresProvider.ScoresDataFilePath);

            try
            {
                ProtocolMajorAction(string.Format("- save score items document to file '{0}'", aDocumentFile.FullName));
                theDocument.Save(aDocumentFile.FullName);
            }
            catch(Exception e)
            {
                // The failure is not rethrown, so the caller's catch is not reached; setting the
                // flag here is what makes Create return false.
                ProtocolNormalAction(string.Format("- save score items document file '{0}' failed: ({1})", aDocumentFile.FullName, e.Message));
                Controller.WorkerEventArguments.Cancel = true;
            }
        }

        private IList<XElement> GetScoreTagsFromProcedures()
        {
            IList<XElement> aScores = new List<XElement>();

            // Only the top level of the directory is listed, and every file is loaded as XML
            // whatever its extension. A file that does not parse throws and ends the whole task.
            foreach(string aFilePath in Directory.GetFiles(SourceDirectoryPath))
            {
                XElement aDocument = XElement.Load(aFilePath);
                // Only body and div elements in the XHTML namespace are checked. One file can
                // yield several scores; for example, a body and two divs carrying the attribute
                // give three entries.
                var aTags = aDocument.Descendants().Where(aTag => aTag.Name == XhtmlDocumentProvider.XhtmlNamespace + "body" || 
                                                                  aTag.Name == XhtmlDocumentProvider.XhtmlNamespace + "div").ToList();

                foreach(XElement aTag in aTags)
                {
                    if(aTag.Attribute("data.score") != null) 
                    {
                        XElement aScore = new XElement("Score");
                        
                        aScore.Add(new XElement("ScoreTitle", aTag.Attribute("data.score").Value));
                        aScore.Add(new XElement("SourceFilePath", aFilePath));
                        // Single requires exactly one h1 in the file, and the h1 must have a span
                        // child. Zero or several h1 elements, or a missing span, throw.
                        aScore.Add(new XElement("SourceTitle", aDocument.Descendants(XhtmlDocumentProvider.XhtmlNamespace + "h1").Single().Element(XhtmlDocumentProvider.XhtmlNamespace + "span").Value));

                        aScores.Add(aScore);

                        ProtocolNormalAction(string.Format("- get score '{0}' found in procedure '{1}' (file: '{2}')", aScore.Element("ScoreTitle").Value, aScore.Element("SourceTitle").Value, aScore.Element("SourceFilePath").Value));
                    }
                }

            }

            return aScores;
        }

        private IList<XElement> SortFoundScoreTags(IList<XElement> theScores)
        {
            // OrderBy uses the default culture-sensitive string comparison and is stable, so
            // entries with equal titles keep their file order.
            return theScores.OrderBy(aItem => aItem.Element("ScoreTitle").Value).ToList();
        }
    }
}
