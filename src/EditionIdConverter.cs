using System.Xml.Linq;

namespace TorneNex.SymeLix
{
    public class EditionIdConverter
    {
        /// <summary>
        /// The Title of the edition's own release list, e.g. "ReleaseManager\ReleaseList--A7.xml" for id "A7".
        /// </summary>
        public static string GetEditionDisplalyTitle(string theEditionId)
        {
            return XElement.Load("ReleaseManager\\ReleaseList--" + theEditionId + ".xml").Attribute("Title").Value;
        }
    }
}
