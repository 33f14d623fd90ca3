/*
 * Supplies document creators with directory steps: creating xaml and xhtml target directories and
 * deleting a working directory, each logged first. Creation errors propagate to the caller, while
 * a failed delete is only logged and sets Cancel on the shared worker arguments.
 */
using System;
using System.IO;

namespace TorneNex.SymeLix
{
    public class DocumentsDataCreator : ProductDataCreator
    {
        // Creation
        DocumentsDataCreator() { }
        public DocumentsDataCreator(DataCreationController theController) : base(theController)
        {
        }

        protected void CreateXamlDirectory(string theTargetDirectoryPath)
        {
            ProtocolNormalAction("- create document data xaml directory '" + theTargetDirectoryPath + "'");
            // CreateDirectory also makes missing parent directories and does nothing if the
            // directory already exists.
            Directory.CreateDirectory(theTargetDirectoryPath);
        }

        protected void CreateXhtmlDirectory(string theTargetDirectoryPath)
        {
            ProtocolNormalAction("- create document data xhtml directory '" + theTargetDirectoryPath + "'");
            Directory.CreateDirectory(theTargetDirectoryPath);
        }

        protected void RemoveWorkingDirectory(string theBookWorkingDirectoryPath)
        {
            try
            {
                ProtocolNormalAction("- remove working directory '" + theBookWorkingDirectoryPath + "'");
                // The true argument deletes all contents; without it a non-empty directory would
                // throw an IOException.
                Directory.Delete(theBookWorkingDirectoryPath, true);
            }
            catch(Exception e)
            {
                Controller.WorkerEventArguments.Cancel = true;
                ProtocolNormalAction("- remove working directory '" + theBookWorkingDirectoryPath + "' failed (" + e.Message + ")");
            }
        }
    }
}
