using System.Linq;
using System.Xml.Linq;

namespace TorneNex.SymeLix
{
    public class IllustrationsProvider
    {
        public static IllustrationsProvider Instance { get; } = new IllustrationsProvider();

        /// <summary>
        /// The Illustration element with this Title (Title, CopyRight); Single throws for an unknown title.
        /// </summary>
        public XElement GetIllustration(string theTitle)
        {
            return XElement.Load("Data\\Illustrations\\IllustrationsData.xml").Elements("Illustration")
                           .Single(anIllustration => (string)anIllustration.Attribute("Title") == theTitle);
        }
    }
}
