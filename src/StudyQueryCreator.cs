/*
 * Collects study entries into one in-memory XML document and writes it to a file on request. Each
 * AddStudy call appends one Study element to the root, with the name and key words looked up by
 * its title. SaveQueryData can be called at any point after that.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace TorneNex.SymeLix
{
    /// <summary>
    /// Builds the study query document: one Study with its name and key words per added title.
    /// </summary>
    public class StudyQueryCreator
    {
        // Creating
        public void AddStudy(string theStudyTitle)
        {
            myDocument.Root.Add(new XElement("Study",
                                  new XAttribute("Title", theStudyTitle),
                                  new XAttribute("Name", MedicalRecordProvider.Instance.GetStudyName(theStudyTitle)),
                                  new XElement("KeyWords", new MedicalRecordFactory().GetKeyWords(theStudyTitle).Select(aKeyWord => new XElement("KeyWord", aKeyWord)))));
        }

        /// <summary>
        /// Every save writes the whole document, so each study added so far is written again. The
        /// Version attribute is the date this creator was constructed, not the date of the save.
        /// </summary>
        public void SaveQueryData(string theFilePath)
        {
            myDocument.Save(theFilePath);
        }

        // Implementation
        XDocument myDocument = new XDocument(new XDeclaration("1.0", "utf-8", null),
                                 new XElement("StudyQueryData", new XAttribute("Version", DateTime.Now.ToString("yyyy-MM-dd"))));
    }
}
