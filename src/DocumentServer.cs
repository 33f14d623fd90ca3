/*
 * Turns a document identifier into FlowDocument XAML built as an XElement tree. GetDocument splits
 * the identifier at its first "::" and picks the source: a XAML file returned as loaded, an XHTML
 * document converted element by element, or a SanTraining section shown as a headline over a list
 * of its topic titles. XHTML conversion goes from the body through ConvertBlock for block elements
 * to ConvertInlines for text and inline children, with GetHeadLine shared by headings and section
 * titles. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace TorneNex.SymeLix
{
    /// <summary>
    /// Serves a topic as a FlowDocument XAML element whose first child is a Section. Identifiers have the form
    /// kind, "::", then the rest: "XamlFilePath::path", "XhtmlFilePath::path" (paths relative to the working
    /// directory) or "prefix::SectionName.SectionTopics" for a SanTraining section.
    /// </summary>
    public class DocumentServer
    {
        public static XElement GetDocument(string theUniformDocumentIdentifier)
        {
            // Only the first "::" splits, so "XhtmlFilePath::Docs\a.xhtml" gives kind
            // "XhtmlFilePath" and rest "Docs\a.xhtml".
            int aSeparatorIndex = theUniformDocumentIdentifier.IndexOf("::");
            string aKind = theUniformDocumentIdentifier.Substring(0, aSeparatorIndex);
            string aRest = theUniformDocumentIdentifier.Substring(aSeparatorIndex + 2);

            // Returned unchanged, so the file's root must already be the FlowDocument that
            // SanArenaBrowser casts to.
            if (aKind == "XamlFilePath")
                return XElement.Load(aRest);
            if (aKind == "XhtmlFilePath")
                return ConvertXhtmlDocument(XhtmlDocumentProvider.LoadDocument(aRest));
            // Any other kind is accepted here; "Training::Airway.SectionTopics" asks for section
            // "Airway".
            if (aRest.EndsWith(".SectionTopics"))
                return GetSectionTopicsDocument(aRest.Substring(0, aRest.Length - ".SectionTopics".Length));

            throw new ArgumentOutOfRangeException("Uniform document identifier '" + theUniformDocumentIdentifier + "' of unknown kind.");
        }

        private static XElement GetSectionTopicsDocument(string theSectionName)
        {
            // A section without Title casts to null and leaves the headline span empty.
            XElement aSection = SanTrainingProvider.Instance.GetSection(theSectionName);

            return new XElement(Wpf + "FlowDocument",
                     new XElement(Wpf + "Section",
                       GetHeadLine("HeadLine1Style", new object[] { (string)aSection.Attribute("Title") }),
                       new XElement(Wpf + "List",
                         aSection.Elements("Topic").Select(aTopic => new XElement(Wpf + "ListItem",
                           new XElement(Wpf + "Paragraph", new XAttribute("Style", "{StaticResource ListItemParagraphStyle}"),
                             new XElement(Wpf + "Span", (string)aTopic.Attribute("Title"))))))));
        }

        #region xhtml conversion

        private static XElement ConvertXhtmlDocument(XElement theXhtmlDocument)
        {
            XElement aBody = theXhtmlDocument.Element(Xhtml + "body");

            // Only the body's child elements are converted; text standing directly in the body is
            // dropped.
            return new XElement(Wpf + "FlowDocument", new XElement(Wpf + "Section", aBody.Elements().Select(ConvertBlock)));
        }

        private static XElement ConvertBlock(XElement theElement)
        {
            // Matched by local name alone, while the li and tr lookups below need the XHTML
            // namespace.
            switch (theElement.Name.LocalName)
            {
                case "h1":
                    return GetHeadLine("HeadLine1Style", ConvertInlines(theElement));
                case "h2":
                    return GetHeadLine("HeadLine2Style", ConvertInlines(theElement));
                case "p":
                    return new XElement(Wpf + "Paragraph", ConvertInlines(theElement));
                // Both list kinds give the same List, with no marker style chosen.
                case "ul":
                case "ol":
                    return new XElement(Wpf + "List",
                             theElement.Elements(Xhtml + "li").Select(anItem => new XElement(Wpf + "ListItem", new XElement(Wpf + "Paragraph", ConvertInlines(anItem)))));
                case "table":
                    // Descendants gathers rows from thead, tbody or directly under the table into
                    // one row group in document order; th and td both become cells.
                    return new XElement(Wpf + "Table",
                             new XElement(Wpf + "TableRowGroup",
                               theElement.Descendants(Xhtml + "tr").Select(aRow => new XElement(Wpf + "TableRow",
                                 aRow.Elements().Select(aCell => new XElement(Wpf + "TableCell", new XElement(Wpf + "Paragraph", ConvertInlines(aCell))))))));
                default:
                    // div and other containers keep their blocks in a section of their own.
                    return new XElement(Wpf + "Section", theElement.Elements().Select(ConvertBlock));
            }
        }

        /// <summary>
        /// Headings and section titles share this: one Span in a Paragraph whose Style is a
        /// StaticResource reference by key.
        /// </summary>
        private static XElement GetHeadLine(string theStyle, IEnumerable<object> theInlines)
        {
            return new XElement(Wpf + "Paragraph", new XAttribute("Style", "{StaticResource " + theStyle + "}"), new XElement(Wpf + "Span", theInlines));
        }

        /// <summary>
        /// Text stays text, a span becomes a Span, a link a Hyperlink with its href as NavigateUri.
        /// </summary>
        private static IEnumerable<object> ConvertInlines(XElement theElement)
        {
            // A lazy iterator; the nodes are walked when the XElement receiving the sequence
            // enumerates it.
            foreach (XNode aNode in theElement.Nodes())
            {
                // Text and CDATA nodes pass here, then fall to the null check below, where
                // comments and processing instructions are skipped too.
                if (aNode is XText)
                    yield return ((XText)aNode).Value;

                XElement anElement = aNode as XElement;
                if (anElement == null)
                    continue;

                // A link without href gets an empty NavigateUri; its nested content is converted
                // the same way.
                if (anElement.Name.LocalName == "a")
                    yield return new XElement(Wpf + "Hyperlink", new XAttribute("NavigateUri", (string)anElement.Attribute("href") ?? ""), ConvertInlines(anElement));
                else if (anElement.Name.LocalName == "br")
                    yield return new XElement(Wpf + "LineBreak");
                else
                    yield return new XElement(Wpf + "Span", ConvertInlines(anElement));
            }
        }

        #endregion

        // Implementation
        static XNamespace Wpf { get { return XamlEngine.WpfNamespace; } }
        static XNamespace Xhtml { get { return XhtmlDocumentProvider.XhtmlNamespace; } }
    }
}
