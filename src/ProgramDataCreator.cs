/*
 * Adds directory and file copy helpers for creators that assemble program data. Both helpers log
 * their outcome as a normal action and signal failure only by setting the controller's Cancel
 * flag, so callers keep going and read the flag at the end. GetSearchOption turns an item's Option
 * attribute into a directory search depth.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.IO;

namespace TorneNex.SymeLix
  {
  public class ProgramDataCreator : ProductDataCreator {

    // constructor

    private ProgramDataCreator() {
      }

    public ProgramDataCreator( DataCreationController theController )
      : base( theController ) {
      }

    #region  Copys

    // CreateDirectory

    protected void CreateDirectory( string theDirectoryPath ) {
      string state = null;
      DirectoryInfo aDirectoryInfo = new DirectoryInfo( theDirectoryPath );
      try {
        // This return also skips the log line. Missing ancestors are created first by recursion,
        // each logging its own line, outermost first.
        if ( aDirectoryInfo.Exists ) return; // directory already existing

        // create parent directory if missing
        if ( !aDirectoryInfo.Parent.Exists ) CreateDirectory( aDirectoryInfo.Parent.FullName );

        // create directory
        Directory.CreateDirectory( theDirectoryPath );

        state = "done";
        }
      catch ( Exception anException ) {
        state = string.Format( "failed ({0})", anException.Message );
        Controller.WorkerEventArguments.Cancel = true;
        }
      ProtocolNormalAction( string.Format( "- create directory '{0}': {1}", theDirectoryPath, state ) );
      }

    // CopyFile

    protected void CopyFile( string theSourceFilePath, string theTargetFilePath ) {
      string aState = null;
      string aMode = null;
      try {
        // ceck input parameters
        FileInfo aSourceFileInfo = new FileInfo( theSourceFilePath );
        FileInfo aTargetFileInfo = new FileInfo( theTargetFilePath );
        // A missing source jumps to the catch, which logs the copy with an empty mode and sets
        // Cancel.
        if ( !aSourceFileInfo.Exists ) throw new ArgumentOutOfRangeException( string.Format( "Source file '{0}' does not exists.", theSourceFilePath ) );

        // create directories if missing
        if ( !aTargetFileInfo.Directory.Exists ) CreateDirectory( aTargetFileInfo.Directory.FullName );

        // copy file
        aMode = aTargetFileInfo.Exists ? "by overwriting" : "to";
        // Overwriting is allowed; the mode read beforehand records whether a file was replaced, as
        // in "- copy file 'a' by overwriting 'b'".
        aSourceFileInfo.CopyTo( theTargetFilePath, true );

        aState = "";
        }
      catch ( Exception anException ) {
        aState = string.Format( " failed ({0})", anException.Message );
        Controller.WorkerEventArguments.Cancel = true;
        }
      ProtocolNormalAction( string.Format( "- copy file '{0}' {1} '{2}'{3}", theSourceFilePath, aMode, theTargetFilePath, aState ) );
      }

    // GetSearchOption

    protected SearchOption GetSearchOption( XElement theItem ) {

      // Only the exact value 'TopDirectoryOnly' narrows the search; a missing or any other value
      // searches all subdirectories.
      if ( theItem.Attribute( "Option" ) == null ) return SearchOption.AllDirectories;
      if ( theItem.Attribute( "Option" ).Value == "TopDirectoryOnly" ) return SearchOption.TopDirectoryOnly;

      return SearchOption.AllDirectories;
      }

    #endregion
    }
  }
