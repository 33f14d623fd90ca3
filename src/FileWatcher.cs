/*
 * Watches a single file through an inner FileSystemWatcher set to the file's directory, with the
 * exact file name as filter, and forwards change, rename, delete and create notifications alike as
 * FileChanged with the affected full path. Disposing this object disposes the inner watcher as
 * well.
 */
using System;
using System.IO;

namespace TorneNex.SymeLix
{
    public class FileWatcher : FileSystemWatcher
    {
        // Creation
        public FileWatcher(string theFilePath)
        {
            try
            {
                var myFileInfo = new FileInfo(theFilePath);
                Watcher = new FileSystemWatcher();
                Watcher.Path = myFileInfo.DirectoryName;
                Watcher.Filter = myFileInfo.Name;
                Watcher.Changed += Watcher_Changed;
                Watcher.Renamed += Watcher_Changed;
                Watcher.Deleted += Watcher_Changed;
                Watcher.Created += Watcher_Changed;
                // Enabled only after all handlers are attached, so no notification arrives before
                // they are in place.
                Watcher.EnableRaisingEvents = true;
            }
            catch (Exception e)
            {
                // A partly set-up inner watcher is released before the wrapped exception leaves
                // the constructor.
                if (Watcher != null) Watcher.Dispose();
                throw new GarralioToolException("Create File Watcher to controll changes of file '" + theFilePath + "' failed.", e);
            }
        }

        // Event
        public event EventHandler<FileWatcherEventArgs> FileChanged;

        // Handling
        private void Watcher_Changed(object theSender, FileSystemEventArgs theEventArguments)
        {
            // The sender passed on is the inner watcher, not this object; with no subscribers the
            // notification is dropped.
            if (FileChanged != null)
                FileChanged(theSender, new FileWatcherEventArgs(theEventArguments.FullPath));
        }

        // The inner watcher holds the handle and raises the events, so it goes with this one.
        protected override void Dispose(bool disposing)
        {
            if (disposing && Watcher != null) Watcher.Dispose();
            base.Dispose(disposing);
        }

        // Implementation
        FileSystemWatcher Watcher { get; set; } = null;
    }
}
