/*
 * Renders one PNG clipart per distinct processing state found in the medical records.
 * CreateTaskArtefacts gets the sorted state strings from FindProcessings and opens the
 * 'Processings' register. For each state it builds a donut pictogram as XAML, adds a register
 * entry and converts the XAML to a PNG, then closes the register. Any exception, including the
 * wrapped one from FindProcessings, is reported with all inner messages and sets the controller's
 * Cancel flag, which Create returns inverted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;

namespace TorneNex.SymeLix
  {
  public class ProcessingClipartsCreator : ClipartCreator {

    // constructor

    public ProcessingClipartsCreator( DataCreationController theController )
      : base( theController ) {
      }

    // Create

    public bool Create() {
      ProtocolTaskStart( "Create Processing Cliparts" );
      CreateTaskArtefacts();
      ProtocolTaskStop( "Create Processing Cliparts" );
      return !Controller.WorkerEventArguments.Cancel;
      }

    // CreateTaskArtefacts

    private void CreateTaskArtefacts() {

      try {

        IList<string> aProcessingList = FindProcessings();

        // The register must be open before the AddToRegister calls in the loop; an exception in
        // the loop jumps to the catch without reaching CloseRegister.
        OpenRegister( "Processings" );

        // Both placeholders take the same count, since one clipart is made per processing.
        ProtocolMajorAction( string.Format( "- create {0}'D processing donut clipart files based on {0}'D processings", aProcessingList.Count.ToString() ) );

        foreach ( string aProcessing in aProcessingList ) {
          XElement aXamlData = GetProcessingXamlData( aProcessing );
          CreateClipartFile( aProcessing, aXamlData );
          }

        CloseRegister();
        }
      catch ( Exception anException ) {
        ProtocolNormalAction( string.Format( "- create processing cliparts files failed:{0}", ConcatenateExceptionMessages( anException ) ) );
        Controller.WorkerEventArguments.Cancel = true;
        }

      }

    // FindProcessings

    private IList<string> FindProcessings() {
      IList<string> aProcessingList;

      try {
        aProcessingList = new List<string>();

        ProtocolMajorAction( string.Format( "- find processing data based on {0}'D medical records", MedicalRecordProvider.Instance.Emergencys.Count().ToString() ) );

        foreach ( XElement aMedicalRecordDescriptionElement in MedicalRecordProvider.Instance.Emergencys ) {

          // Primary and secondary survey states of every record feed one list, de-duplicated by
          // exact string match.
          AddNotAlreadySetProcessing( aProcessingList, ProcessingClipartsCreatorBasics.FindPrimarySurveyState( aMedicalRecordDescriptionElement, "Anweisung" ) );
          AddNotAlreadySetProcessing( aProcessingList, ProcessingClipartsCreatorBasics.FindSecondarySurveyState( aMedicalRecordDescriptionElement, "Anweisung" ) );
          }

        // 'ABCDE' and '-----' are always included, so at least two cliparts are made even with no
        // records.
        AddMinMaxProcessing( aProcessingList );

        // Sorting with the default string comparer gives the files and register entries the same
        // order on every run.
        aProcessingList = aProcessingList.OrderBy( aProcessing => aProcessing ).ToList();
        }
      catch ( Exception anException ) {
        // Keeping the original as InnerException lets ConcatenateExceptionMessages report both
        // messages.
        throw new GarralioToolException( string.Format( "Find processing data based on medical records failed." ), anException );
        }

      return aProcessingList;
      }

    // AddNotAlreadySetProcessing

    private void AddNotAlreadySetProcessing( IList<string> theProcessings, string theSurvey ) {

      if ( !theProcessings.Contains( theSurvey ) ) theProcessings.Add( theSurvey );
      }

    // AddMinMaxProcessing

    private void AddMinMaxProcessing( IList<string> theProcessings ) {

      if ( !theProcessings.Contains( "ABCDE" ) ) theProcessings.Add( "ABCDE" );
      if ( !theProcessings.Contains( "-----" ) ) theProcessings.Add( "-----" );
      }

    // GetProcessingXamlData

    private XElement GetProcessingXamlData( string theProcessing ) {
      return AbcdeActionsDonutPictogram.CreateXamlTag( GetProcessingState( theProcessing ) );
      }

    // CreateClipartFile

    private void CreateClipartFile( string theProcessing, XElement theXamlData ) {
      string aFilePath = CreateClipartFilePath( theProcessing );

      ProtocolNormalAction( string.Format( "- create clipart file '{0}'", aFilePath ) );

      // Example for 'ABCDE': title 'Beurteilung ABCDE', key 'Processing::ABCDE', file name
      // 'Processing-ABCDE--100x100.png'.
      AddToRegister( string.Format( "Beurteilung {0}", theProcessing ), string.Format( "Processing::{0}", theProcessing ), Path.GetFileName( aFilePath ) );

      new ImageFactory().ConvertXamlToImageByStaThread( theXamlData, new FileInfo( aFilePath ), null, null, null, ImageConverter.ImageFormats.Png );
      }

    // GetProcessingState

    private IList<string> GetProcessingState( string theProcessing ) {
      return ProcessingClipartsCreatorBasics.ConvertSurveyState( theProcessing );
      }

    // CreateClipartFilePath

    private string CreateClipartFilePath( string theProcessing ) {
      // Resolved against the current directory, two levels up; the state string goes into the file
      // name unchanged.
      return Path.GetFullPath( string.Format( "..\\..\\Sf-Images\\Data\\Cliparts\\Images\\Processing-{0}--100x100.png", theProcessing ) );
      }

    }

  }
