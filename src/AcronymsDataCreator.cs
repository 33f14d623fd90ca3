/*
 * Gathers acronym markers from the XHTML procedure files under Data\Procedures\Text, sorts them by
 * code and writes them as one XML acronym list to the path AcronymsProvider supplies. Create runs
 * collection, document building and saving in that order inside one try, so an exception in any
 * step is logged and sets Cancel on the controller's shared worker arguments; saving has its own
 * catch that does the same. Create then reports success only while that shared Cancel flag is
 * clear.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace TorneNex.SymeLix
{
    public class AcronymsDataCreator : ProductDataCreator
    {
        // Creation
        AcronymsDataCreator() { }
        public AcronymsDataCreator(DataCreationController theController) : base(theController)
        {
        }

        // Creating
        public bool Create()
        {
            ProtocolTaskStart("Create Acronyms Data");
            CreateTaskArtefacts();
            ProtocolTaskStop("Create Acronyms Data");
            // Returns false if any step, here or in an earlier task run with the same controller,
            // set Cancel.
            return !Controller.WorkerEventArguments.Cancel;
        }

        private void CreateTaskArtefacts()
        {
            try
            {
                var myAcronyms = CollectAcronymTags();
                var myAcronymItemsDocument = GetAcronymItemsDocument(myAcronyms);
                SaveAcronymItemsDocument(myAcronymItemsDocument);
            }
            catch (Exception e)
            {
                ProtocolMajorAction(string.Format("- create acronyms data file failed:{0}", ConcatenateExceptionMessages(e)));
                Controller.WorkerEventArguments.Cancel = true;
            }
        }

        private IList<XElement> CollectAcronymTags()
        {
            var myAcronyms = GetAcronymTagsFromProcedures();
            // OrderBy compares codes with the default culture-sensitive string comparer and is
            // stable, so equal codes found in several procedures keep the order in which their
            // files were read.
            myAcronyms = SortFoundAcronymTags(myAcronyms);
            ProtocolMajorAction(string.Format("- {0}'D akronyme tags found", myAcronyms.Count.ToString()));
            return myAcronyms;
        }

        private XDocument GetAcronymItemsDocument(IList<XElement> theAcronyms)
        {
            var myAcronymItemsDocument = new XDocument(new XDeclaration("1.0", "utf-8", null));
            // The Version attribute is the build day in yyyy-MM-dd form, not a value taken from
            // the procedures.
            myAcronymItemsDocument.Add(new XElement("Acronyms", new XAttribute("Version", DateTime.Now.ToString("yyyy-MM-dd"))));
            foreach (var myAcronym in theAcronyms)
            {
                ProtocolNormalAction(string.Format("- add acronym item '{0} - {1}' to acronym items document",
                    myAcronym.Element("AcronymCode").Value, myAcronym.Element("AcronymTitle").Value));
                myAcronymItemsDocument.Root.Add(myAcronym);
            }
            return myAcronymItemsDocument;
        }

        private void SaveAcronymItemsDocument(XDocument theDocument)
        {
            var myAcronymsDataFileInfo = new FileInfo(AcronymsProvider.AcronymsDataFilePath);
            try
            {
                ProtocolMajorAction(string.Format("- save acronym items document to file '{0}'", myAcronymsDataFileInfo.FullName));
                theDocument.Save(myAcronymsDataFileInfo.FullName);
            }
            catch (Exception e)
            {
                ProtocolNormalAction(string.Format("- save acronym items document file '{0}' failed: ({1})", myAcronymsDataFileInfo.FullName, e.Message));
                Controller.WorkerEventArguments.Cancel = true;
            }
        }

        private IList<XElement> GetAcronymTagsFromProcedures()
        {
            var myAcronyms = new List<XElement>();
            foreach (var myFilePath in Directory.GetFiles(SourceDirectoryPath))
            {
                var myXhtmlDocument = XElement.Load(myFilePath);
                // Only body and div elements in the XHTML namespace are checked, so a data.acronym
                // attribute on any other element, or on an element outside that namespace, is not
                // collected.
                var myBodyDescendants = myXhtmlDocument.Descendants().Where(aTag => aTag.Name == XhtmlDocumentProvider.XhtmlNamespace + "body" || aTag.Name == XhtmlDocumentProvider.XhtmlNamespace + "div").ToList();
                foreach (var myItem in myBodyDescendants)
                {
                    if (myItem.Attribute("data.acronym") != null)
                    {
                        var myAcronyme = new XElement("Acronym");
                        myAcronyme.Add(new XElement("AcronymCode", myItem.Attribute("data.acronym").Value));
                        // An element with data.acronym must also carry data.acronym-title; without
                        // it Value is read from null and the exception ends the whole task through
                        // the catch in CreateTaskArtefacts.
                        myAcronyme.Add(new XElement("AcronymTitle", myItem.Attribute("data.acronym-title").Value));
                        myAcronyme.Add(new XElement("SourceFilePath", myFilePath));
                        // Single requires exactly one h1 in the file, and that h1 needs a direct
                        // span child, otherwise it throws and the task is cancelled. Every acronym
                        // from the same file gets the same SourceTitle.
                        myAcronyme.Add(new XElement("SourceTitle", myXhtmlDocument.Descendants(XhtmlDocumentProvider.XhtmlNamespace + "h1").Single().Element(XhtmlDocumentProvider.XhtmlNamespace + "span").Value));
                        myAcronyms.Add(myAcronyme);
                        ProtocolNormalAction(string.Format("- get akronym '{0} - {1}' found in procedure '{2}' (file: '{3}')", 
                            myAcronyme.Element("AcronymCode").Value, myAcronyme.Element("AcronymTitle").Value, 
                            myAcronyme.Element("SourceTitle").Value, myAcronyme.Element("SourceFilePath").Value));
                    }
                }
            }
            return myAcronyms;
        }

        IList<XElement> SortFoundAcronymTags(IList<XElement> theAcronyms)
        {
            return theAcronyms.OrderBy(aItem => aItem.Element("AcronymCode").Value).ToList();
        }

        /// <summary>
        /// Relative, so Directory.GetFiles resolves it against the current working directory, and
        /// every file there is loaded as XML whatever its extension.
        /// </summary>
        string SourceDirectoryPath { get; } = "Data\\Procedures\\Text";
    }
}
