/*
 * Builds the applications edition data from a per-product release list. The list is loaded first
 * and then handed, with the source and target roots, to ProcessReleaseList from the base class; an
 * exception from either step is logged by its top-level message only and sets Cancel, so Create
 * returns false.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Linq;

namespace TorneNex.SymeLix
{
    public class ApplicationsEditionDataCreator : EditionDataCreator
    {
        // Creation
        public ApplicationsEditionDataCreator(DataCreationController theController) : base(theController)
        {
        }

        // Creating
        public bool Create(string theSourceRootDirectoryPath, string theTargetRootDirectoryPath)
        {
            ProtocolTaskStart("Create Applications Edition Data");
            CreateTaskArtefacts(theSourceRootDirectoryPath, theTargetRootDirectoryPath);
            ProtocolTaskStop("Create Applications Edition Data");
            return !Controller.WorkerEventArguments.Cancel;
        }

        private void CreateTaskArtefacts(string theSourceRootDirectoryPath, string theTargetRootDirectoryPath)
        {
            try
            {
                var myReleaseListDocument = GetReleaseList();
                ProcessReleaseList(theSourceRootDirectoryPath, theTargetRootDirectoryPath, myReleaseListDocument);
            }
            catch (Exception e)
            {
                ProtocolNormalAction(string.Format("- create applications edition data failed ({0})", e.Message));
                Controller.WorkerEventArguments.Cancel = true;
            }
        }

        private XElement GetReleaseList()
        {
            // The product id is the worker's start argument; if that argument is not a string, as
            // yields null and the path becomes ReleaseManager\ReleaseList--.xml.
            var myReleaseListFileInfo = new FileInfo(ComposeReleaseListFilePath(Controller.WorkerEventArguments.Argument as string));
            ProtocolMajorAction(string.Format("- use release list file '{0}'", myReleaseListFileInfo.FullName));
            return XElement.Load(myReleaseListFileInfo.FullName);
        }

        private string ComposeReleaseListFilePath(string theProductId)
        {
            StringBuilder myReleaseListFilePath = new StringBuilder();
            // For product id "X" this yields the relative path ReleaseManager\ReleaseList--X.xml,
            // which is resolved against the current working directory when loaded.
            myReleaseListFilePath.Append("ReleaseManager\\ReleaseList--");
            myReleaseListFilePath.Append(theProductId);
            myReleaseListFilePath.Append(".xml");
            return myReleaseListFilePath.ToString();
        }
    }
}
