/*
 * Holds the fixed path, relative to the working directory, of the scores register file.
 */
namespace TorneNex.SymeLix
{
    public class ScoresProvider
    {
        public static string ScoresDataFilePath { get; } = "Data\\Procedures\\ScoresData.xml";
    }
}
