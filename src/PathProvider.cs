using System.IO;

namespace TorneNex.SymeLix
{
    /// <summary>
    /// The studio and every creator run with the application root as working directory.
    /// </summary>
    public class PathProvider
    {
        public static PathProvider Instance { get; } = new PathProvider();

        public string ApplicationRootDirectoryPath { get { return Directory.GetCurrentDirectory(); } }
    }
}
