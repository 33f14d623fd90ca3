/*
 * Creates qualification icon files through the base class's CreateTemplateBasedIconFiles with the
 * name Qualifikation, with task protocol entries around the work. A failure is logged with the
 * concatenated exception messages and sets the controller's shared cancel flag, so Create returns
 * false.
 */
using System;

namespace TorneNex.SymeLix
{
    public class QualificationIconsCreator : IconCreator
    {
        public QualificationIconsCreator(DataCreationController theController) 
            : base(theController)
        {
        }

        public bool Create()
        {
            ProtocolTaskStart("Create Qualification Icons");

            CreateTaskArtefacts();

            ProtocolTaskStop("Create Qualification Icons");
            return !Controller.WorkerEventArguments.Cancel;
        }

        private void CreateTaskArtefacts()
        {
            try 
            {
                CreateTemplateBasedIconFiles("Qualifikation");
            }
            catch (Exception e) 
            {
                ProtocolNormalAction(string.Format("- create qualification icon files failed:{0}", ConcatenateExceptionMessages(e)));
                Controller.WorkerEventArguments.Cancel = true;
            }
        }
    }
}
