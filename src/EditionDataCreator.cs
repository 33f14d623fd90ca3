using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace TorneNex.SymeLix
{
    /// <summary>
    /// Copies what a release list names from a source root to the same place below a target root.
    /// </summary>
    public class EditionDataCreator : ProgramDataCreator
    {
        // Creation
        public EditionDataCreator(DataCreationController theController) : base(theController)
        {
        }

        /// <summary>
        /// Directory creates the directory, File copies one file, Files copies the files below Path that match
        /// Pattern, as deep as Option says.
        /// </summary>
        protected void ProcessReleaseList(string theSourceRootDirectoryPath, string theTargetRootDirectoryPath, XElement theReleaseList)
        {
            ProtocolMajorAction(string.Format("- process release list '{0}' ({1}'D items)", (string)theReleaseList.Attribute("Title"), theReleaseList.Elements().Count().ToString()));

            foreach (XElement myItem in theReleaseList.Elements())
            {
                if (IsWorkerCancelled) break;

                string myPath = myItem.Attribute("Path").Value;

                if (myItem.Name == "Directory")
                    CreateDirectory(theTargetRootDirectoryPath + "\\" + myPath);

                if (myItem.Name == "File")
                    CopyFile(theSourceRootDirectoryPath + "\\" + myPath, theTargetRootDirectoryPath + "\\" + myPath);

                if (myItem.Name == "Files")
                {
                    foreach (string mySourceFilePath in Directory.GetFiles(theSourceRootDirectoryPath + "\\" + myPath, myItem.Attribute("Pattern").Value, GetSearchOption(myItem)))
                        CopyFile(mySourceFilePath, theTargetRootDirectoryPath + mySourceFilePath.Substring(theSourceRootDirectoryPath.Length));
                }
            }
        }
    }
}
