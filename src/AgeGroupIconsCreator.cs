/*
 * Produces the age-group icons by calling IconCreator's template-based creation with one fixed
 * template name, framed by task start and stop protocol entries. Any exception is logged with its
 * nested messages and sets Cancel on the shared worker arguments, which Create then reports as
 * false.
 */
using System;

namespace TorneNex.SymeLix
{
    public class AgeGroupIconsCreator : IconCreator
    {
        // Creation
        public AgeGroupIconsCreator(DataCreationController theController) : base(theController)
        {
        }

        // Creating
        public bool Create()
        {
            ProtocolTaskStart("Create Age Group Icons");
            CreateTaskArtefacts();
            ProtocolTaskStop("Create Age Group Icons");
            return !Controller.WorkerEventArguments.Cancel;
        }

        // Implementation
        private void CreateTaskArtefacts()
        {
            try
            {
                CreateTemplateBasedIconFiles("Altersgruppe");
            }
            catch (Exception e)
            {
                ProtocolNormalAction(string.Format("- create age group icon files failed:{0}", ConcatenateExceptionMessages(e)));
                Controller.WorkerEventArguments.Cancel = true;
            }
        }
    }
}
