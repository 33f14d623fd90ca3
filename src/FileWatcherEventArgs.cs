/*
 * Carries the full path of a watched file that changed; it is set once in the constructor and
 * read-only afterwards.
 */
using System;

namespace TorneNex.SymeLix
{
    public class FileWatcherEventArgs : EventArgs
    {
        // Creation
        public FileWatcherEventArgs(string theFilePath)
        {
            FilePath = theFilePath;
        }
        // Implementation
        public string FilePath { get; private set; } = null;
    }
}
