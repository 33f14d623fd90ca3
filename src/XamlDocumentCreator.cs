using System.Xml.Linq;

namespace TorneNex.SymeLix
{
    /// <summary>
    /// Base for the creators that build a XAML FlowDocument.
    /// </summary>
    public class XamlDocumentCreator : ProductDataCreator
    {
        // Creation
        public XamlDocumentCreator(DataCreationController theController) : base(theController)
        {
        }

        /// <summary>
        /// A FlowDocument holding the one Section that every part of the document is added to.
        /// </summary>
        protected XElement CreateDocumentContainer()
        {
            return new XElement(XamlEngine.WpfNamespace + "FlowDocument", new XElement(XamlEngine.WpfNamespace + "Section"));
        }

        protected XElement GetNewPageTopic(XElement theTopic)
        {
            theTopic.SetAttributeValue("BreakPageBefore", "True");
            return theTopic;
        }
    }
}
