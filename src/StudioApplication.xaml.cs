/*
 * Handles application-wide startup arguments and unhandled dispatcher exceptions. Startup stores a
 * "/Monitor=" value in a static property. Exceptions go to the visible studio window when there is
 * one; otherwise a message box is shown and the app shuts down with exit code -1.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace TorneNex.SymeLix
{
  /// <summary>
  /// Interaktionslogik für StudioApplication.xaml
  /// </summary>
  public partial class StudioApplication : Application
  {
    /// <summary>
    /// Stays null unless startup receives exactly one argument beginning with "/Monitor=".
    /// </summary>
    public static String Monitor { get; private set; }

    /// <summary>
    /// Startup event handler.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="theEventArguments">Event arguments.
    /// </param>
    private void Application_Startup(object sender, StartupEventArgs theEventArguments)
    {
      // For example, "/Monitor=2" yields "2".
      if(theEventArguments.Args.Length == 1 && theEventArguments.Args[0].StartsWith("/Monitor="))
        Monitor = theEventArguments.Args[0].Replace("/Monitor=", "");
    }

    /// <summary>
    /// Unhandled exception event handler.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="theEventArguments">Event arguments.
    /// </param>
    private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs theEventArguments)
    {
      StudioWindow aStudioWindow = Application.Current.MainWindow as StudioWindow;
      // The as cast gives null when no StudioWindow is the main window yet, which sends control to
      // the fallback branch.
      if(aStudioWindow != null && aStudioWindow.Visibility == Visibility.Visible)
      {
        aStudioWindow.HandleException(theEventArguments.Exception);
        // Setting Handled keeps WPF from ending the application, so the visible window continues
        // after reporting the exception.
        theEventArguments.Handled = true;
      }
      else
      {
        MessageBox.Show(String.Format("Startup Application failed.\n\n{0}", theEventArguments.Exception.ToString()), "Exception Handling", MessageBoxButton.OK, MessageBoxImage.Error);
        Application.Current.Shutdown(-1);
        theEventArguments.Handled = true;
      }
    }
  }
}
