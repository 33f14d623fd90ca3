/*
 * Lists the texts of a study's KeyWord elements in document order; an unknown or repeated title
 * makes GetMedicalRecord throw.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace TorneNex.SymeLix
{
    public class MedicalRecordFactory
    {
        public IList<string> GetKeyWords(string theStudyTitle)
        {
            return MedicalRecordProvider.Instance.GetMedicalRecord(theStudyTitle).Elements("KeyWords").Elements("KeyWord").Select(aKeyWord => aKeyWord.Value).ToList();
        }
    }
}
