/*
 * Produces the application icons through one call to IconCreator's template-based creation with a
 * fixed template name between task protocol entries. An exception becomes a failed protocol line
 * plus Cancel on the controller's worker arguments, and Create returns false whenever that shared
 * flag is set.
 */
using System;

namespace TorneNex.SymeLix
{
    public class ApplicationIconsCreator : IconCreator
    {
        // Creation
        public ApplicationIconsCreator(DataCreationController theController) : base(theController)
        {
        }

        // Creating
        public bool Create()
        {
            ProtocolTaskStart("Create Application Icons");
            CreateTaskArtefacts();
            ProtocolTaskStop("Create Application Icons");
            return !Controller.WorkerEventArguments.Cancel;
        }

        // Implementation
        private void CreateTaskArtefacts()
        {
            try
            {
                CreateTemplateBasedIconFiles("Applikation");
            }
            catch (Exception e)
            {
                ProtocolNormalAction(string.Format("- create application icon files failed:{0}", ConcatenateExceptionMessages(e)));
                Controller.WorkerEventArguments.Cancel = true;
            }
        }
    }
}
