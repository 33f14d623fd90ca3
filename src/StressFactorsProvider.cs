/*
 * Keeps the stress factors XML root in one shared instance, loading it from a path relative to the
 * working directory on the first read of StressFactorsData.
 */
using System.Xml.Linq;

namespace TorneNex.SymeLix
{
    public class StressFactorsProvider
    {
        public static StressFactorsProvider Instance { get; } = new StressFactorsProvider();

        /// <summary>
        /// Replaces the cached root with a fresh load, so tests call it after writing a new data
        /// file.
        /// </summary>
        public void ReloadData()
        {
            myStressFactorsData = XElement.Load("Data\\StressFactors\\StressFactorsData.xml");
        }

        /// <summary>
        /// The StressFactors root, loaded on first use.
        /// </summary>
        public XElement StressFactorsData
        {
            get
            {
                if (myStressFactorsData == null)
                    ReloadData();
                return myStressFactorsData;
            }
        }

        // Implementation
        XElement myStressFactorsData = null;
    }
}
