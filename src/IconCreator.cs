/*
 * Makes PNG icons from template images, with every path relative to the working directory.
 * CreateTemplateBasedIconFiles finds one family's templates, loads each through IconFactory and
 * passes it to CreatePlaceholderIconFiles, which scales it to each size and saves it, logging each
 * file through the base class.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace TorneNex.SymeLix
{
    /// <summary>
    /// Writes icons of 16, 32 and 48 pixels from the templates of ..\..\Sf-Pictures to ..\..\Sf-Images.
    /// </summary>
    public class IconCreator : ProductDataCreator
    {
        // Creation
        public IconCreator(DataCreationController theController) : base(theController)
        {
        }

        /// <summary>
        /// Every template "{family}-*.png" gives the icons "{name}--{n}x{n}.png", name being the template's.
        /// </summary>
        protected void CreateTemplateBasedIconFiles(string theIconFamily)
        {
            // Only the templates folder itself is searched; family "Arrow" matches
            // "Arrow-Left.png" but not "Arrows.png".
            string[] aTemplateFilePaths = Directory.GetFiles(@"..\..\Sf-Pictures\Icons\Templates", theIconFamily + "-*.png", SearchOption.TopDirectoryOnly);
            ProtocolMajorAction(string.Format("- create icon files based on {0}'D '{1}' template files", aTemplateFilePaths.Length.ToString(), theIconFamily));

            foreach (string aTemplateFilePath in aTemplateFilePaths)
            {
                // Cancellation is checked between templates; a template already begun still gets
                // all three sizes.
                if (IsWorkerCancelled) break;

                // The template is disposed once its three icons are saved.
                using (Bitmap aTemplate = IconFactory.GetBitmap(aTemplateFilePath))
                    CreatePlaceholderIconFiles(aTemplate, Path.GetFileNameWithoutExtension(aTemplateFilePath));
            }
        }

        protected void CreatePlaceholderIconFiles(Bitmap theTemplate, string theIconName)
        {
            foreach (int aSize in new[] { 16, 32, 48 })
            {
                string anIconFilePath = string.Format(@"..\..\Sf-Images\Data\Icons\Images\{0}--{1}x{1}.png", theIconName, aSize);
                ProtocolNormalAction(string.Format("- create icon file '{0}'", anIconFilePath));

                // This Bitmap constructor stretches the whole template to a square, whatever its
                // aspect ratio.
                using (Bitmap anIcon = new Bitmap(theTemplate, aSize, aSize))
                    anIcon.Save(anIconFilePath, ImageFormat.Png);
            }
        }
    }
}
