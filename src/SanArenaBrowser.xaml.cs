/*
 * A WPF user control around a FlowDocumentScrollViewer that a host drives through Navigate, Print,
 * SaveXps and SavePdf. Every Navigate overload ends by replacing the viewer's Document, whether
 * parsed from DocumentServer XAML, produced by an XSLT over data, or built in code as an error
 * page. Printing and both saves paginate a parsed copy of the shown document sized to the target
 * page. Two bubbling routed events tell the host when the full-view toggle changes and when an
 * external link is clicked.
 */
using System;
using System.IO;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Navigation;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Xsl;
using Microsoft.Win32;

namespace TorneNex.SymeLix
{
  /// <summary>
  /// Interaction logic for SanArenaBrowser.xaml: shows one FlowDocument, prints and saves it.
  /// </summary>
  public partial class SanArenaBrowser : UserControl
  {
    /// <summary>
    /// Only used as the old and new values of ViewModeChanged.
    /// </summary>
    public enum SanArenaBrowserViewMode { Normal, Full }

    public static readonly RoutedEvent ViewModeChangedEvent=EventManager.RegisterRoutedEvent("ViewModeChanged",RoutingStrategy.Bubble,
                                                                                            typeof(RoutedPropertyChangedEventHandler<SanArenaBrowserViewMode>),typeof(SanArenaBrowser));

    public static readonly RoutedEvent ExternalLinkClickedEvent=EventManager.RegisterRoutedEvent("ExternalLinkClicked",RoutingStrategy.Bubble,
                                                                                                typeof(RoutedPropertyChangedEventHandler<String>),typeof(SanArenaBrowser));

    // Creation
    public SanArenaBrowser()
    {
      InitializeComponent();

      // Registered once on the viewer, so hyperlinks in any document shown later bubble their
      // RequestNavigate here without rewiring.
      myFlowDocumentScrollViewer.AddHandler(Hyperlink.RequestNavigateEvent,new RequestNavigateEventHandler(myFlowDocumentScrollViewer_RequestNavigate));
    }

    public event RoutedPropertyChangedEventHandler<SanArenaBrowserViewMode> ViewModeChanged
    {
      add { AddHandler(ViewModeChangedEvent,value); }
      remove { RemoveHandler(ViewModeChangedEvent,value); }
    }

    /// <summary>
    /// Raised with the link as NewValue (OldValue null) when a hyperlink holding "/ExternalLink/" is clicked.
    /// </summary>
    public event RoutedPropertyChangedEventHandler<String> ExternalLinkClicked
    {
      add { AddHandler(ExternalLinkClickedEvent,value); }
      remove { RemoveHandler(ExternalLinkClickedEvent,value); }
    }

    public void Initialize(String theName)
    {
      // For name "Basics" this loads Data\Documents\CoverPages\CoverPage-Basics.xaml as it stands.
      Navigate("XamlFilePath::Data\\Documents\\CoverPages\\CoverPage-"+theName+".xaml");
    }

    public void Navigate(String theUniformDocumentIdentifier)
    {
      // The XElement is written to text and parsed again by WPF; a root other than FlowDocument
      // fails the cast in ShowDocument.
      ShowDocument(DocumentServer.GetDocument(theUniformDocumentIdentifier).ToString());
    }

    public void Navigate(String theKind,Exception theException)
    {
      FlowDocument aDocument=new FlowDocument();
      Paragraph aHeadLine=new Paragraph(new Run(theKind));
      // TryFindResource gives null when no HeadLine1Style is found, leaving the headline with the
      // default look.
      aHeadLine.Style=TryFindResource("HeadLine1Style") as Style;

      aDocument.Blocks.Add(aHeadLine);
      // Exception.ToString carries type, message, inner exceptions and stack trace.
      aDocument.Blocks.Add(new Paragraph(new Run(theException.ToString())));

      myFlowDocumentScrollViewer.Document=aDocument;
    }

    /// <summary>
    /// Shows the data as XAML, transformed by the XSLT first where one is given.
    /// </summary>
    public void Navigate(String theKind,XElement theData,FileInfo theXslt)
    {
      if(theXslt==null)
      {
        // Without XSLT the data itself must be FlowDocument XAML.
        ShowDocument(theData.ToString());
        return;
      }

      XslCompiledTransform aTransform=new XslCompiledTransform();
      // The stylesheet is loaded and compiled again on every call.
      aTransform.Load(theXslt.FullName);

      StringWriter aXamlWriter=new StringWriter();
      // No argument list is passed, so the stylesheet's parameters keep their defaults; its output
      // must be a FlowDocument.
      using(XmlReader aDataReader=theData.CreateReader())
        aTransform.Transform(aDataReader,null,aXamlWriter);

      ShowDocument(aXamlWriter.ToString());
    }

