/*
 * Writes a one-line Global.asax into the target root directory, naming the application class the
 * ASP.NET runtime is to use for the study service. Create logs one major action instead of a task
 * start and stop. Any failure is logged and sets the shared cancel flag, and Create returns the
 * negation of that flag.
 */
using System;
using System.IO;

namespace TorneNex.SymeLix
{
    public class StudyServiceAspNetWebApiConfigurationCreator : ProgramDataCreator
    {
        public StudyServiceAspNetWebApiConfigurationCreator(DataCreationController theController)
            : base(theController)
        {
        }

        public bool Create(string theTargetRootDirectoryPath)
        {
            try
            {
                ProtocolMajorAction("- create study service ASP.NET Web API configuration (Global.asax)");

                string aConfiguration = CreateDocument();

                // This check also skips the save when an earlier task had already set the flag.
                if (!Controller.WorkerEventArguments.Cancel)
                {
                    SaveDocument(aConfiguration, theTargetRootDirectoryPath);
                }
            }
            catch (Exception e)
            {
                ProtocolMajorAction(string.Format("- create study service ASP.NET Web API configuration failed ({0})", e.Message));
                Controller.WorkerEventArguments.Cancel = true;
            }

            return !Controller.WorkerEventArguments.Cancel;
        }

        private string CreateDocument()
        {
            ProtocolNormalAction("- create configuration document");

            // An Application directive whose Inherits attribute names the study service
            // application class and whose language is C#.
            return (@"<%@ Application Inherits='TorneNex.SymeLix.StudyOnlineStudyService.StudyApplication' Language='C#' %>");
        }

        private void SaveDocument(string theConfiguration, string theTargetRootDirectoryPath)
        {
            string aFilePath = new FileInfo(string.Format(@"{0}\Global.asax", theTargetRootDirectoryPath)).FullName;
            
            ProtocolNormalAction(string.Format("- save configuration document to file '{0}'", aFilePath));

            // WriteAllText overwrites an existing Global.asax and requires the target directory to
            // exist.
            File.WriteAllText(aFilePath, theConfiguration);
        }
    }
}
