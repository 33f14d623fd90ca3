/*
 * Renders one figure-based template image per study and then builds the study icons from those
 * templates. Each study title is turned into keywords, which the engine draws as a XAML figure.
 * The figure is scaled to 90% and centred in a white 256×256 grid. It is then converted to a PNG
 * named Fallbeispiel-<study name>.png in the shared templates directory. Because the old
 * Fallbeispiel-*.png files are deleted first, only templates rendered in this run remain when
 * CreateTemplateBasedIconFiles reads them. Any failure is logged with the concatenated exception
 * messages and sets the shared cancel flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace TorneNex.SymeLix
{
    public class StudyIconsCreator : IconCreator
    {
        /// <summary>
        /// Both helpers are created once per creator and reused for every study.
        /// </summary>
        private ThumsiManXamlEngine myThumsiManXamlEngine = new ThumsiManXamlEngine();
        private ImageFactory myImageFactory = new ImageFactory();

        public StudyIconsCreator(DataCreationController theController) 
            : base(theController)
        {
        }

        public bool Create()
        {
            ProtocolTaskStart("Create Study Icons");

            CreateTaskArtefacts();

            ProtocolTaskStop("Create Study Icons");
            return !Controller.WorkerEventArguments.Cancel;
        }

        private void CreateTaskArtefacts()
        {
            try 
            {
                // Order matters: old Fallbeispiel-*.png templates are removed first, then the
                // template files are rendered, then the icons are built from templates.
                DeleteTemplateIconFiles();
                CreateTemplateIconFiles();
                CreateTemplateBasedIconFiles("Fallbeispiel");
            }
            catch (Exception e) 
            {
                ProtocolNormalAction(string.Format("- create study icon files failed:{0}", ConcatenateExceptionMessages(e)));
                Controller.WorkerEventArguments.Cancel = true;
            }
        }

        private void DeleteTemplateIconFiles()
        {
            // Only the top level of the templates directory is searched, with the path taken
            // relative to the working directory.
            string[] aIconFilePaths = Directory.GetFiles(@"..\..\Sf-Pictures\Icons\Templates", "Fallbeispiel-*.png", SearchOption.TopDirectoryOnly);
            ProtocolMajorAction(string.Format("- remove {0}'D existing THUMSi-Man template files", aIconFilePaths.Length.ToString()));

            foreach (string aIconFilePath in aIconFilePaths)
            {
                // Returning on cancel leaves the remaining old templates in place, and
                // CreateTaskArtefacts still goes on to the next steps.
                if (IsWorkerCancelled) return;
                // The existence check skips a file that is no longer present at the time of
                // deletion.
                if (File.Exists(aIconFilePath)) DeleteTemplateIconFile(aIconFilePath);
            }
        }

        private void DeleteTemplateIconFile(string aFilePath)
        {
            ProtocolNormalAction(string.Format("- remove THUMSi-Man template file '{0}'", aFilePath));
            File.Delete(aFilePath);
        }

        private void CreateTemplateIconFiles()
        {
            IList<string> aStudies = MedicalRecordProvider.Instance.StudyTitles.Select(aTitle => aTitle.Value).OrderBy(aTitle => aTitle).ToList();
            ProtocolMajorAction(string.Format("- create THUMSi-Man template files based on {0}'D study specifications", aStudies.Count.ToString()));

            foreach (string aStudyTitle in aStudies)
            {
                if (IsWorkerCancelled) { break; }
                CreateTemplateIconFile(aStudyTitle);
            }
        }

        private void CreateTemplateIconFile(string theStudyTitle)
        {
            // The file name uses the study name from the provider, not the title, so two titles
            // with the same name target the same file.
            FileInfo anIconFile = new FileInfo(string.Format(@"..\..\Sf-Pictures\Icons\Templates\Fallbeispiel-{0}.png", MedicalRecordProvider.Instance.GetStudyName(theStudyTitle)));
            ProtocolNormalAction(string.Format("- create '{0}' template file related to study '{1}'", anIconFile.FullName, theStudyTitle));

            // Build order: the figure comes from the study's keywords, is made iconable, is
            // wrapped in the 256×256 grid and is then converted to PNG.
            myImageFactory.ConvertXamlToImageByStaThread(CreateTemplateIcon(CreateIconableThumsiMan(theStudyTitle)), anIconFile, 
                                                         null, 
                                                         null, 
                                                         null, 
                                                         ImageConverter.ImageFormats.Png);
        }

        private XElement CreateTemplateIcon(XElement theThumsiMan)
        {
            XElement aGrid = new XElement(XamlEngine.WpfNamespace + "Grid", new XAttribute("Background", "White"), new XAttribute("Width", "256"), new XAttribute("Height", "256"));
            // Only the figure's Canvas is deep-copied into the grid, and other children of the
            // figure root are dropped. Without a Canvas, Element returns null and the copy
            // constructor throws.
            aGrid.Add(new XElement(theThumsiMan.Element(XamlEngine.WpfNamespace + "Canvas")));

            return aGrid;
        }

        private XElement CreateIconableThumsiMan(string theStudyTitle)
        {
            return IconableThumsiMan(CreateThumsiMan(theStudyTitle));
        }

        private XElement CreateThumsiMan(string theStudyTitle)
        {
            return myThumsiManXamlEngine.GetMedicalCaseThumsiMan(new MedicalRecordFactory().GetKeyWords(theStudyTitle));
        }

        private XElement IconableThumsiMan(XElement theThumsiMan)
        {
            // AddFirst places the layout transform ahead of the canvas's other content. For
            // example, a canvas 256 wide lays out at 230.4 inside the 256-wide grid.
            theThumsiMan.Element(XamlEngine.WpfNamespace + "Canvas").AddFirst(new XElement(XamlEngine.WpfNamespace + "Canvas.LayoutTransform",
                                                                                      new XElement(XamlEngine.WpfNamespace + "ScaleTransform", 
                                                                                                   new XAttribute("ScaleX", "0.9"), 
                                                                                                   new XAttribute("ScaleY", "0.9"))));

            // The alignment attributes are added to the figure's own canvas, which is changed in
            // place before it is copied. Add throws if the canvas already has an attribute of that
            // name.
            theThumsiMan.Element(XamlEngine.WpfNamespace + "Canvas").Add(new XAttribute("HorizontalAlignment", "Center"));
            theThumsiMan.Element(XamlEngine.WpfNamespace + "Canvas").Add(new XAttribute("VerticalAlignment", "Center"));

            return theThumsiMan;
        }
    }
}
