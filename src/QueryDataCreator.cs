/*
 * Builds study query data and saves it as Data\Query\StudyQueryData.xml under a target root
 * directory. CreateTaskArtefacts makes a fresh StudyQueryCreator, adds each study title from the
 * medical record provider in sorted order, and then saves it. Any exception is logged and sets the
 * controller's shared cancel flag, so Create returns false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TorneNex.SymeLix
{
    public class QueryDataCreator : ProgramDataCreator
    {
        public QueryDataCreator(DataCreationController theController)
            : base(theController)
        {
        }

        public bool Create(string theTargetRootDirectoryPath)
        {
            ProtocolTaskStart("Create Query Data");

            CreateTaskArtefacts(theTargetRootDirectoryPath);

            ProtocolTaskStop("Create Query Data");
            return !Controller.WorkerEventArguments.Cancel;
        }

        private void CreateTaskArtefacts(string theTargetRootDirectoryPath)
        {
            try
            {
                // initialise query data creator

                StudyQueryCreator aCreator = new StudyQueryCreator();

                // fill query data with study-specific data

                CreateQueryData(aCreator);

                // save query data document

                SaveQueryData(aCreator, theTargetRootDirectoryPath);
            }
            catch (Exception e)
            {
                ProtocolNormalAction(string.Format("- create query data failed ({0})", e.Message));
                Controller.WorkerEventArguments.Cancel = true;
            }
        }

        private void CreateQueryData(StudyQueryCreator theCreator)
        {
            // Titles are taken from the attribute values and sorted with the default string
            // ordering, so studies are added alphabetically. An empty title set still reaches
            // SaveQueryData, with no studies added.
            IList<string> aStudies = MedicalRecordProvider.Instance.StudyTitles.
                                     Select(aAttribute => aAttribute.Value).OrderBy(aAttribute => aAttribute).ToList();

            ProtocolMajorAction(string.Format("- create study query data by adding {0}'D studies", aStudies.Count.ToString()));

            for(int i = 0; i < aStudies.Count; i++)
            {
                theCreator.AddStudy(aStudies[i]);
            }
        }

        private void SaveQueryData(StudyQueryCreator theCreator, string theTargetRootDirectoryPath)
        {
            // FileInfo.FullName resolves the path to an absolute one, and a relative root is
            // resolved against the current working directory. For example, root Out gives <working
            // directory>\Out\Data\Query\StudyQueryData.xml.
            string aFilePath = new FileInfo(string.Format("{0}\\Data\\Query\\StudyQueryData.xml", theTargetRootDirectoryPath)).FullName;

            ProtocolMajorAction(string.Format("- save study query data in file '{0}'", aFilePath));

            theCreator.SaveQueryData(aFilePath);
        }
    }
}
