using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace TorneNex.SymeLix
{
    public class InformationProvider
    {
        public static InformationProvider Instance { get; } = new InformationProvider();

        /// <summary>
        /// The Item element of this Type and Title; Single throws when there is none.
        /// </summary>
        public XElement GetInformationDataByTitle(string theItemType, string theItemTitle)
        {
            return XElement.Load("Data\\InformationManager\\InformationData.xml").Elements("Item")
                           .Single(anItem => (string)anItem.Attribute("Type") == theItemType && (string)anItem.Attribute("Title") == theItemTitle);
        }

        /// <summary>
        /// The item's ListXslt, a path relative to the working directory.
        /// </summary>
        public FileInfo GetListXsltFileInfoByTitle(string theItemType, string theItemTitle)
        {
            return new FileInfo(GetInformationDataByTitle(theItemType, theItemTitle).Attribute("ListXslt").Value);
        }
    }
}
