/*
 * Carries the state the creators share: the BackgroundWorker, its DoWorkEventArgs whose Cancel
 * flag every Create method sets on failure and reads for its result, a log book, debug and
 * full-log switches, and a stopwatch started in the constructor so MachiningTime measures from
 * construction on.
 */
using System.ComponentModel;
using System.Diagnostics;

namespace TorneNex.SymeLix
{
    public class DataCreationController
    {
        // Creation
        public DataCreationController(BackgroundWorker theWorker, DoWorkEventArgs theWorkerEventArguments)
        {
            Worker = theWorker;
            WorkerEventArguments = theWorkerEventArguments;
            // MachiningTime counts from here; after 3723456 ms it reads "01:02:03.4560000 h
            // (3723456 ms)".
            Stopwatch.Start();
        }

        public DataCreationController(BackgroundWorker theWorker, DoWorkEventArgs theWorkerEventArguments, string theCreatorDisplayTitle) : this(theWorker, theWorkerEventArguments) 
        {
            this.CreatorDisplayTitle = theCreatorDisplayTitle;
        }
        // Implementation
        public string MachiningTime { get { return string.Format("{0} h ({1} ms)", 
            System.TimeSpan.FromMilliseconds(Stopwatch.ElapsedMilliseconds).ToString(), Stopwatch.ElapsedMilliseconds.ToString()); } }

        // Test    
        public void SetDebug()
        {
            // Both switches only turn on; nothing here turns them off again.
            IsDebug = true;
        }

        // Test
        public void SetFullLog()
        {
            IsFullLog = true;
        }

        // Properties
        public string CreatorDisplayTitle { get; private set; } = null;
        public BackgroundWorker Worker { get; private set; } = null;
        public DoWorkEventArgs WorkerEventArguments { get; private set; } = null;
        public DataCreationLogBook LogBook { get; private set; } = new DataCreationLogBook();
        public bool IsDebug { get; private set; } = false;
        public bool IsFullLog { get; private set; } = false;
        // Implementation
        Stopwatch Stopwatch { get; set; } = new Stopwatch();
    }
}
