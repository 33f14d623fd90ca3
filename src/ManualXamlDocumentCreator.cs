using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace TorneNex.SymeLix
{
  /// <summary>Creation of a document as XAML element that is a sequence of chapters and sections defined by a concrete manual organization as XML.
  /// </summary>
  /// <remarks>
  /// A ManualXamlDocument is generated in two steps:
  /// 1) create the document container structure
  /// 2) handle the manual organization XML and add chapter title pages, section titles and topics to the container, the latter are obtained from the document server
  /// </remarks>
  public class ManualXamlDocumentCreator : XamlDocumentCreator
  {
    /// <summary> Constructor that needs the data creation controller </summary>
    public ManualXamlDocumentCreator(DataCreationController theController) : base(theController)
    {
    }

    /// <summary>Create Document.
    /// </summary>
    /// <param name="theDocumentItems">An XmlNodeList whith chapter, section and item element nodes.</param>
    /// <returns>A ManualXamlDocument as XML element.</returns>
    public XElement Create(XmlNodeList theDocumentItems)
    {
      // Every chapter, section and topic is appended to the first Section child of this container;
      // if there is none, the first matching item throws.
      XElement aManualXamlDocument = CreateDocumentContainer();
      // Items with any other element name are skipped. A failed topic comes back null, and adding
      // null adds nothing, so it leaves no trace in the document.
      foreach (XmlElement anItem in theDocumentItems) {
        if (anItem.Name == "Chapter") {
          aManualXamlDocument.Element(XamlEngine.WpfNamespace+"Section").Add(GetChapterTitlePage(anItem));
        }
        if (anItem.Name == "Section") {
          aManualXamlDocument.Element(XamlEngine.WpfNamespace + "Section").Add(GetSectionTitle(anItem));
        }
        if (anItem.Name == "Topic") {
          aManualXamlDocument.Element(XamlEngine.WpfNamespace+"Section").Add(GetTopic(anItem));
        }
      }
      return aManualXamlDocument;
    }

    #region chapter title page

    /// <summary>Creates a chapter title page with the table of contents for the following sections.
    /// </summary>
    /// <param name="theManualItem">A chapter element as XmlElement.</param>
    /// <returns>A chapter title page as XElement</returns>
    private XElement GetChapterTitlePage(XmlElement theManualItem)
    {      
      ProtocolNormalAction(String.Format("- add chapter title page '{0}'", theManualItem.GetAttribute("DisplayTitle")));
      // The template is reloaded for each chapter because its named spans are filled in and
      // stripped. The path is resolved against the current working directory.
      XElement aChapterSection = XElement.Load(@"Data\Documents\Templates\DocumentChapterTemplate.xaml");
      // Only the inner Section is returned. It still has a parent, so adding it to the document
      // copies it.
      aChapterSection = aChapterSection.Element(XamlEngine.WpfNamespace+"Section");
      SetChapterNumber(aChapterSection, theManualItem.GetAttribute("DisplayNumber"));
      SetChapterTitle(aChapterSection, theManualItem.GetAttribute("DisplayTitle"));
      SetChapterTableOfContents(aChapterSection, theManualItem.SelectNodes("Section"));
      return aChapterSection;
    }

    private void SetChapterNumber(XElement theChapterTitlePage, String theChapterNumber)
    {
      // Single throws unless the template holds exactly one span with this name.
      XElement aNamedSpan = theChapterTitlePage.Descendants(XamlEngine.WpfNamespace + "Span")
                                          .Where(aSpan => aSpan.Attribute("Name") != null && aSpan.Attribute("Name").Value == "ChapterNumber")
                                          .Single();
      aNamedSpan.Value = theChapterNumber;
      // Dropping the name keeps it from repeating once several chapter pages sit in one document.
      aNamedSpan.Attribute("Name").Remove();
    }

    private void SetChapterTitle(XElement theChapterTitlePage, String theChapterTitle)
    {
      XElement aNamedSpan = theChapterTitlePage.Descendants(XamlEngine.WpfNamespace + "Span")
                                          .Where(aSpan => aSpan.Attribute("Name") != null && aSpan.Attribute("Name").Value == "ChapterTitle")
                                          .Single();
      aNamedSpan.Value = theChapterTitle;
      aNamedSpan.Attribute("Name").Remove();
    }

    private void SetChapterTableOfContents(XElement theChapterTitlePage, XmlNodeList theChapterSections)
    {
      // Only the chapter's direct child Sections are listed, in outline order. A chapter without
      // any gets an empty list.
      XElement aList = theChapterTitlePage.Element(XamlEngine.WpfNamespace+"List");
      foreach (XmlElement aSectionItem in theChapterSections) {
        aList.Add(new XElement(XamlEngine.WpfNamespace+"ListItem",
                    new XElement(XamlEngine.WpfNamespace+"Paragraph", new XAttribute("Style", "{StaticResource SectionListItemParagraphStyle}"),
                      new XElement(XamlEngine.WpfNamespace+"Span", aSectionItem.GetAttribute("DisplayTitle")))));
      }
    }
    #endregion

    #region section title

    /// <summary>
    /// Creation of a section title element out of the IDAS documentation manual.
    /// </summary>
    /// <param name="theManualItem">A manual item element as XmlElement</param>
    /// <returns>The section title as XAML element.</returns>
    private XElement GetSectionTitle(XmlElement theManualItem)
    {
      ProtocolNormalAction(String.Format("- add section title '{0}'", theManualItem.GetAttribute("DisplayTitle")));

      return new XElement(XamlEngine.WpfNamespace+"Section",
                                  new XElement(XamlEngine.WpfNamespace+"Paragraph", new XAttribute("Style", "{StaticResource HeadLineSectionStyle}"),
                                    new XElement(XamlEngine.WpfNamespace+"Span", theManualItem.GetAttribute("DisplayTitle"))));
    }
    #endregion

    #region topic
    /// <summary>
    /// Create a topic part.
    /// </summary>
    /// <param name="theManuallItem">A manual item element as XmlElement.</param>
    /// <returns>The topic as XElement or null if the topic file cannot be found or is not valid.</returns>
    private XElement GetTopic(XmlElement theManuallItem)
    {
      XElement aTopic = null;
      StringBuilder aProtocolText = new StringBuilder("");
      try
      {
        aProtocolText.AppendFormat("- add topic '{0}' (Uniform Document Identifier: '{1}')", theManuallItem.GetAttribute("DisplayTitle"), theManuallItem.GetAttribute("UniformDocumentIdentifier"));
        aTopic = DocumentServer.GetDocument(theManuallItem.GetAttribute("UniformDocumentIdentifier")).Element(XamlEngine.WpfNamespace+"Section");
        // The first HeadLine1 paragraph is named with the artefact identifier. Adding Name throws
        // if that paragraph already has one, and the whole topic then fails.
        if(aTopic.Descendants(XamlEngine.WpfNamespace + "Paragraph").Where(aParagraph => aParagraph.Attribute("Style") != null && aParagraph.Attribute("Style").Value.Contains("HeadLine1")).Count() > 0)
        {
          aTopic.Descendants(XamlEngine.WpfNamespace + "Paragraph")
                .Where(aParagraph => aParagraph.Attribute("Style") != null && aParagraph.Attribute("Style").Value.Contains("HeadLine1"))
                .First()
                .Add(new XAttribute("Name", theManuallItem.GetAttribute("UniformArtefactIdentifier")));
        }
        // The grandparent is expected to be the chapter. A topic nearer the root makes the cast
        // throw, which is caught below like any other failure.
        if (((XmlElement)theManuallItem.ParentNode.ParentNode).GetAttribute("DisplayTitle") == "Anhang")
        {
          return GetAppendixTopic(aTopic);
        }
        else
        {
          // A topic that comes first among its siblings, or directly after a TopicGenerator, stays
          // unwrapped.
          if (theManuallItem.PreviousSibling != null && theManuallItem.PreviousSibling.Name != "TopicGenerator")
            return GetNewPageTopic(aTopic);
        }
        return aTopic;
      }
      catch(Exception anException)
      {
        aTopic = null;
        aProtocolText.AppendFormat(" failed: {0} {1}", anException.Message, anException.InnerException != null ? anException.InnerException.Message : ""); 
        // Create never reads this flag, so the remaining items are still processed.
        Controller.WorkerEventArguments.Cancel = true;
      }
      finally
      {
        // This writes one log line per topic, with the failure text appended on failure. It also
        // runs when the try returned early.
        ProtocolNormalAction(aProtocolText.ToString());
      }
      return aTopic;
    } 

    /// <summary>Method as wrapper for an appendix topic, obtained by a XAML string.
    /// </summary>
    /// <param name="theTopic">A topic element as XElement</param>
    /// <returns>The appendix topic as XAML element.</returns>
    private XElement GetAppendixTopic(XElement theTopic)
    {
      // Detect if manual item is an appendix with an illustration
      String[] anAbbreviatedTitle = theTopic.Element(XamlEngine.WpfNamespace+"Paragraph").Element(XamlEngine.WpfNamespace+"Span").Value.Split(new[] { ": " }, StringSplitOptions.None);
      // The heading is split at ": ", so "Abbildung: T" gives Tag "Abbildung" and title "T".
      // Without ": " the index 1 throws; with two, anything after the second is dropped.
      theTopic.Add(new XAttribute("Tag", anAbbreviatedTitle[0]));
      theTopic.Element(XamlEngine.WpfNamespace+"Paragraph").Element(XamlEngine.WpfNamespace+"Span").Value = anAbbreviatedTitle[1];

      if (anAbbreviatedTitle[0] == "Abbildung")
    return GetIllustrationAppendixTopic(theTopic, anAbbreviatedTitle[1]);
      else
        return GetStandardAppendixTopic(theTopic);
    }

    /// <summary>Parsing a topic to the illustration appendix topic.
    /// </summary>
    /// <param name="theTopic">A topic element as XElement</param>
    /// <param name="theIllustrationTitle">An illustration title as String.</param>
    /// <returns>The illustration appendix topic as XAML element.</returns>
    private XElement GetIllustrationAppendixTopic(XElement theTopic, String theIllustrationTitle)
    {
      XElement anIllustration = IllustrationsProvider.Instance.GetIllustration(theIllustrationTitle);
      // RemoveAll also drops attributes, so the Tag set earlier and the named heading are gone,
      // and Tag has to be set again.
      theTopic.RemoveAll();
      theTopic.Add(new XAttribute("Tag", "Abbildung"));
      XElement aList = new XElement(XamlEngine.WpfNamespace+"List");
      XElement aListItem = new XElement(XamlEngine.WpfNamespace+"ListItem");
      XElement aParagraph = new XElement(XamlEngine.WpfNamespace+"Paragraph", new XAttribute("Style", "{StaticResource ListItemParagraphStyle}"));
      XElement aSpan = new XElement(XamlEngine.WpfNamespace+"Span", String.Format("{0}, {1}.", theIllustrationTitle, anIllustration.Attribute("CopyRight").Value));
      aParagraph.Add(aSpan);
      aListItem.Add(aParagraph);
      aList.Add(aListItem);
      theTopic.Add(aList);
      return theTopic;
    }

    /// <summary>Parsing a topic to the standard appendix topic.
    /// </summary>
    /// <param name="theTopic">A topic element as XElement</param>
    /// <returns>The standard appendix topic as XAML element.</returns>
    private XElement GetStandardAppendixTopic(XElement theTopic)
    {
      // This restyles the first Paragraph child, which must already carry a Style attribute.
      theTopic.Element(XamlEngine.WpfNamespace + "Paragraph").Attribute("Style").Value = "{StaticResource HeadLine2Style}";
      return theTopic;
    }
    #endregion
  }
}
