using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TorneNex.SymeLix.Tests
{
    /// <summary>
    /// A temporary application root as working directory, two levels below a work space that holds
    /// Sf-Pictures and Sf-Images, as the creators expect.
    /// </summary>
    public sealed class ApplicationRoot : IDisposable
    {
        public ApplicationRoot()
        {
            WorkSpace = Path.Combine(Path.GetTempPath(), "DocumentsStudioTest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(WorkSpace, "Products", "Root"));
            myPreviousDirectory = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(Path.Combine(WorkSpace, "Products", "Root"));
        }

        public string WorkSpace { get; }

        /// <summary>
        /// Writes a file below the root; the relative path is given with backslashes as the program names it.
        /// </summary>
        public void Write(string theRelativePath, string theText)
        {
            string aPath = Local(theRelativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(aPath));
            File.WriteAllText(aPath, theText);
        }

        public string Local(string theRelativePath)
        {
            return Path.GetFullPath(theRelativePath.Replace('\\', Path.DirectorySeparatorChar));
        }

        public XElement Load(string theRelativePath)
        {
            return XElement.Load(Local(theRelativePath));
        }

        public static DataCreationController Controller(object theArgument = null)
        {
            return new DataCreationController(new BackgroundWorker() { WorkerReportsProgress = true }, new DoWorkEventArgs(theArgument));
        }

        /// <summary>
        /// A controller whose worker the user has cancelled.
        /// </summary>
        public static DataCreationController CancelledController()
        {
            BackgroundWorker aWorker = new BackgroundWorker() { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            aWorker.CancelAsync();
            return new DataCreationController(aWorker, new DoWorkEventArgs(null));
        }

        public static bool LogHolds(DataCreationController theController, string theText)
        {
            return theController.LogBook.Logs.Any(aLog => aLog.Contains(theText));
        }

        public static string Xhtml(string theTitle, string theBody)
        {
            return "<html xmlns=\"http://www.w3.org/1999/xhtml\"><head><title>" + theTitle + "</title></head><body><h1><span>" + theTitle + "</span></h1>" + theBody + "</body></html>";
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(myPreviousDirectory);
            Directory.Delete(WorkSpace, true);
        }

        string myPreviousDirectory;
    }
}
