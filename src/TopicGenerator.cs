using System.Xml;

namespace TorneNex.SymeLix
{
    /// <summary>
    /// Tells how a tree item gives its topic: by its UniformDocumentIdentifier, or by the
    /// TopicGenerator child that names a data transformer.
    /// </summary>
    public class TopicGenerator
    {
        // Creation
        public TopicGenerator(XmlElement theIndexItem)
        {
            // A click beside the items gives null.
            IndexItem = theIndexItem;
        }

        public bool HasTopic { get { return IndexItem != null && (UniformDocumentIdentifier != "" || HasTopicDataGenerator); } }
        public bool HasTopicDataGenerator { get { return IndexItem != null && Generator != null; } }

        public string UniformDocumentIdentifier { get { return IndexItem.GetAttribute("UniformDocumentIdentifier"); } }
        public string DataGeneratorTransformerName { get { return Generator.GetAttribute("Transformer"); } }
        public string UniformDocumentIdentifierPrefix { get { return Generator.GetAttribute("Prefix"); } }
        public string DataGeneratorTransformerItemType { get { return Generator.GetAttribute("ItemType"); } }
        public string DataGeneratorTransformerItemTitle { get { return Generator.GetAttribute("ItemTitle"); } }
        public string DataGeneratorTransformerSectionName { get { return Generator.GetAttribute("SectionName"); } }
        public string DataGeneratorTransformerXhtmlFilePath { get { return Generator.GetAttribute("XhtmlFilePath"); } }

        // Implementation
        XmlElement IndexItem { get; set; } = null;
        XmlElement Generator { get { return IndexItem["TopicGenerator"]; } }
    }
}
