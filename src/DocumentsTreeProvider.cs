using System.Xml;

namespace TorneNex.SymeLix
{
    /// <summary>
    /// Each call gives a fresh document, so the screen and printer trees keep their own expansion and
    /// selection attributes.
    /// </summary>
    public class DocumentsTreeProvider
    {
        public static XmlDocument ScreenTree { get { return LoadTree(); } }

        public static XmlDocument PrinterTree { get { return LoadTree(); } }

        private static XmlDocument LoadTree()
        {
            XmlDocument aTree = new XmlDocument();
            aTree.Load("Data\\Documents\\DocumentsTree.xml");
            return aTree;
        }
    }
}
