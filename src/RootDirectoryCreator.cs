/*
 * Creates the product root directory and reports the outcome through the task protocol.
 * Directory.CreateDirectory also creates missing parent directories and succeeds when the
 * directory already exists. A failure is logged and sets the controller's shared cancel flag, so
 * Create returns false.
 */
namespace TorneNex.SymeLix
{
    public class RootDirectoryCreator : DocumentsDataCreator
    {
        public RootDirectoryCreator(DataCreationController theController)
            : base(theController)
        {
        }

        public bool Create(string theRootDirectoryPath)
        {
            ProtocolTaskStart("Create Root Directory");

            CreateTaskArtefacts(theRootDirectoryPath);

            ProtocolTaskStop("Create Root Directory");
            return !Controller.WorkerEventArguments.Cancel;
        }

        public void CreateTaskArtefacts(string theRootDirectoryPath)
        {
            try
            {
                System.IO.Directory.CreateDirectory(theRootDirectoryPath);
                ProtocolMajorAction(string.Format("- create product root directory '{0}'", theRootDirectoryPath));
            }
            catch (System.Exception anException)
            {
                Controller.WorkerEventArguments.Cancel = true;
                ProtocolNormalAction(string.Format("- create product root directory '{0}' failed ({1})", theRootDirectoryPath, anException.Message));
            }
        }
    }
}
