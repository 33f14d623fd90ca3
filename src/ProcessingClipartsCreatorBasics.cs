using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace TorneNex.SymeLix
{
    /// <summary>
    /// A survey state has five characters, one for each of A to E: the letter where the survey holds an item of
    /// that letter and type, else "-". For example "A-C-E".
    /// </summary>
    public class ProcessingClipartsCreatorBasics
    {
        public static string FindPrimarySurveyState(XElement theMedicalRecord, string theItemType)
        {
            return FindSurveyState(theMedicalRecord.Elements("PrimarySurvey"), theItemType);
        }

        public static string FindSecondarySurveyState(XElement theMedicalRecord, string theItemType)
        {
            return FindSurveyState(theMedicalRecord.Elements("SecondarySurvey"), theItemType);
        }

        public static IList<string> ConvertSurveyState(string theSurveyState)
        {
            return theSurveyState.Select(aCharacter => aCharacter.ToString()).ToList();
        }

        private static string FindSurveyState(IEnumerable<XElement> theSurvey, string theItemType)
        {
            IEnumerable<XElement> anItems = theSurvey.Elements("Item").Where(anItem => (string)anItem.Attribute("Type") == theItemType);

            return string.Concat(new[] { "A", "B", "C", "D", "E" }.Select(aLetter => anItems.Any(anItem => (string)anItem.Attribute("Letter") == aLetter) ? aLetter : "-"));
        }
    }
}
