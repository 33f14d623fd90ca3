/*
 * Builds a programs configuration XML document, fills in the release product name, the edition and
 * an image path entry, and saves it under the target root directory. CreateDocument and
 * SaveDocument come from the base class. Create logs a task start and stop around the work and
 * returns the negation of the controller's shared cancel flag. Each step after the first runs only
 * while that flag is still clear. Any exception is logged and becomes a set flag rather than
 * propagating.
 */
using System;
using System.Xml.Linq;

namespace TorneNex.SymeLix
{
    public class ProgramsConfigurationCreator : ConfigurationCreator
    {
        public ProgramsConfigurationCreator(DataCreationController theController)
            : base(theController)
        {
        }

        public bool Create(string theTargetRootDirectoryPath)
        {
            ProtocolTaskStart("Create Programs Configuration");

            CreateTaskArtefacts(theTargetRootDirectoryPath);

            ProtocolTaskStop("Create Programs Configuration");
            // Returns false whenever the cancel flag is set at this point, whether this task set
            // it or it was already set before.
            return !Controller.WorkerEventArguments.Cancel;
        }

        private void CreateTaskArtefacts(string theTargetRootDirectoryPath)
        {
            try
            {
                // create empty configuration document

                XDocument aConfiguration = CreateDocument(theTargetRootDirectoryPath);

                // complete configuration document

                if (!Controller.WorkerEventArguments.Cancel)
                {
                    CompleteDocument(aConfiguration);
                }

                // save document to file

                if (!Controller.WorkerEventArguments.Cancel)
                {
                    SaveDocument(aConfiguration, theTargetRootDirectoryPath);
                }
            }
            catch (Exception e)
            {
                ProtocolNormalAction(string.Format("- create configuration failed ({0})", e.Message));
                // The exception is not rethrown; the set flag skips the remaining steps and makes
                // Create return false.
                Controller.WorkerEventArguments.Cancel = true;
            }
        }

        private void CompleteDocument(XDocument theConfiguration)
        {         
            ProtocolNormalAction("- complete configuration parts");

            // The worker argument is read with an 'as' cast, so a non-string argument passes null
            // on. Element returns null for a missing Release, ProductName, Edition or PathProvider
            // element, and the following access then throws; the catch in CreateTaskArtefacts
            // handles that.
            theConfiguration.Root.Element("Release").Element("ProductName").Value = EditionIdConverter.GetEditionDisplalyTitle(Controller.WorkerEventArguments.Argument as string);
            theConfiguration.Root.Element("Edition").Value = "Trainer";

            // Appends one Result entry that maps the Id Images to the directory name Sf-Images.
            theConfiguration.Root.Element("PathProvider").Add(
                new XElement("Result",
                    new XAttribute("Id", "Images"),
                    new XAttribute("DirectoryName", "Sf-Images")));
        }
    }
}
