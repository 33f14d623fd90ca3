/*
 * Builds the procedure list files from the procedures data file, then publishes one of them as the
 * active procedures document. Create runs CreateTaskArtefacts, which first writes a release list
 * and a development list. The release list holds only procedures whose text is finished or
 * incomplete; the development list holds every procedure. It then copies the list that matches the
 * scope over the documents file and clears the provider's DataUpToDate flag. Each list entry is
 * rebuilt from the source element and the procedure's XHTML text file, which yield a writing state
 * and an illustration status with help text. Failures are logged and turned into the shared
 * controller's Cancel flag instead of being rethrown, so Create's result is simply that flag
 * inverted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using TorneNex.TheMedCorderObjekts;

namespace TorneNex.SymeLix
  {
  public class ProcedureTitlesDataFileCreator : ProductDataCreator {

    // constructor

    public ProcedureTitlesDataFileCreator( DataCreationController theController ) : base( theController ) {
    }

    // Create

    public bool Create( string theScope ) {
      ProtocolTaskStart( "Create Procedure Titles Data File" );
      CreateTaskArtefacts( theScope );
      ProtocolTaskStop( "Create Procedure Titles Data File" );
      // Success is read back from the shared Cancel flag, which any step below may have set,
      // including a cancellation request latched by IsWorkerCancelled.
      return !Controller.WorkerEventArguments.Cancel;
      }

    // CreateTaskArtefacts

    private void CreateTaskArtefacts( string theScope ) {

      try {
        ProtocolMajorAction( "- list scope '" + theScope + "' is set" );

        // CreateProcedureItemsDocuments catches its own errors and only sets Cancel, so
        // SetProceduresDocuments still runs afterwards and copies whatever file is at the chosen
        // path.
        CreateProcedureItemsDocuments();
        SetProceduresDocuments( theScope );
        // Reached whenever neither call throws, which is the usual case since both catch
        // internally, so DataUpToDate is cleared even after a step only set Cancel.
        ProcedureProvider.Instance.DataUpToDate = false;

        }
      catch ( Exception anException ) {
        ProtocolNormalAction( "- create procedure titles data files failed (" + anException.Message + ")" );
        Controller.WorkerEventArguments.Cancel = true;
        }

      }

    #region  create procedure titles data file

    // CreateProcedureItemsDocuments

    private void CreateProcedureItemsDocuments() {

      try {
        // The source file is loaded once and the same tree is read by both list builders; a load
        // failure cancels before either list is written.
        XElement aProceduresData = XElement.Load( ProcedureProvider.ProceduresDataFilePath );
        CreateReleaseProcedureItemsDocument( aProceduresData );
        CreateDevelopementProcedureItemsDocument( aProceduresData );
        }
      catch ( Exception anException ) {
        ProtocolNormalAction( "- create procedure titles data files failed (" + anException.Message + ")" );
        Controller.WorkerEventArguments.Cancel = true;
        }

      }

    // CreateReleaseProcedureItemsDocument

    private void CreateReleaseProcedureItemsDocument( XElement theProceduresData ) {
      XDocument aReleaseProcedureItemsDocument = null;

      try {
        aReleaseProcedureItemsDocument = new XDocument( new XDeclaration( "1.0", "utf-8", null ) );
        aReleaseProcedureItemsDocument.Add( new XElement( "Procedures",
          new XAttribute( "Version", DateTime.Now.ToString( "yyyy-MM-dd" ) )
          ) );

        // Only direct Procedure children of the root are read.
        foreach ( XElement aProcedure in theProceduresData.Elements( "Procedure" ) ) {

          // IsWorkerCancelled also sets Cancel, so Create returns false; the partial list is not
          // saved.
          if ( IsWorkerCancelled ) return;

          XElement aProcedureItemsDocumentElement = GetProcedureItemsDocumentItem( aProcedure );

          // State is always present because GetProcedureItemsDocumentItem adds it. Only 'finished'
          // and 'incomplete' entries enter the release list, both relabelled 'released';
          // 'created', 'ready' and 'in work' are logged and dropped.
          if ( ( aProcedureItemsDocumentElement.Attribute( "State" ).Value == "finished" ) || ( aProcedureItemsDocumentElement.Attribute( "State" ).Value == "incomplete" ) ) {
            aProcedureItemsDocumentElement.Attribute( "State" ).Value = "released";
            ProtocolNormalAction( "- add procedure item '" + GetProcedureItemsDocumentItemDisplayTitle( aProcedure ) + "' to procedure with state 'release'" );
            aReleaseProcedureItemsDocument.Root.Add( aProcedureItemsDocumentElement );
            }
          else
            ProtocolNormalAction( "- skip procedure item '" + GetProcedureItemsDocumentItemDisplayTitle( aProcedure ) + "' with state '" + aProcedureItemsDocumentElement.Attribute( "State" ).Value + "'" );

          }

        aReleaseProcedureItemsDocument.Save( ProcedureProvider.ProceduresReleaseDataFilePath );
        // The count covers the saved list only, so it is the number of released entries, not of
        // source procedures.
        ProtocolMajorAction( "- release procedure items document '" + ProcedureProvider.ProceduresReleaseDataFilePath + "' created (" +
          aReleaseProcedureItemsDocument.Descendants( "Procedure" ).Count().ToString() + "'D procedure items)" );
        }
      catch ( Exception anException ) {
        ProtocolNormalAction( "- create release procedure items document '" + ProcedureProvider.ProceduresReleaseDataFilePath + "' failed: (" + anException.Message + ")" );
        Controller.WorkerEventArguments.Cancel = true;
        }

      }

    // CreateDevelopementProcedureItemsDocument

    private void CreateDevelopementProcedureItemsDocument( XElement theProceduresData ) {
      XDocument aDevelopementProcedureItemsDocument = null;

      try {
        aDevelopementProcedureItemsDocument = new XDocument( new XDeclaration( "1.0", "utf-8", null ) );
        aDevelopementProcedureItemsDocument.Add( new XElement( "Procedures",
          new XAttribute( "Version", DateTime.Now.ToString( "yyyy-MM-dd" ) )
          ) );

        // Unlike the release pass, this loop neither checks for cancellation nor filters, so every
        // source procedure appears with its computed state unchanged.
        foreach ( XElement aProcedure in theProceduresData.Elements( "Procedure" ) ) {
          // Each call rebuilds the entry from scratch, so every existing procedure text file is
          // read again here after the release pass.
          XElement aProcedureItemsDocumentElement = GetProcedureItemsDocumentItem( aProcedure );
          ProtocolNormalAction( "- add procedure item '" + GetProcedureItemsDocumentItemDisplayTitle( aProcedure ) + "' with state '" + aProcedureItemsDocumentElement.Attribute( "State" ).Value + "'" );
          aDevelopementProcedureItemsDocument.Root.Add( aProcedureItemsDocumentElement );
          }

        aDevelopementProcedureItemsDocument.Save( ProcedureProvider.ProceduresDevelopementDataFilePath );
        ProtocolMajorAction( "- developement procedure items document '" + ProcedureProvider.ProceduresDevelopementDataFilePath + "' created (" +
          aDevelopementProcedureItemsDocument.Descendants( "Procedure" ).Count().ToString() + "'D procedure items)" );
        }
      catch ( Exception anException ) {
        ProtocolNormalAction( "- create developement procedure items document '" + ProcedureProvider.ProceduresDevelopementDataFilePath + "' failed: (" + anException.Message + ")" );
        Controller.WorkerEventArguments.Cancel = true;
        }

      }

    // SetProceduresDocuments

    private void SetProceduresDocuments( string theScope ) {
      string aSourcePathFileName = null;

      try {
        // Scope must be exactly 'Developement' or 'Release', case-sensitive; any other value
        // leaves the source path null, File.Copy throws, and the catch logs the failure and
        // cancels.
        if ( theScope == "Developement" ) aSourcePathFileName = ProcedureProvider.ProceduresDevelopementDataFilePath;
        if ( theScope == "Release" ) aSourcePathFileName = ProcedureProvider.ProceduresReleaseDataFilePath;
        // Overwrites the documents file, so it becomes a plain file copy of the chosen list.
        File.Copy( aSourcePathFileName, ProcedureProvider.ProceduresDocumentsDataFilePath, true );
        ProtocolMajorAction( "- set procedures document by copy '" + aSourcePathFileName + "' to '" + ProcedureProvider.ProceduresDocumentsDataFilePath + "'" );
        }
      catch ( Exception anException ) {
        ProtocolNormalAction( "- set procedures document by copy '" + aSourcePathFileName + "' to '" + ProcedureProvider.ProceduresDocumentsDataFilePath + "' failed (" + anException.Message + ")" );
        Controller.WorkerEventArguments.Cancel = true;
        }

      }

    // GetProcedureItemsDocumentItem

    private XElement GetProcedureItemsDocumentItem( XElement theProcedure ) {

      XElement aProcedureItemsDocumentElement = new XElement( "Procedure" );
      // Copies the source Title attribute; a procedure without Title throws here, and the caller's
      // catch then cancels the whole list.
      aProcedureItemsDocumentElement.Add( new XAttribute( theProcedure.Attribute( "Title" ) ) );
      aProcedureItemsDocumentElement.Add( new XAttribute( "DisplayTitle", GetProcedureItemsDocumentItemDisplayTitle( theProcedure ) ) );
      // SortId falls back to the title, so a procedure titled 'Intubation' without SortId gets
      // SortId 'Intubation'.
      aProcedureItemsDocumentElement.Add( new XAttribute( "SortId", theProcedure.Attribute( "SortId" ) != null ? theProcedure.Attribute( "SortId" ).Value : aProcedureItemsDocumentElement.Attribute( "Title" ).Value ) );
      aProcedureItemsDocumentElement.Add( new XAttribute( "Category", theProcedure.Attribute( "Category" ) != null ? theProcedure.Attribute( "Category" ).Value : "<procedure attribute Category missing>" ) );
      // State, IllustrationStatus and its help text each load the procedure's XHTML file
      // separately when it exists, so one entry can read the same file three times.
      aProcedureItemsDocumentElement.Add( new XAttribute( "State", GetProcedureItemsDocumentItemState( theProcedure ) ) );
      aProcedureItemsDocumentElement.Add( new XAttribute( "IllustrationStatus", GetProcedureItemsDocumentItemIllustrationStatus( theProcedure ) ) );
      aProcedureItemsDocumentElement.Add( new XAttribute( "IllustrationStatusHelpText", GetProcedureItemsDocumentItemIllustrationStatusHelpText( theProcedure ) ) );
      // File is copied only when present; its absence is what makes the state 'created'.
      if ( theProcedure.Attribute( "File" ) != null )
        aProcedureItemsDocumentElement.Add( new XAttribute( "File", theProcedure.Attribute( "File" ).Value ) );

      return aProcedureItemsDocumentElement;
      }

    // GetProcedureItemsDocumentItemDisplayTitle

    private string GetProcedureItemsDocumentItemDisplayTitle( XElement theProcedure ) {

      string aDisplayTitle = "Praxisanleitung: " + theProcedure.Attribute( "Title" ).Value;

      // A SortId not ending in six zeros gets extra spaces after the colon, indenting the title:
      // '0102000000' stays flush, '0102030000' is indented. A missing SortId stays flush.
      if ( theProcedure.Attribute( "SortId" ) != null && !theProcedure.Attribute( "SortId" ).Value.EndsWith( "000000" ) )
        return aDisplayTitle.Replace( "Praxisanleitung: ", "Praxisanleitung:     " );
      else
        return aDisplayTitle;

      }

    // GetProcedureItemsDocumentItemState

    private string GetProcedureItemsDocumentItemState( XElement theProcedure ) {

      // States are checked top-down. No File attribute gives 'created', and a File naming a
      // missing .xhtml gives 'ready'. Otherwise the loaded text decides between 'in work',
      // 'incomplete' and 'finished'.
      if ( !IsProcedureFileSpecified( theProcedure ) )
        return "created";
      else 
      if ( !IsProcedureFileCreated( theProcedure ) )
        return "ready";
      else {
        // The relative path resolves against the current directory and matches the one in
        // IsProcedureFileCreated, so the existence check and the load refer to the same file.
        XElement aProcedure = XhtmlDocumentProvider.LoadDocument( "Data\\Procedures\\Text\\" + theProcedure.Attribute( "File" ).Value + ".xhtml" );
        if ( !IsProcedureFileWritten( aProcedure ) )
          return "in work";
        else 
        if ( !IsProcedureFileFinished( aProcedure ) )
          return "incomplete";
        else
          return "finished";
        }

      }

    // GetProcedureItemsDocumentItemIllustrationStatus

    private string GetProcedureItemsDocumentItemIllustrationStatus( XElement theProcedure ) {

      // Without a loadable text file no sequence tables can be inspected, so both early cases give
      // 'NotDefinable'.
      if ( !IsProcedureFileSpecified( theProcedure ) )
        return "NotDefinable";
      else
      if ( !IsProcedureFileCreated( theProcedure ) )
        return "NotDefinable";
      else {
        XElement aProcedure = XhtmlDocumentProvider.LoadDocument( "Data\\Procedures\\Text\\" + theProcedure.Attribute( "File" ).Value + ".xhtml" );
        return GetIllustrationStatus( aProcedure );
        }

      }

    // GetProcedureItemsDocumentItemIllustrationStatusHelpText

    private string GetProcedureItemsDocumentItemIllustrationStatusHelpText( XElement theProcedure ) {

      if ( !IsProcedureFileSpecified( theProcedure ) )
        return "Dateiname für Praxisanleitung ist nicht definiert.";
      else
      if ( !IsProcedureFileCreated( theProcedure ) )
        return "Datei '" + GetProcedureFileName( theProcedure ) + "' für Praxisanleitung existiert nicht.";
      else {
        XElement aProcedure = XhtmlDocumentProvider.LoadDocument( "Data\\Procedures\\Text\\" + theProcedure.Attribute( "File" ).Value + ".xhtml" );
        return GetIllustrationStatusHelpTextString( aProcedure );
        }

      }

    // IsProcedureFileFinished

    private bool IsProcedureFileFinished( XElement theProcedure ) {
      // Finished means no span in the XHTML namespace has exactly the text 'xx'; a single such
      // span is enough to make the file at best 'incomplete'.
      return ( theProcedure.Descendants( XhtmlDocumentProvider.XhtmlNamespace + "span" ).Where( aSpan => aSpan.Value == "xx" ).Count() == 0 ) ? true : false;
      }

    // IsProcedureFileWritten

    private bool IsProcedureFileWritten( XElement theProcedure ) {
      int aNumberOfSpans = theProcedure.Descendants( XhtmlDocumentProvider.XhtmlNamespace + "span" ).Count();
      int aNumberOfMissinSpans = theProcedure.Descendants( XhtmlDocumentProvider.XhtmlNamespace + "span" ).Where( aSpan => aSpan.Value == "xx" ).Count();
      int aNumberOfFoundSpans = aNumberOfSpans - aNumberOfMissinSpans;
      // Not written when no span has real content or more than two are still 'xx'. Example: 10
      // spans with 3 'xx' fails the second test, giving 'in work'. 10 spans with 2 'xx' passes
      // here but fails IsProcedureFileFinished, giving 'incomplete'.
      if ( aNumberOfFoundSpans == 0 ) return false;
      if ( aNumberOfMissinSpans > 2 ) return false;
      return true;
      }

    // IsProcedureFileCreated

    private bool IsProcedureFileCreated( XElement theProcedure ) {
      return new FileInfo( "Data\\Procedures\\Text\\" + GetProcedureFileName( theProcedure ) ).Exists;
      }

    // GetProcedureFileName

    string GetProcedureFileName( XElement theProcedure ) {
      return theProcedure.Attribute( "File" ).Value + ".xhtml";
      }

    // IsProcedureFileSpecified

    private bool IsProcedureFileSpecified( XElement theProcedure ) {
      if ( theProcedure.Attribute( "File" ) != null ) return true;
      return false;
      }

    // GetIllustrationStatus

    private string GetIllustrationStatus( XElement theProcedure ) {

      // Only tables whose class is exactly 'Sequence' or 'TwoAidmanSequence' count as step
      // sequences; GetIllustrationStatusHelpTextString repeats this filter, and the two must stay
      // identical.
      List<XElement> aSequenceTableList = theProcedure.Descendants( XhtmlDocumentProvider.XhtmlNamespace + "table" ).Where( aTable => aTable.Attribute( "class" ) != null && ( aTable.Attribute( "class" ).Value == "Sequence" || aTable.Attribute( "class" ).Value == "TwoAidmanSequence" ) ).ToList();

      // Order matters: IsIllustrationStatusOmitted is true for an empty list, so NotApplicable
      // must be tested first, and omitted and not-ready markers then win over any image counts.
      if ( IsIllustrationStatusNotApplicable( aSequenceTableList ) )
        return "NotApplicable";
      else
      if ( IsIllustrationStatusOmitted( aSequenceTableList ) )
        return "Omitted";
      else
      if ( IsIllustrationStatusNotReady( aSequenceTableList ) )
        return "NotReady";
      else {
        IllustrationStatusParameters anIllustrationStatusParameters = GetIllustrationStatusParameters( aSequenceTableList );
        // With 10 steps: 0 images gives NoStepImages; 7 images plus 3 unimageable gives
        // AllPossibleStepImages; 10 images gives AllStepImages; 4 is below 5.0, giving
        // LessStepImages; 5 or more gives NotAllStepImages. Dividing by 2.0 keeps odd totals
        // exact: with 5 steps, 2 images is less and 3 is not.
        if ( anIllustrationStatusParameters.NumberOfIllustrationStepImages == 0 )
          return "NoStepImages";
        else
        if ( anIllustrationStatusParameters.NumberOfUnimageableSteps > 0 && anIllustrationStatusParameters.NumberOfIllustrationStepImages + anIllustrationStatusParameters.NumberOfUnimageableSteps == anIllustrationStatusParameters.NumberOfIllustrationSteps )
          return "AllPossibleStepImages";
        else
        if ( anIllustrationStatusParameters.NumberOfIllustrationStepImages == anIllustrationStatusParameters.NumberOfIllustrationSteps )
          return "AllStepImages";
        else
        if ( anIllustrationStatusParameters.NumberOfIllustrationStepImages < anIllustrationStatusParameters.NumberOfIllustrationSteps / 2.0 )
          return "LessStepImages";
        else
        if ( anIllustrationStatusParameters.NumberOfIllustrationStepImages >= anIllustrationStatusParameters.NumberOfIllustrationSteps / 2.0 )
          return "NotAllStepImages";
        else
          throw new ArgumentOutOfRangeException( "Determine illustration status from procedure '" + theProcedure.Descendants( XhtmlDocumentProvider.XhtmlNamespace + "title" ).Single().Value + "' failed." );
        }

      }

    // GetIllustrationStatusHelpTextString

    private string GetIllustrationStatusHelpTextString( XElement theProcedure ) {

      List<XElement> aSequenceTableList = theProcedure.Descendants( XhtmlDocumentProvider.XhtmlNamespace + "table" ).Where( aTable => aTable.Attribute( "class" ) != null && ( aTable.Attribute( "class" ).Value == "Sequence" || aTable.Attribute( "class" ).Value == "TwoAidmanSequence" ) ).ToList();

      if ( IsIllustrationStatusNotApplicable( aSequenceTableList ) )
        return "Bebilderungsstatus: nicht anwendbar, die Praxisanleitung enthält keine Schritt bei Schritt Sequenz.";
      else
      if ( IsIllustrationStatusOmitted( aSequenceTableList ) )
        return "Bebilderungsstatus: überspringen, die Schritt bei Schritt Sequenz der Praxisanleitung ist mit 'omitted' gekennzeichnet.";
      else {
        // Counts are gathered before the not-ready test here, unlike GetIllustrationStatus,
        // because the not-ready text reports them. Unimageable steps are not considered, so an
        // 'AllPossibleStepImages' procedure is described as partly illustrated.
        IllustrationStatusParameters anIllustrationStatusParameters = GetIllustrationStatusParameters( aSequenceTableList );
        if ( IsIllustrationStatusNotReady( aSequenceTableList ) )
          return "Bebilderungsstatus: in Arbeit, die Schritt bei Schritt Sequenz der Praxisanleitung ist mit 'not-ready' gekennzeichnet. " + anIllustrationStatusParameters.NumberOfIllustrationStepImages.ToString() + "'D der " + anIllustrationStatusParameters.NumberOfIllustrationSteps.ToString() + "'D Schritte bereits mit Grafik, etc. visualisiert.";
        else
        if ( anIllustrationStatusParameters.NumberOfIllustrationStepImages == 0 )
          return "Bebilderungsstatus: offen, keiner der " + anIllustrationStatusParameters.NumberOfIllustrationSteps.ToString() + "'D Schritte der Schritt bei Schritt Sequenz der Praxisanleitung ist bebildert.";
        else
        if ( anIllustrationStatusParameters.NumberOfIllustrationSteps == anIllustrationStatusParameters.NumberOfIllustrationStepImages )
          return "Bebilderungsstatus: vollständig, alle " + anIllustrationStatusParameters.NumberOfIllustrationSteps.ToString() + "'D Schritte der Schritt bei Schritt Sequenz der Praxisanleitung sind bebildert.";
        else
        if ( anIllustrationStatusParameters.NumberOfIllustrationSteps > anIllustrationStatusParameters.NumberOfIllustrationStepImages )
          return "Bebilderungsstatus: teilweise, " + anIllustrationStatusParameters.NumberOfIllustrationStepImages.ToString() + "'D der " + anIllustrationStatusParameters.NumberOfIllustrationSteps.ToString() + "'D Schritte der Schritt bei Schritt Sequenz der Praxisanleitung sind bebildert.";
        else
          throw new ArgumentOutOfRangeException( "Determine illustration status help text string from procedure '" + theProcedure.Descendants( XhtmlDocumentProvider.XhtmlNamespace + "title" ).Single().Value + "' failed." );
        }

      }

    // IsIllustrationStatusNotApplicable

    private bool IsIllustrationStatusNotApplicable( IList<XElement> theSequenceTables ) {
      return theSequenceTables.Count == 0 ? true : false;
      }

    // IsIllustrationStatusOmitted

    private bool IsIllustrationStatusOmitted( IList<XElement> theSequenceTables ) {

      // Omitted only if every table carries data-illustrationstatus 'omitted'; one unmarked table
      // returns false.
      foreach ( XElement aSequenceTable in theSequenceTables ) {
        if ( aSequenceTable.Attribute( "data-illustrationstatus" ) == null || aSequenceTable.Attribute( "data-illustrationstatus" ).Value != "omitted" ) return false;
        }
      return true;

      }

    // IsIllustrationStatusNotReady

    private bool IsIllustrationStatusNotReady( IList<XElement> theSequenceTables ) {

      // A single table marked 'not-ready' is enough for the whole procedure.
      foreach ( XElement aSequenceTable in theSequenceTables ) {
        if ( aSequenceTable.Attribute( "data-illustrationstatus" ) != null && aSequenceTable.Attribute( "data-illustrationstatus" ).Value == "not-ready" ) return true;
        }
      return false;

      }

    // GetIllustrationStatusParameters

    private IllustrationStatusParameters GetIllustrationStatusParameters( IList<XElement> theSequenceTables ) {
      // Totals are summed over all sequence tables, and steps are counted per img element rather
      // than per row.
      var anIllustrationStatusParameters = new IllustrationStatusParameters() { NumberOfIllustrationSteps = 0, NumberOfIllustrationStepImages = 0, NumberOfUnimageableSteps = 0 };

      foreach ( XElement aSequenceTable in theSequenceTables ) {
        // Only tr elements directly under the table are read, and each must have at least two td
        // children or ElementAt(1) throws; images anywhere inside that second cell count.
        var aStepImages = aSequenceTable.Elements( XhtmlDocumentProvider.XhtmlNamespace + "tr" ).SelectMany( aTr => aTr.Elements( XhtmlDocumentProvider.XhtmlNamespace + "td" ).ElementAt( 1 ).Descendants( XhtmlDocumentProvider.XhtmlNamespace + "img" ) );
        anIllustrationStatusParameters.NumberOfIllustrationSteps += aStepImages.Count();
        // An img whose src is 'xx' is a step still lacking its picture, and every img needs a src
        // attribute or Value throws. Example: srcs 'a.png', 'xx', 'b.png' give 3 steps and 2
        // images.
        anIllustrationStatusParameters.NumberOfIllustrationStepImages += aStepImages.Where( aImg => aImg.Attribute( "src" ).Value != "xx" ).Count();
        // Unimageable steps are imgs marked data-imagestatus 'NotApplicable', counted regardless
        // of their src.
        anIllustrationStatusParameters.NumberOfUnimageableSteps += aStepImages.Where( aImg => aImg.Attribute( "data-imagestatus" ) != null && aImg.Attribute( "data-imagestatus" ).Value == "NotApplicable" ).Count();
        }

      return anIllustrationStatusParameters;
      }

    // IllustrationStatusParameters

    private struct IllustrationStatusParameters {
      /// <summary>
      /// Value type returned by copy, holding only the totals that the status and help text methods
      /// compare.
      /// </summary>
      public int NumberOfIllustrationSteps;
      public int NumberOfUnimageableSteps;
      public int NumberOfIllustrationStepImages;
      }

    #endregion

    }
  }
