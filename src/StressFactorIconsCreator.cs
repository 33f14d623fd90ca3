/*
 * Creates stress factor icons from the Stressfaktor templates. It then writes a placeholder-based
 * icon for each stress factor Id that has no template of its own. The placeholder bitmap is loaded
 * once, reused for every missing Id, and disposed in the finally block whether the loop completes,
 * breaks on cancel or fails. A failure is wrapped in a ThumsiToolException, logged with the
 * concatenated messages, and sets the shared cancel flag.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace TorneNex.SymeLix
{
    public class StressFactorIconsCreator : IconCreator
    {
        public StressFactorIconsCreator(DataCreationController theController) 
            : base(theController)
        {
        }

        public bool Create()
        {
            ProtocolTaskStart("Create Stress Factor Icons");

            CreateTaskArtefacts();

            ProtocolTaskStop("Create Stress Factor Icons");
            return !Controller.WorkerEventArguments.Cancel;
        }

        private void CreateTaskArtefacts()
        {
            try 
            {
                CreateTemplateBasedIconFiles("Stressfaktor");

                CreatePlaceholderIconFiles();
            }
            catch (Exception e) 
            {
                ProtocolNormalAction(string.Format("- create stress factor icon files failed:{0}", ConcatenateExceptionMessages(e)));
                Controller.WorkerEventArguments.Cancel = true;
            }
        }

        private void CreatePlaceholderIconFiles()
        {
            Bitmap aPlaceholder = null;

            try
            {
                FileInfo aFile = new FileInfo(@"..\..\Sf-Pictures\Icons\Templates\Stressfaktor-Placeholder.png");
                ProtocolNormalAction(string.Format("- get stress factor icon placeholder bitmap based on template file '{0}'", aFile.FullName));
                aPlaceholder = IconFactory.GetBitmap(aFile.FullName);

                // The Ids are gathered into an array before the loop, and a StressFactor element
                // without an Id attribute throws.
                foreach (string aStressFactorId in StressFactorsProvider.Instance.StressFactorsData.Elements("StressFactor").Select(aItem => aItem.Attribute("Id").Value).ToArray())
                {
                    if (IsWorkerCancelled) { break; }

                    // An Id is skipped when Stressfaktor-<Id>.png exists in the templates
                    // directory, relative to the working directory. For example, Id 3 with that
                    // file present gets no placeholder.
                    if (File.Exists(string.Format(@"..\..\Sf-Pictures\Icons\Templates\Stressfaktor-{0}.png", aStressFactorId))) { continue; }

                    CreatePlaceholderIconFiles(aPlaceholder, string.Format(@"Stressfaktor-{0}", aStressFactorId));
                }
            }
            catch(Exception e) 
            {
                throw new ThumsiToolException(string.Format("Create stress factor placeholder icon files failed."), e);
            }
            finally
            {
                if(aPlaceholder != null) aPlaceholder.Dispose();
            }
        }
    }
}
