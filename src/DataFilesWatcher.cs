/*
 * Watches the data files listed in Data\InformationManager\DataFileWatcherControlledFiles.xml
 * under the application root and shows the studio window which of them changed. The constructor
 * loads that list and adds one FileWatcher per FilePath entry; each change event is passed onto
 * the window's dispatcher, filtered, recorded once per path, and then the combo box and panel are
 * refreshed. ChangedFiles is never cleared here, so a path is reported only the first time it
 * changes during this watcher's life.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace TorneNex.SymeLix
{
    public class DataFilesWatcher : IDisposable
    {
        // Creation
        public DataFilesWatcher(StudioWindow theStudioWindow)
        {
            try
            {
                Window = theStudioWindow;
                FillFileWatcherList();
            }
            catch (Exception e)
            {
                throw new GarralioToolException("Create Data Files Watcher failed.", e);
            }
        }

        public void Add(string theFilePath)
        {
            try
            {
                var myFileWatcher = new FileWatcher(theFilePath);
                myFileWatcher.FileChanged += DataFileChanged;
                FileWatcherList.Add(myFileWatcher);
            }
            catch (Exception e)
            {
                throw new GarralioToolException("To add file '" + theFilePath + "' to Data File Watcher failed.", e);
            }
        }

        // Stops the watchers, so that a replaced DataFilesWatcher reports no more changes.
        public void Dispose()
        {
            foreach (var myFileWatcher in FileWatcherList)
                myFileWatcher.Dispose();
        }

        // Handling
        private void DataFileChanged(object sender, FileWatcherEventArgs theEventArguments)
        {
            // FileSystemWatcher raises events on pool threads; Invoke runs the checks and the UI
            // update on the window's thread and waits, so ChangedFiles and the controls are
            // touched from that one thread.
            Window.Dispatcher.Invoke(() =>
                                 {
                                     if (IsTemporaryVisualStudioFile(theEventArguments.FilePath))
                                         return;
                                     if (IsChangedFileNotAlreadyChanged(theEventArguments.FilePath))
                                         ReportChangedFile(theEventArguments.FilePath);
                                 });
        }

        private bool IsTemporaryVisualStudioFile(string theFilePath)
        {
            // Both tests are case-sensitive, so a name ending in ".tmp" or lacking "~" is still
            // reported.
            if (theFilePath.Contains("~") && theFilePath.EndsWith(".TMP"))
                return true;
            return false;
        }

        private bool IsChangedFileNotAlreadyChanged(string theFilePath)
        {
            // Matching is exact string equality, so one file reached through differently cased
            // paths is counted twice.
            if (ChangedFiles.Contains(theFilePath))
                return false;
            ChangedFiles.Add(theFilePath);
            return true;
        }

        private void ReportChangedFile(string theFilePath)
        {
            Window.myDataFileChangedComboBox.Items.Clear();
            foreach (string myFilePath in ChangedFiles)
            {
                Window.myDataFileChangedComboBox.Items.Add(myFilePath);
            }
            // One changed file shows its path; three show "3 Dateien".
            Window.myDataFileChangedComboBox.Text = ChangedFiles.Count == 1 ? theFilePath : string.Format("{0} Dateien", ChangedFiles.Count);
            Window.myDataFileChangedStackPanel.Visibility = System.Windows.Visibility.Visible;
        }

        private void FillFileWatcherList()
        {
            try
            {
                var myFileWatcherControlledListDocument = XElement.Load(ControlledFilePathList);
                foreach (var myFilePathElement in myFileWatcherControlledListDocument.Elements("FilePath"))
                {
                    // Entries are relative to the application root; the first one that fails
                    // aborts the constructor through the wrapping catch.
                    Add(PathProvider.Instance.ApplicationRootDirectoryPath + "\\" + myFilePathElement.Value);
                }
            }
            catch (Exception e)
            {
                throw new GarralioToolException("Get List of controlled files form file '" + ControlledFilePathList + "' failed.", e);
            }
        }

        private IList<FileWatcher> FileWatcherList = new List<FileWatcher>();

        /// <summary>
        /// The initializer runs before the constructor body, so PathProvider.Instance must already
        /// be usable when a watcher is created.
        /// </summary>
        string ControlledFilePathList = PathProvider.Instance.ApplicationRootDirectoryPath + "\\Data\\InformationManager\\DataFileWatcherControlledFiles.xml";
        IList<string> ChangedFiles = new List<string>();
        StudioWindow Window { get; set; } = null;
    }
}
