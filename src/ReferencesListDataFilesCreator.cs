/*
 * Reads reference elements from the documents under Data\ and writes three list files, one each
 * for the types Citation, FurtherReading and Reference, into Data\Documents\References\. For each
 * type the references are selected, normalised and sorted by display title, then bundled by that
 * title. Each bundle becomes a Reference item whose Quotations are sorted by source title, and the
 * result is saved. ParseDocuments must run first, because every selection reads the References
 * list it fills. Each stage logs its own failure and rethrows, so the outer catch sets the shared
 * cancel flag and the remaining types are not processed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace TorneNex.SymeLix
{
    public class ReferencesListDataFilesCreator : ProductDataCreator
    {
        /// <summary>
        /// Stays null until ParseDocuments fills it, so FindReferences depends on parsing having
        /// run first.
        /// </summary>
        private IList<XElement> References
        {
            get;
            set;
        } = null;

        /// <summary>
        /// Each code is both the Type value matched in FindReferences and the prefix of the saved
        /// file name; for example, Citation gives CitationListData.xml.
        /// </summary>
        private string CitationCode
        {
            get;
            set;
        } = "Citation";

        private string FurtherReadingCode
        {
            get;
            set;
        } = "FurtherReading";

        /// <summary>
        /// This code selects every parsed reference, not only those whose Type attribute is
        /// Reference; see FindReferences.
        /// </summary>
        private string ReferenceCode
        {
            get;
            set;
        } = "Reference";

        /// <summary>
        /// A relative path, resolved against the current working directory when FullName is read.
        /// </summary>
        private DirectoryInfo DocumentsRootDirectoryInfo
        {
            get;
            set;
        } = new DirectoryInfo(@"Data\");

        /// <summary>
        /// SaveReferenceListData appends the file name directly to FullName with no separator
        /// added, so the trailing backslash here separates the directory from the file name.
        /// </summary>
        private DirectoryInfo TargetDirectoryInfo
        {
            get;
            set;
        } = new DirectoryInfo(@"Data\Documents\References\");

        private ReferenceFactory ReferenceFactory
        {
            get;
            set;
        } = new ReferenceFactory();

        public ReferencesListDataFilesCreator(DataCreationController theController)
            : base(theController)
        {
        }

        public bool Create()
        {
            ProtocolTaskStart("Create References List Data Files");

            CreateTaskArtefacts();

            ProtocolTaskStop("Create References List Data Files");

            return !Controller.WorkerEventArguments.Cancel;
        }

        private void CreateTaskArtefacts()
        {
            try
            {
                // Order matters: ParseDocuments fills References, which every later selection
                // reads.
                ParseDocuments();
                CreateReferencesListData();
            }
            catch (Exception e)
            {
                ProtocolNormalAction(string.Format("- create references list data files failed:{0}", ConcatenateExceptionMessages(e)));
                Controller.WorkerEventArguments.Cancel = true;
            }
        }

        private void ParseDocuments()
        {
            References = ReferenceFactory.GetListOfReferences(DocumentsRootDirectoryInfo.FullName);
        }

        private void CreateReferencesListData()
        {
            // The three types run in sequence. An exception in any of them leaves this method, so
            // later types are skipped. A cancel only skips the save of each type.
            CreateReferenceListData(CitationCode);
            CreateReferenceListData(FurtherReadingCode);
            CreateReferenceListData(ReferenceCode);
        }

        private void CreateReferenceListData(string theReferenceType)
        {
            XElement aReferenceListData = BuildUpReferenceListData(theReferenceType);
            // A cancelled build leaves a partial list, which must not replace the saved one.
            if (IsWorkerCancelled) return;
            SaveReferenceListData(aReferenceListData, theReferenceType);
        }

        private XElement BuildUpReferenceListData(string theReferenceType)
        {
            try
            {
                IList<XElement> aReferences = FindReferences(theReferenceType);
                IList<XElement> aNormalizedReferences = NormalizeReferences(aReferences);
                Dictionary<string, IList<XElement>> aBundledReferences = BundleNormalizedReferences(aNormalizedReferences);
                XElement aReferenceListData = ArrangeReferenceData(aBundledReferences, theReferenceType);

                // Logs selected references against list items. There are fewer items when
                // references share a display title; for example, 5 references with 3 distinct
                // titles give 3 items.
                ProtocolMajorAction(string.Format(@"- {0}'D references of type '{1}' found and arranged to {2}'D list items", aReferences.Count.ToString(), theReferenceType, aReferenceListData.Elements("Reference").Count()));

                return aReferenceListData;
            }
            catch (Exception anException)
            {
                // A failure in an inner stage is logged there and again here. The rethrow then
                // lets the outer catch set the cancel flag.
                ProtocolNormalAction(string.Format(@"- build up reference list data of type '" + theReferenceType + "' failed (" + anException.Message + ")"));
                throw;
            }
        }

        private IList<XElement> FindReferences(string theReferenceType)
        {
            // The Reference type means all references: it returns a copy of the whole list
            // regardless of Type. Other types need an exact match on the Type attribute, and an
            // element without that attribute throws.
            if(theReferenceType == ReferenceCode) return References.ToList();
                        
            return References.Where(aItem => aItem.Attribute("Type").Value == theReferenceType).ToList();
        }

        private IList<XElement> NormalizeReferences(IList<XElement> theReferences)
        {
            try
            {
                IList<XElement> aNormalizedReferences = new List<XElement>();

                foreach (XElement aReference in theReferences)
                {
                    // On cancel, the references normalised so far are returned; the cancel flag
                    // then keeps the list from being saved and decides the task result.
                    if (IsWorkerCancelled) { break; }
                    aNormalizedReferences.Add(ReferenceFactory.NormalizeReference(aReference));
                }

                // Sorting by ReferenceDisplayTitle hands the bundling step its input in title
                // order. Each normalised element must have that child, or Value throws.
                return aNormalizedReferences.OrderBy(aItem => aItem.Element("ReferenceDisplayTitle").Value).ToList();
            }
            catch (Exception anException)
            {
                ProtocolNormalAction(string.Format(@"- normalize references failed (" + anException.Message + ")"));
                throw;
            }
        }

        private Dictionary<string, IList<XElement>> BundleNormalizedReferences(IList<XElement> theReferences)
        {
            try
            {
                // Keys are the display titles, matched as exact strings, and they are inserted in
                // the sorted order of the input. ArrangeReferenceData enumerates these keys to
                // produce the list items.
                Dictionary<string, IList<XElement>> aBundledReferences = new Dictionary<string, IList<XElement>>();

                foreach (XElement aReference in theReferences)
                {
                    if (IsWorkerCancelled) { break; }
                    
                    // The first occurrence of a title creates its bundle, and later ones are
                    // appended. For example, titles A, A, B give bundle A with 2 elements and
                    // bundle B with 1.
                    if(!aBundledReferences.ContainsKey(aReference.Element("ReferenceDisplayTitle").Value)) 
                        aBundledReferences.Add(aReference.Element("ReferenceDisplayTitle").Value, new List<XElement>()); 
                    aBundledReferences[aReference.Element("ReferenceDisplayTitle").Value].Add(aReference);
                }

                return aBundledReferences;
            }
            catch (Exception anException)
            {
                ProtocolNormalAction(string.Format("- bundle normalized references failed (" + anException.Message + ")"));
                throw;
            }
        }

        private XElement ArrangeReferenceData(Dictionary<string, IList<XElement>> theBundledReferences, string theReferenceType)
        {
            try
            {
                XElement aReferences = new XElement("ReferenceListData", 
                                           new XAttribute("Type", theReferenceType), 
                                           new XAttribute("Version", DateTime.Now.ToString("yyyy-MM-dd")));

                foreach (string aBundle in theBundledReferences.Keys)
                {
                    if (IsWorkerCancelled) { break; }

                    XElement aReference = new XElement("Reference");

                    aReference.Add(new XElement("DisplayTitle", aBundle));

                    XElement aQuotations = new XElement("Quotations");
                    
                    // Quotations inside a bundle are ordered by SourceTitle. Each one is
                    // deep-copied with the XElement copy constructor, so the normalised element is
                    // not moved out of its bundle.
                    foreach(XElement aQuotation in theBundledReferences[aBundle].OrderBy(aItem => aItem.Element("SourceTitle").Value)) 
                    {
                        aQuotations.Add(new XElement(aQuotation));
                    }

                    aReference.Add(aQuotations);

                    aReferences.Add(aReference);
                }

                return aReferences;
            }
            catch (Exception anException)
            {
                ProtocolNormalAction(string.Format(@"- arrange bundled reference data to reference list data of type '" + theReferenceType + "' failed (" + anException.Message + ")"));
                throw;
            }
        }

        private void SaveReferenceListData(XElement theReferenceListData, string theReferenceType)
        {
            try
            {
                // The target is the directory's FullName followed by <type>ListData.xml, for
                // example ...\References\FurtherReadingListData.xml. An existing file is
                // overwritten, and the directory must already exist.
                theReferenceListData.Save(TargetDirectoryInfo.FullName + theReferenceType + "ListData.xml");
                ProtocolMajorAction(string.Format(@"- reference list data file '" + TargetDirectoryInfo.FullName + theReferenceType + "ListData.xml" + "' saved"));
            }
            catch (Exception anException)
            {
                ProtocolNormalAction(string.Format(@"- save reference list data file '" + TargetDirectoryInfo.FullName + theReferenceType + "ListData.xml' failed (" + anException.Message + ")"));
                throw;
            }
        }
    }
}
