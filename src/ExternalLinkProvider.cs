using System;
using System.Diagnostics;

namespace TorneNex.SymeLix
{
    /// <summary>
    /// Opens addresses outside the documents in the system's browser.
    /// </summary>
    public class ExternalLinkProvider
    {
        // Creation
        private ExternalLinkProvider()
        {
        }

        // Implementation
        public static void Navigate(String theUniformResourceIdentifier)
        {
            // The shell opens the address with the program registered for it, the browser for http(s).
            Process.Start(theUniformResourceIdentifier);
        }
    }
}
