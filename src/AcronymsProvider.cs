/*
 * Names the acronyms data file, relative to the working directory.
 */
namespace TorneNex.SymeLix
{
    public class AcronymsProvider
    {
        public static string AcronymsDataFilePath { get; } = "Data\\Procedures\\AcronymsData.xml";
    }
}
