using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace TorneNex.SymeLix
{
    /// <summary>
    /// The medical records of Data\MedicalRecords\MedicalRecordsData.xml, loaded once at start (or on first use) and on reload.
    /// </summary>
    public class MedicalRecordProvider
    {
        public static MedicalRecordProvider Instance { get; } = new MedicalRecordProvider();

        // Loading
        public void LoadData()
        {
            if (myData == null)
                ReloadData();
        }

        public void ReloadData()
        {
            myData = XElement.Load(MedicalRecordsDataFilePath);
        }

        // Access
        public IEnumerable<XElement> Emergencys
        {
            get
            {
                LoadData();
                return myData.Elements("MedicalRecord");
            }
        }

        public IEnumerable<XAttribute> StudyTitles { get { return Emergencys.Attributes("Title"); } }

        public string GetStudyName(string theStudyTitle)
        {
            return GetMedicalRecord(theStudyTitle).Attribute("Name").Value;
        }

        /// <summary>
        /// The record with this title; Single throws for an unknown or repeated title.
        /// </summary>
        public XElement GetMedicalRecord(string theStudyTitle)
        {
            return Emergencys.Single(aRecord => (string)aRecord.Attribute("Title") == theStudyTitle);
        }

        // Implementation
        string MedicalRecordsDataFilePath { get; } = "Data\\MedicalRecords\\MedicalRecordsData.xml";
        XElement myData = null;
    }
}
