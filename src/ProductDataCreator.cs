/*
 * Base for the data creators: holds the shared DataCreationController and wraps its log book,
 * background worker and cancel flag in protocol helpers. Every message goes to the log book, and
 * some also go to progress reports through the worker. Subclasses signal failure by setting
 * WorkerEventArguments.Cancel, which their Create methods and CreateStatusReport turn into the
 * returned result. CreateStatusReport closes a run by summarizing errors, warnings and machining
 * time and, in debug mode, saving the log book.
 */
using TorneNex.TheMedCorderObjekts;
using System.IO;
using System;

namespace TorneNex.SymeLix
  {
  public class ProductDataCreator {

    // Properties

    protected DataCreationController Controller { get; private set; } = null;

    // constructor

    protected ProductDataCreator() {
      }

    /// <summary>
    /// The protected parameterless constructor leaves Controller null, so every helper here relies
    /// on this constructor.
    /// </summary>
    public ProductDataCreator( DataCreationController theController ) {
      Controller = theController;
      }

    // IsWorkerCancelled 

    protected bool IsWorkerCancelled {
      get {
        // Latches a pending cancellation into Cancel, so after one true result the Create methods
        // report failure.
        if ( Controller.Worker.CancellationPending || Controller.WorkerEventArguments.Cancel ) {
          Controller.WorkerEventArguments.Cancel = true;
          return true;
          }
        else return false;
        }
      }

    // MessagePrefix

    protected string MessagePrefix {
      get {
        // With a display title, messages are prefixed like '[Title] Create ...'; without one they
        // go out bare.
        if ( Controller.CreatorDisplayTitle == null ) return "";
        return "[" + Controller.CreatorDisplayTitle + "] ";
        }
      }

    // ProtocolTaskStart

    protected void ProtocolTaskStart( string theMessage ) {
      Controller.LogBook.Log( theMessage );
      // The progress percentage is always 1; the reported data carries the message.
      Controller.Worker.ReportProgress( 1, CreatorProgressData.GetTaskStartProgressData( MessagePrefix + theMessage ) );
      }

    // ProtocolTaskStop

    protected void ProtocolTaskStop( string theMessage ) {
      Controller.LogBook.Log( theMessage );
      // Stop data carries the Cancel flag so the receiver can show the task's outcome.
      Controller.Worker.ReportProgress( 1, CreatorProgressData.GetTaskStopProgressData( MessagePrefix + theMessage, Controller.WorkerEventArguments.Cancel ) );
      }

    // ProtocolMajorAction

    protected void ProtocolMajorAction( string theMessage ) {
      Controller.LogBook.Log( theMessage );
      Controller.Worker.ReportProgress( 1, CreatorProgressData.GetActionProgressData( MessagePrefix + theMessage ) );
      }

    // ProtocolNormalAction

    protected void ProtocolNormalAction( string theMessage ) {
      Controller.LogBook.Log( theMessage );
      // Normal actions reach the progress display only with full logging on or when the text
      // contains 'failed' or 'debug', which is why error messages throughout include the word
      // 'failed'.
      if ( theMessage.Contains( "failed" ) || theMessage.Contains( "debug" ) || Controller.IsFullLog )
        Controller.Worker.ReportProgress( 1, CreatorProgressData.GetActionProgressData( MessagePrefix + theMessage ) );
      }

    // ConcatenateExceptionMessages

    protected string ConcatenateExceptionMessages( Exception theException ) {
      string aMessage = string.Empty;

      Exception anException = theException;
      // Walks the InnerException chain from the outermost exception, giving each non-empty message
      // a leading space: outer 'A' with inner 'B' gives ' A B'. A null argument throws on first
      // access.
      do {
        aMessage += string.IsNullOrEmpty( anException.Message ) ? string.Empty : ( " " + anException.Message );
        anException = anException.InnerException;
        } while ( anException != null );

      return aMessage;
      }

    // Methoden

    // CreateStatusReport

    public bool CreateStatusReport( string theTargetDirectoryPath ) {

      ProtocolTaskStart( "Create Status Report" );
      ProtocolProblematicActions();
      ProtocolDoubtfulActions();
      ProtocolMaschineTime();
      // The log file is written only in debug mode and after the summaries, so they are part of
      // it.
      if ( Controller.IsDebug ) SaveLogBook( theTargetDirectoryPath );

      ProtocolTaskStop( "Create Status Report" );
      return !Controller.WorkerEventArguments.Cancel;
      }

    // ProtocolProblematicActions

    private void ProtocolProblematicActions() {

      ProtocolMajorAction( "- " + Controller.LogBook.NumberOfErrorLogs.ToString() + "'D problematic actions found" );
      foreach ( string anError in Controller.LogBook.ErrorLogs ) {
        ProtocolMajorAction( anError );
        }

      }

    // ProtocolDoubtfulActions

    private void ProtocolDoubtfulActions() {

      ProtocolMajorAction( "- " + Controller.LogBook.NumberOfWarningLogs.ToString() + "'D doubtful actions found" );
      foreach ( string aWarning in Controller.LogBook.WarningLogs ) {
        ProtocolMajorAction( aWarning );
        }

      }

    // ProtocolMaschineTime

    private void ProtocolMaschineTime() {
      ProtocolMajorAction( "- " + Controller.MachiningTime + " machining time" );
      }

    // SaveLogBook

    private void SaveLogBook( string theTargetDirectoryPath ) {

      string aPath = new FileInfo( string.Format( "{0}\\LogBook.txt", theTargetDirectoryPath ) ).FullName;

      ProtocolMajorAction( "- write " + Controller.LogBook.NumberOfLogs.ToString() + "'D logs to file '" + aPath + "'" );
      Controller.LogBook.Save( aPath );
      }

    // GetChapterTitle

    public string GetChapterTitle( string theDisplayNumber, string theDisplayTitle ) {

      // 'Einstieg' and 'Anhang' are returned unnumbered; ('3', 'Atmung') gives 'Kapitel 3 -
      // Atmung'.
      if ( theDisplayTitle == "Einstieg" ) return theDisplayTitle;
      if ( theDisplayTitle == "Anhang" ) return theDisplayTitle;

      return "Kapitel " + theDisplayNumber + " - " + theDisplayTitle;
      }
    }
  }
