using System.Xml.Linq;

namespace TorneNex.SymeLix
{
    public class XhtmlDocumentProvider
    {
        public static XNamespace XhtmlNamespace { get; } = "http://www.w3.org/1999/xhtml";

        /// <summary>
        /// The path is relative to the working directory, like every text path of the creators.
        /// </summary>
        public static XElement LoadDocument(string theFilePath)
        {
            return XElement.Load(theFilePath);
        }
    }
}
