namespace TorneNex.TheMedCorderObjekts
{
    /// <summary>
    /// The procedures data files; the creators rewrite them and mark the loaded data as stale.
    /// </summary>
    public class ProcedureProvider
    {
        public static ProcedureProvider Instance { get; } = new ProcedureProvider();

        public bool DataUpToDate { get; set; } = false;

        public static string ProceduresDataFilePath { get; } = "Data\\Procedures\\ProceduresData.xml";
        public static string ProceduresReleaseDataFilePath { get; } = "Data\\Procedures\\ProceduresReleaseData.xml";
        public static string ProceduresDevelopementDataFilePath { get; } = "Data\\Procedures\\ProceduresDevelopementData.xml";
        public static string ProceduresDocumentsDataFilePath { get; } = "Data\\Procedures\\ProceduresDocumentsData.xml";
    }
}
