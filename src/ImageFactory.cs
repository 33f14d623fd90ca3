using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.Linq;

namespace TorneNex.SymeLix
{
    /// <summary>
    /// Renders XAML to image files. WPF types stay inside method bodies, so that classes holding
    /// an ImageFactory still load where WPF is absent.
    /// </summary>
    public class ImageFactory
    {
        // Implementation
        public void ConvertXamlToImageByStaThread(XElement theXaml, FileInfo theFile, double? theWidth, double? theHeight, double? theDpi, ImageConverter.ImageFormats theFormat)
        {
            Exception anError = null;

            // WPF elements need an STA thread; an error there is handed back to the caller's thread.
            Thread aThread = new Thread(() =>
            {
                try
                {
                    ConvertXamlToImage(theXaml, theFile, theWidth, theHeight, theDpi, theFormat);
                }
                catch (Exception e)
                {
                    anError = e;
                }
            });
            aThread.SetApartmentState(ApartmentState.STA);
            aThread.Start();
            aThread.Join();

            if (anError != null) throw new ThumsiToolException(string.Format("Convert XAML to image file '{0}' failed.", theFile.FullName), anError);
        }

        private void ConvertXamlToImage(XElement theXaml, FileInfo theFile, double? theWidth, double? theHeight, double? theDpi, ImageConverter.ImageFormats theFormat)
        {
            try
            {
                FrameworkElement anElement = (FrameworkElement)XamlReader.Parse(theXaml.ToString());

                // The size given wins, then the element's own size, then the size it asks for.
                anElement.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                double aWidth = theWidth ?? (double.IsNaN(anElement.Width) ? anElement.DesiredSize.Width : anElement.Width);
                double aHeight = theHeight ?? (double.IsNaN(anElement.Height) ? anElement.DesiredSize.Height : anElement.Height);
                anElement.Measure(new Size(aWidth, aHeight));
                anElement.Arrange(new Rect(0, 0, aWidth, aHeight));
                anElement.UpdateLayout();

                double aDpi = theDpi ?? 96.0;
                RenderTargetBitmap aBitmap = new RenderTargetBitmap((int)Math.Ceiling(aWidth * aDpi / 96.0), (int)Math.Ceiling(aHeight * aDpi / 96.0), aDpi, aDpi, PixelFormats.Pbgra32);
                aBitmap.Render(anElement);

                // Png is the only format in ImageConverter.ImageFormats.
                BitmapEncoder anEncoder = new PngBitmapEncoder();
                anEncoder.Frames.Add(BitmapFrame.Create(aBitmap));

                if (!theFile.Directory.Exists) theFile.Directory.Create();
                using (FileStream aStream = new FileStream(theFile.FullName, FileMode.Create, FileAccess.Write))
                {
                    anEncoder.Save(aStream);
                }
            }
            finally
            {
                // Ends the dispatcher that the WPF elements created on this thread.
                Dispatcher.FromThread(Thread.CurrentThread)?.InvokeShutdown();
            }
        }
    }
}
