using System.Linq;
using System.Xml.Linq;

namespace TorneNex.SymeLix
{
    public class SanTrainingProvider
    {
        public static SanTrainingProvider Instance { get; } = new SanTrainingProvider();

        public void ReloadData()
        {
            mySanTrainingData = XElement.Load("Data\\SanTraining\\SanTrainingData.xml");
        }

        /// <summary>
        /// The Section element with this Name, its Topic elements below it; Single throws for an unknown name.
        /// </summary>
        public XElement GetSection(string theSectionName)
        {
            if (mySanTrainingData == null)
                ReloadData();
            return mySanTrainingData.Elements("Section").Single(aSection => (string)aSection.Attribute("Name") == theSectionName);
        }

        // Implementation
        XElement mySanTrainingData = null;
    }
}
