/*
 * Describes one line of the creation progress display as an Item element with text, foreground
 * color, font size and font weight, all stored as strings. The static factories fix the style per
 * level: titles at 24 in white with an extra red BackgroundColor, subtitles, gaps and
 * whole-creation start and stop at 18, tasks at 14, action groups at 12 and single actions at 11.
 * Stop entries turn red when cancelled; on success, creation and task stops are green while
 * action-group stops stay black.
 */
using System.Xml.Linq;

namespace TorneNex.SymeLix
{
    public class CreatorProgressData
    {
        // Creation
        public CreatorProgressData(string theText, string theForegroundColor, string theFontSize, string theFontWeight)
        {
            // Only the title factory adds a BackgroundColor child afterwards; every other item has
            // exactly these four children.
            ProgressInformation = new XElement("Item",
                new XElement("Text", theText),
                new XElement("ForegroundColor", theForegroundColor),
                new XElement("FontSize", theFontSize),
                new XElement("FontWeight", theFontWeight));
        }

        public static CreatorProgressData GetTitleProgressData(string theTitle)
        {
            var myCreatorProgressData = new CreatorProgressData(theTitle, "White", "24", "Bold");
            myCreatorProgressData.ProgressInformation.Add(new XElement("BackgroundColor", "Red"));
            return myCreatorProgressData;
        }

        public static CreatorProgressData GetSubtitleProgressData(string theTitle)
        {
            return new CreatorProgressData(theTitle, "Black", "18", "Bold");
        }

        public static CreatorProgressData GetTitleGapProgressData()
        {
            // Empty text at subtitle style gives a blank spacer line.
            return new CreatorProgressData("", "Black", "18", "Bold");
        }

        public static CreatorProgressData GetCreationStartProgressData(string theMessage)
        {
            return new CreatorProgressData(string.Format("{0} - start", theMessage), "Black", "18", "Bold");
        }

        public static CreatorProgressData GetCreationStopProgressData(string theMessage, bool theCancelledFlag)
        {
            if (theCancelledFlag)
                return new CreatorProgressData(string.Format("{0} - cancelled", theMessage), "Red", "18", "Bold");
            return new CreatorProgressData(string.Format("{0} - successed", theMessage), "Green", "18", "Bold");
        }

        public static CreatorProgressData GetTaskStartProgressData(string theMessage)
        {
            return new CreatorProgressData(string.Format("{0} - start", theMessage), "Black", "14", "Bold");
        }

        public static CreatorProgressData GetTaskStopProgressData(string theMessage, bool theCancelledFlag)
        {
            if (theCancelledFlag)
                return new CreatorProgressData(string.Format("{0} - cancelled", theMessage), "Red", "14", "Bold");
            return new CreatorProgressData(string.Format("{0} - successed", theMessage), "Green", "14", "Bold");
        }

        public static CreatorProgressData GetActionsStartProgressData(string theMessage)
        {
            return new CreatorProgressData(string.Format("{0} - start", theMessage), "Black", "12", "Regular");
        }

        public static CreatorProgressData GetActionsStopProgressData(string theMessage, bool theCancelledFlag)
        {
            if (theCancelledFlag)
                return new CreatorProgressData(string.Format("{0} - cancelled", theMessage), "Red", "12", "Regular");
            return new CreatorProgressData(string.Format("{0} - successed", theMessage), "Black", "12", "Regular");
        }

        public static CreatorProgressData GetActionProgressData(string theMessage)
        {
            // The color follows the message text itself, so the wording a caller logs decides how
            // it is shown.
            return new CreatorProgressData(theMessage, GetMessageColor(theMessage), "11", "Regular");
        }

        /// <summary>
        /// Checks run in order and the first hit wins, using case-sensitive substring tests: "-
        /// copy failed, warning" gives Red, "- Failed" stays Black, and Plum needs the exact
        /// "debug: " with its trailing space.
        /// </summary>
        private static string GetMessageColor(string theMessage)
        {
            if (theMessage.Contains("failed"))
                return "Red";
            if (theMessage.Contains("warning"))
                return "Orange";
            if (theMessage.Contains("debug: "))
                return "Plum";
            return "Black";
        }

        // Implementation
        public XElement ProgressInformation { get; private set; } = null;
    }
}
