using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace TorneNex.SymeLix
{
    /// <summary>
    /// Builds the THUMSi-Man as XAML: a plain person figure on a 256 by 256 Canvas, the parts that
    /// the key words name filled red.
    /// </summary>
    public class ThumsiManXamlEngine
    {
        // Implementation
        public XElement GetMedicalCaseThumsiMan(IList<string> theKeyWords)
        {
            // The figure faces the viewer, so its right side is on the viewer's left.
            XElement aCanvas = new XElement(XamlEngine.WpfNamespace + "Canvas", new XAttribute("Width", "256"), new XAttribute("Height", "256"),
                                            CreatePart("Ellipse", "Kopf", 102, 10, 52, 52, theKeyWords),
                                            CreatePart("Rectangle", "Rumpf", 92, 68, 72, 92, theKeyWords),
                                            CreatePart("Rectangle", "Arm rechts", 66, 70, 22, 86, theKeyWords),
                                            CreatePart("Rectangle", "Arm links", 168, 70, 22, 86, theKeyWords),
                                            CreatePart("Rectangle", "Bein rechts", 94, 164, 32, 84, theKeyWords),
                                            CreatePart("Rectangle", "Bein links", 130, 164, 32, 84, theKeyWords));

            // The Canvas stays a direct child: StudyIconsCreator takes it from here.
            return new XElement(XamlEngine.WpfNamespace + "Viewbox", aCanvas);
        }

        private XElement CreatePart(string theShape, string theName, int theLeft, int theTop, int theWidth, int theHeight, IList<string> theKeyWords)
        {
            bool isNamed = theKeyWords.Any(aKeyWord => string.Equals(aKeyWord.Trim(), theName, StringComparison.OrdinalIgnoreCase));

            XElement aPart = new XElement(XamlEngine.WpfNamespace + theShape,
                                          new XAttribute("Canvas.Left", theLeft), new XAttribute("Canvas.Top", theTop),
                                          new XAttribute("Width", theWidth), new XAttribute("Height", theHeight),
                                          new XAttribute("Fill", isNamed ? "Red" : "White"),
                                          new XAttribute("Stroke", "Black"), new XAttribute("StrokeThickness", "3"));

            if (theShape == "Rectangle") aPart.Add(new XAttribute("RadiusX", "6"), new XAttribute("RadiusY", "6"));

            return aPart;
        }
    }
}
