using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;

namespace TorneNex.SymeLix
{
    /// <summary>
    /// Builds the 100 by 100 ABCDE donut as XAML: five ring segments clockwise from the top,
    /// coloured where the state holds the letter, grey where it holds "-".
    /// </summary>
    public class AbcdeActionsDonutPictogram
    {
        // Implementation
        public static XElement CreateXamlTag(IList<string> theState)
        {
            XElement aCanvas = new XElement(XamlEngine.WpfNamespace + "Canvas", new XAttribute("Width", "100"), new XAttribute("Height", "100"));

            for (int anIndex = 0; anIndex < myLetters.Length; anIndex++)
            {
                bool isActive = theState[anIndex] == myLetters[anIndex];
                // Each segment spans 72 degrees less a 2 degree gap on either side.
                double aStart = anIndex * 72.0 + 2.0;
                double anEnd = (anIndex + 1) * 72.0 - 2.0;

                aCanvas.Add(new XElement(XamlEngine.WpfNamespace + "Path",
                                         new XAttribute("Fill", isActive ? myColours[anIndex] : "LightGray"),
                                         new XAttribute("Data", string.Format("M {0} A {1},{1} 0 0 1 {2} L {3} A {4},{4} 0 0 0 {5} Z",
                                                                              GetPoint(myOuterRadius, aStart), Format(myOuterRadius), GetPoint(myOuterRadius, anEnd),
                                                                              GetPoint(myInnerRadius, anEnd), Format(myInnerRadius), GetPoint(myInnerRadius, aStart)))));

                // The letter sits centred in a 16 by 16 box in the middle of its segment.
                double anAngle = (aStart + anEnd) / 2.0 * Math.PI / 180.0;
                double aRadius = (myOuterRadius + myInnerRadius) / 2.0;
                aCanvas.Add(new XElement(XamlEngine.WpfNamespace + "TextBlock",
                                         new XAttribute("Canvas.Left", Format(50.0 + aRadius * Math.Sin(anAngle) - 8.0)),
                                         new XAttribute("Canvas.Top", Format(50.0 - aRadius * Math.Cos(anAngle) - 8.0)),
                                         new XAttribute("Width", "16"), new XAttribute("Height", "16"),
                                         new XAttribute("TextAlignment", "Center"), new XAttribute("FontSize", "12"), new XAttribute("FontWeight", "Bold"),
                                         new XAttribute("Foreground", isActive ? "Black" : "Gray"),
                                         myLetters[anIndex]));
            }

            return aCanvas;
        }

        // The point at the given radius and angle, in degrees clockwise from the top, around the centre (50,50).
        private static string GetPoint(double theRadius, double theDegrees)
        {
            double anAngle = theDegrees * Math.PI / 180.0;
            return string.Format("{0},{1}", Format(50.0 + theRadius * Math.Sin(anAngle)), Format(50.0 - theRadius * Math.Cos(anAngle)));
        }

        private static string Format(double theNumber)
        {
            return theNumber.ToString("0.###", CultureInfo.InvariantCulture);
        }

        private static readonly string[] myLetters = { "A", "B", "C", "D", "E" };
        private static readonly string[] myColours = { "Red", "Orange", "Gold", "Green", "RoyalBlue" };
        private const double myOuterRadius = 48.0;
        private const double myInnerRadius = 26.0;
    }
}
