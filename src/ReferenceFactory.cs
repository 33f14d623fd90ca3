using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace TorneNex.SymeLix
{
    /// <summary>
    /// Finds the references marked in the XHTML documents: elements with data.reference (the type, Citation or
    /// FurtherReading) and data.reference-title.
    /// </summary>
    public class ReferenceFactory
    {
        public IList<XElement> GetListOfReferences(string theDirectoryPath)
        {
            List<XElement> aReferences = new List<XElement>();

            foreach (string aFilePath in Directory.GetFiles(theDirectoryPath, "*.xhtml", SearchOption.AllDirectories))
            {
                XElement aDocument = XhtmlDocumentProvider.LoadDocument(aFilePath);

                foreach (XElement anItem in aDocument.Descendants().Where(anItem => anItem.Attribute("data.reference") != null && anItem.Attribute("data.reference-title") != null))
                {
                    // The source title is the document's h1 span, as for acronyms and scores.
                    aReferences.Add(new XElement("Reference", new XAttribute("Type", anItem.Attribute("data.reference").Value),
                                      new XElement("ReferenceTitle", anItem.Attribute("data.reference-title").Value),
                                      new XElement("SourceTitle", aDocument.Descendants(XhtmlDocumentProvider.XhtmlNamespace + "h1").First().Element(XhtmlDocumentProvider.XhtmlNamespace + "span").Value),
                                      new XElement("SourceFilePath", aFilePath)));
                }
            }

            return aReferences;
        }

        /// <summary>
        /// The display title is the reference title trimmed, with every run of white space folded to one blank.
        /// </summary>
        public XElement NormalizeReference(XElement theReference)
        {
            return new XElement("Reference", new XAttribute(theReference.Attribute("Type")),
                     new XElement("ReferenceDisplayTitle", Regex.Replace(theReference.Element("ReferenceTitle").Value.Trim(), @"\s+", " ")),
                     new XElement(theReference.Element("SourceTitle")),
                     new XElement(theReference.Element("SourceFilePath")));
        }
    }
}
