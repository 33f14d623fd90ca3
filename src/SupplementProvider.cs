/*
 * Keeps one shared instance that loads the supplements XML root from a path relative to the
 * working directory whenever ReloadData is called.
 */
using System.Xml.Linq;

namespace TorneNex.SymeLix
{
    public class SupplementProvider
    {
        public static SupplementProvider Instance { get; } = new SupplementProvider();

        public void ReloadData()
        {
            mySupplementsData = XElement.Load("Data\\Supplements\\SupplementsData.xml");
        }

        // Implementation
        XElement mySupplementsData = null;
    }
}
