/*
 * Collects log messages in memory in the order logged and writes them out, one per line, on Save.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TorneNex.SymeLix
{
    public class DataCreationLogBook
    {
        public void Clear()
        {
            Logs.Clear();
        }

        public void Log(string theMessage)
        {
            Logs.Add(theMessage);
        }

        public void Save(string theFilePath)
        {
            // A StreamWriter given only a path overwrites any existing file and writes UTF-8.
            using (var myFile = new StreamWriter(theFilePath))
            {
                foreach (var myLog in Logs)
                {
                    myFile.WriteLine(myLog);
                }
            }
        }

        // Log
        IList<string> myLogs = new List<string>();
        public IList<string> Logs { get { return myLogs; } }
        /// <summary>
        /// Filtering is a case-sensitive substring test redone on every access, and a message
        /// containing both "failed" and "warning" counts in both lists; the counters re-filter each
        /// time too.
        /// </summary>
        public IList<string> ErrorLogs { get { return Logs.Where(aItem => aItem.Contains("failed")).ToList(); } }
        public IList<string> WarningLogs { get { return Logs.Where(aItem => aItem.Contains("warning")).ToList(); } }
        public long NumberOfLogs { get { return Logs.LongCount(); } }
        public long NumberOfErrorLogs { get { return ErrorLogs.LongCount(); } }
        public long NumberOfWarningLogs { get { return WarningLogs.LongCount(); } }
    }
}