    public void Print()
    {
      PrintDialog aPrintDialog=new PrintDialog();

      // ShowDialog returns a nullable bool, so cancel and null both skip printing.
      if(aPrintDialog.ShowDialog()==true)
        PrintDocument(aPrintDialog);
    }

    public void SaveXps()
    {
      SaveFileDialog aSaveFileDialog=new SaveFileDialog();
      aSaveFileDialog.Filter="XPS-Dokument (*.xps)|*.xps";
      aSaveFileDialog.DefaultExt=".xps";

      if(aSaveFileDialog.ShowDialog()!=true)
        return;

      // The dialog has confirmed overwriting; an old package would otherwise keep its parts.
      if(File.Exists(aSaveFileDialog.FileName))
        File.Delete(aSaveFileDialog.FileName);

      // Leaving the using block closes the package, which completes the file.
      using(XpsDocument aXpsDocument=new XpsDocument(aSaveFileDialog.FileName,FileAccess.ReadWrite))
      {
        XpsDocumentWriter aXpsDocumentWriter=XpsDocument.CreateXpsDocumentWriter(aXpsDocument);
        // A4 at 96 dots per inch.
        aXpsDocumentWriter.Write(GetPrintDocumentPaginator(793.7,1122.5));
      }
    }

    public void SavePdf()
    {
      using(LocalPrintServer aPrintServer=new LocalPrintServer())
      {
        // The PDF printer asks for the file name itself.
        PrintDialog aPrintDialog=new PrintDialog();
        // No dialog is shown: the PrintDialog only carries this queue and its ticket into
        // PrintDocument.
        aPrintDialog.PrintQueue=aPrintServer.GetPrintQueue("Microsoft Print to PDF");
        // With the queue's default ticket the printable area, and so the page size, comes from the
        // PDF printer's defaults.
        aPrintDialog.PrintTicket=aPrintDialog.PrintQueue.DefaultPrintTicket;

        PrintDocument(aPrintDialog);
      }
    }

    // Implementation
    private void ShowDocument(String theXaml)
    {
      myFlowDocumentScrollViewer.Document=(FlowDocument)XamlReader.Parse(theXaml);
    }

    private void PrintDocument(PrintDialog thePrintDialog)
    {
      // "DocumentsStudio" is the job description shown in the print queue.
      thePrintDialog.PrintDocument(GetPrintDocumentPaginator(thePrintDialog.PrintableAreaWidth,thePrintDialog.PrintableAreaHeight),"DocumentsStudio");
    }

    /// <summary>
    /// Paginates a copy of the shown document, so paging for print leaves the viewer's document as it is.
    /// </summary>
    private DocumentPaginator GetPrintDocumentPaginator(Double theWidth,Double theHeight)
    {
      FlowDocument aDocument=(FlowDocument)XamlReader.Parse(XamlWriter.Save(myFlowDocumentScrollViewer.Document));
      aDocument.PageWidth=theWidth;
      aDocument.PageHeight=theHeight;
      // A column as wide as the page keeps the text in one column; FlowDocument otherwise splits a
      // wide page into several.
      aDocument.ColumnWidth=theWidth;

      return ((IDocumentPaginatorSource)aDocument).DocumentPaginator;
    }

    private void myFullViewToggleButton_Checked(Object theSender,RoutedEventArgs theEventArguments)
    {
      // OldValue Normal, NewValue Full; Unchecked below sends the reverse.
      RaiseEvent(new RoutedPropertyChangedEventArgs<SanArenaBrowserViewMode>(SanArenaBrowserViewMode.Normal,SanArenaBrowserViewMode.Full,ViewModeChangedEvent));
    }

    private void myFullViewToggleButton_Unchecked(Object theSender,RoutedEventArgs theEventArguments)
    {
      RaiseEvent(new RoutedPropertyChangedEventArgs<SanArenaBrowserViewMode>(SanArenaBrowserViewMode.Full,SanArenaBrowserViewMode.Normal,ViewModeChangedEvent));
    }

    private void myFlowDocumentScrollViewer_RequestNavigate(Object theSender,RequestNavigateEventArgs theEventArguments)
    {
      // Other links are left to WPF, which ignores them outside a navigation host.
      if(theEventArguments.Uri==null||!theEventArguments.Uri.OriginalString.Contains("/ExternalLink/"))
        return;

      // Marked handled before the event is raised, so WPF does not also try to follow the link.
      theEventArguments.Handled=true;
      RaiseEvent(new RoutedPropertyChangedEventArgs<String>(null,theEventArguments.Uri.OriginalString,ExternalLinkClickedEvent));
    }
  }
}
