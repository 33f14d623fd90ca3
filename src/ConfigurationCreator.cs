/*
 * Builds the skeleton Configuration.xml for a release output directory. CreateDocument assembles a
 * Configuration root holding Release, Edition and PathProvider parts, in that order, each preceded
 * by two single-space comments; only Release gets content, an empty ProductName plus a date and
 * time taken from the target directory name. A failure while building is logged, sets Cancel and
 * yields null, and SaveDocument needs a non-null document, writing it to Configuration.xml inside
 * the target directory.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace TorneNex.SymeLix
{
    public class ConfigurationCreator : ProgramDataCreator
    {
        // Creation
        public ConfigurationCreator(DataCreationController theController) : base(theController)
        {
        }

        // Creating
        internal XDocument CreateDocument(string theTargetRootDirectoryPath)
        {
            ProtocolNormalAction("- create configuration document");
            return CreateTaskArtefacts(theTargetRootDirectoryPath);
        }

        internal void SaveDocument(XDocument theConfiguration, string theTargetRootDirectoryPath)
        {
            var myConfigurationFileInfo = new FileInfo(theTargetRootDirectoryPath + "\\Configuration.xml");
            ProtocolNormalAction("- save configuration document to file '" + myConfigurationFileInfo.FullName + "'");
            theConfiguration.Save(myConfigurationFileInfo.FullName);
        }

        private XDocument CreateTaskArtefacts(string theTargetRootDirectoryPath)
        {
            try
            {
                Configuration = new XDocument(new XDeclaration("1.0", "utf-8", null));
                Configuration.Add(new XElement("Configuration"));
                // The timestamp is parsed inside this try, so a badly formed directory name ends
                // as a logged failure and a null result rather than an exception for the caller.
                CreateReleasePart(Configuration.Root, GetTargetRootDirectoryCreationDateTime(theTargetRootDirectoryPath));
                CreateEditionPart(Configuration.Root);
                CreatePathProviderPart(Configuration.Root);
                // The document is also kept in the Configuration property, which each call
                // replaces.
                return Configuration;
            }
            catch (Exception e)
            {
                ProtocolNormalAction("- create configuration failed (" + e.Message + ")");
                Controller.WorkerEventArguments.Cancel = true;
                return null;
            }
        }

        private void CreateReleasePart(XElement theConfiguration, DateTime theTargetRootDirectoryCreationDateTime)
        {
            ProtocolNormalAction("- create configuration part Release");
            // Each XComment(" ") is saved as a near-empty comment that spaces the parts apart in
            // the file.
            theConfiguration.Add(new XComment(" "));
            theConfiguration.Add(new XComment(" "));
            XElement myRelease = new XElement("Release");
            myRelease.Add(new XElement("ProductName"));
            myRelease.Add(new XElement("Date", theTargetRootDirectoryCreationDateTime.ToString("yyyy-MM-dd")));
            // HH is the 24-hour clock, so the time runs from 00:00:00 to 23:59:59.
            myRelease.Add(new XElement("Time", theTargetRootDirectoryCreationDateTime.ToString("HH:mm:ss")));
            theConfiguration.Add(myRelease);
        }

        private void CreateEditionPart(XElement theConfiguration)
        {
            ProtocolNormalAction("- create configuration part Edition");
            theConfiguration.Add(new XComment(" "));
            theConfiguration.Add(new XComment(" "));
            XElement myEdition = new XElement("Edition");
            theConfiguration.Add(myEdition);
        }

        private void CreatePathProviderPart(XElement theConfiguration)
        {
            ProtocolNormalAction("- create configuration part Path Provider");
            theConfiguration.Add(new XComment(" "));
            theConfiguration.Add(new XComment(" "));
            XElement myPathProvider = new XElement("PathProvider");
            theConfiguration.Add(myPathProvider);
        }

        private DateTime GetTargetRootDirectoryCreationDateTime(string theTargetRootDirectoryPath)
        {
            // A path without "--" carries no timestamp, so the current local time is used.
            if (!theTargetRootDirectoryPath.Contains("--"))
                return DateTime.Now;
            // Index 1 is the text between the first and second "--"; for a name of the form
            // Out--<yyyy-MM-dd-HHmmss>--extra only the middle segment is parsed, and it must match
            // the pattern exactly or ParseExact throws a FormatException.
            return DateTime.ParseExact(
                theTargetRootDirectoryPath.Split(new string[] { "--" }, StringSplitOptions.None)[1],
                "yyyy-MM-dd-HHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None);
        }

        // Property
        XDocument Configuration { get; set; }
    }
}
