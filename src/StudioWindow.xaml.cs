/*
 * Main studio window that loads medical record data and then places itself on a monitor named by
 * the command line. It shows the Data menu for administrator editions, binds a screen tree and a
 * printer tree to XML documents from DocumentsTreeProvider, and starts the browser and a data file
 * watcher. Selecting a screen tree item builds a TopicGenerator and navigates the browser to the
 * chosen topic. In the printer tree, checking an item writes IsSelected attributes down the XML
 * subtree. The create button hands every selected element to a BackgroundWorker, which reports
 * progress into two status text blocks, and the finished XElement is shown as a FlowDocument.
 * Expand and collapse work by writing IsExpanded attributes on the XML elements themselves.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Drawing;
using Screen=System.Windows.Forms.Screen;
using System.Xml;
using System.Xml.Linq;
using System.ComponentModel;
using System.IO;

namespace TorneNex.SymeLix
{
  using XmlElement= System.Xml.XmlElement;

  /// <summary>
  /// Interaction logic for StudioWindow.xaml
  /// </summary>
  public partial class StudioWindow : Window
  {
    /// <summary>
    /// Null until Initialize runs; InitializeFileWatcher disposes the current instance before
    /// replacing it, so at most one watcher created here stays undisposed.
    /// </summary>
    DataFilesWatcher myDataFilesWatcher=null;
    /// <summary>
    /// Holds only the worker from the most recent create click; a new one is built for each run.
    /// </summary>
    BackgroundWorker myDocumentCreatorBackgroundWorker=null;

    public StudioWindow()
    {
      // Must come first, because Initialize uses named XAML elements such as the browser and both
      // tree views.
      InitializeComponent();
      
      Initialize();
    }

    public void HandleException(Exception theException)
    {
      // Shows the exception by navigating the browser to its "Exception" view with the exception
      // object.
      myViewSanArenaBrowser.Navigate("Exception",theException);
    }

    private void myFilePrintMenuItem_Click(Object theSender, RoutedEventArgs theEventArguments)
    {
      myViewSanArenaBrowser.Print();
    }

    private void myFileSavePdfMenuItem_Click(Object theSender, RoutedEventArgs theEventArguments)
    {
      myViewSanArenaBrowser.SavePdf();
    }

    private void myFileSaveXpsMenuItem_Click(Object theSender, RoutedEventArgs theEventArguments)
    {
      myViewSanArenaBrowser.SaveXps();
    }

    private void myFileExitMenuItem_Click(Object theSender, RoutedEventArgs theEventArguments)
    {
      Application.Current.Shutdown();
    }

    private void myDataReloadMenuItem_Click(Object theSender, RoutedEventArgs theEventArguments)
    {
      // Callout: deliberately synchronous reloading with busy cursor prohibits pitfalls of asynchronous reloading
      // Callout: deliberately catching exceptions only during startup not reload
      Mouse.OverrideCursor=Cursors.Wait;

      // Medical records are reloaded before both trees are rebound to new XmlDataProviders, then
      // the other providers are reloaded, the changed-file notice is cleared and the watcher is
      // replaced. The finally block restores the cursor even when a step throws, and the exception
      // still propagates.
      try
      {
        MedicalRecordProvider.Instance.ReloadData();

        InitializeScreenSelectionTreeView();
        InitializePrinterSelectionTreeView();
        
        SupplementProvider.Instance.ReloadData();
        StressFactorsProvider.Instance.ReloadData();
        SanTrainingProvider.Instance.ReloadData();

        ReinitializeDataFileChangedStackPanel();
        // Builds a new watcher after reloading, replacing the reference held in myDataFilesWatcher.
        InitializeFileWatcher();
      }
      finally
      {
        Mouse.OverrideCursor=null;
      }
    }

    private void ReinitializeDataFileChangedStackPanel()
    {
      // Hides the changed-file notice and empties its list, so only changes seen after the reload
      // are offered again.
      myDataFileChangedStackPanel.Visibility=Visibility.Hidden;
      myDataFileChangedComboBox.Items.Clear();
    }

    private void myHelpImpressumMenuItem_Click(Object theSender, RoutedEventArgs theEventArguments)
    {
      // Uses the same "prefix::path" identifier form that NavigateIndexItem builds for XHTML
      // documents.
      String aSpecificPath="XhtmlFilePath::"+"Data\\Documents\\Text\\Impressum.xhtml";
      
      myViewSanArenaBrowser.Navigate(aSpecificPath);
    }

    private void mySanArenaBrowserUserControl_ViewModeChanged(object sender,RoutedPropertyChangedEventArgs<SanArenaBrowser.SanArenaBrowserViewMode> theEventArguments)
    {
      // Full mode squeezes columns 0 and 1 to zero pixels so column 2 takes the whole width. Any
      // other mode restores 1 star, 3 pixels and 1 star, which gives two equal halves around a
      // 3-pixel column.
      if(theEventArguments.NewValue==SanArenaBrowser.SanArenaBrowserViewMode.Full)
      {
        myWorkPlaneGrid.ColumnDefinitions[0].Width=new GridLength(0,GridUnitType.Pixel);
        myWorkPlaneGrid.ColumnDefinitions[1].Width=new GridLength(0,GridUnitType.Pixel);
        myWorkPlaneGrid.ColumnDefinitions[2].Width=new GridLength(1,GridUnitType.Star);
      }
      else
      {
        myWorkPlaneGrid.ColumnDefinitions[0].Width=new GridLength(1,GridUnitType.Star);
        myWorkPlaneGrid.ColumnDefinitions[1].Width=new GridLength(3,GridUnitType.Pixel);
        myWorkPlaneGrid.ColumnDefinitions[2].Width=new GridLength(1,GridUnitType.Star);
      }
    }

    private void mySanArenaBrowserUserControl_ExternalLinkClicked(object sender,RoutedPropertyChangedEventArgs<String> theEventArguments)
    {
      // Removes every occurrence of "/ExternalLink/"; for example "/ExternalLink/abc" becomes
      // "abc" before it is passed on.
      String aExternalLinkUniformDocumentIdentifier=theEventArguments.NewValue.Replace("/ExternalLink/","");
      
      ExternalLinkProvider.Navigate(aExternalLinkUniformDocumentIdentifier);
    }

    private void Initialize()
    {
      // Data is loaded first, and the window, edition, trees, browser and watcher are set up in
      // that order. An exception from any step escapes the constructor.
      MedicalRecordProvider.Instance.LoadData();

      InitializeWindow();
      InitializeEdition();
      InitializeScreenSelectionTreeView();
      InitializePrinterSelectionTreeView();     
      InitializeBrowser();
      InitializeFileWatcher();
    }

    private void StudioWindow_Loaded(object sender,RoutedEventArgs e)
    {
      // Maximizing on Loaded happens after InitializeWindow has placed the window, so the window
      // maximizes on the monitor picked there.
      WindowState=WindowState.Maximized;
    }

    private void InitializeWindow()
    {
      // Callout: deliberately no actual window size specifications, as they work against automatic application of Windows maximize function on startup for flat screen mode
      String aMonitor=StudioApplication.Monitor;

      // Without a /Monitor value the window keeps its XAML placement; otherwise it covers that
      // monitor's working area.
      if(aMonitor!=null)
      {
        Rectangle aCustomerSpecifiedWorkingArea=GetCustomerSpecifiedWorkingArea(aMonitor);

        Left=aCustomerSpecifiedWorkingArea.Left;
        Top=aCustomerSpecifiedWorkingArea.Top;

        Width=aCustomerSpecifiedWorkingArea.Width;
        Height=aCustomerSpecifiedWorkingArea.Height;
      }
    }

    private Rectangle GetCustomerSpecifiedWorkingArea(String theMonitor)
    {
      // The areas are collected before the name is checked. The check is case-sensitive, so "Left"
      // throws ArgumentOutOfRangeException just like "top".
      Dictionary<String,Rectangle> aWorkingAreas=FindAllSystemWorkingAreas();

      if(theMonitor!="left"&&theMonitor!="middle"&&theMonitor!="right")
        throw new ArgumentOutOfRangeException("Commandline argument /Monitor value '"+theMonitor+"' out of range: expected { 'left', 'middle', 'right' }.");

      return FindCustomerSpecifiedWorkingArea(aWorkingAreas,theMonitor);
    }

    private Dictionary<String,Rectangle> FindAllSystemWorkingAreas()
    {
      Dictionary<String,Rectangle> aWorkingAreas=new Dictionary<String,Rectangle>();

      // Each screen is classified by the sign of its working area's left edge: negative means
      // left, zero means middle and positive means right. A later screen with the same sign
      // overwrites an earlier one. For example, screens starting at x=1920 and x=3840 both map to
      // "right", and 3840 is kept.
      foreach(Screen aScreen in Screen.AllScreens)
      {
        if(aScreen.WorkingArea.Left<0)
          aWorkingAreas["left"]=aScreen.WorkingArea;

        if(aScreen.WorkingArea.Left==0)
          aWorkingAreas["middle"]=aScreen.WorkingArea;

        if(aScreen.WorkingArea.Left>0)
          aWorkingAreas["right"]=aScreen.WorkingArea;
      }

      return aWorkingAreas;
    }

    private Rectangle FindCustomerSpecifiedWorkingArea(Dictionary<String,Rectangle> theWorkingAreas,String theMonitor)
    {
      // Throws when no screen falls on the requested side, for example "left" when every screen
      // starts at x>=0.
      if(theWorkingAreas.ContainsKey(theMonitor))
        return theWorkingAreas[theMonitor];
      else
        throw new ArgumentOutOfRangeException("Commandline argument /Monitor value '"+theMonitor+"' out of range: no such monitor found.");
    }

    private void InitializeEdition()
    {
      // no application settings for studio, because without the administrator studio we have nothing

      XElement aConfiguration=XElement.Load("Configuration.xml");
      
      // Configuration.xml is read relative to the current directory. A missing file or a missing
      // Edition element throws. The Data menu is made visible only when the Edition text starts
      // with "Administrator".
      if(aConfiguration.Element("Edition").Value.StartsWith("Administrator"))
        myDataMenuItem.Visibility=Visibility.Visible;
    }
      
    private void InitializeScreenSelectionTreeView()
    {
      // A new provider is built on each call, so a rebind after a reload uses whatever ScreenTree
      // returns at that moment. The XPath "Documents" makes the root Documents element the single
      // top item, which Items[0] relies on in expand and collapse.
      XmlDataProvider aXmlDataProvider=new XmlDataProvider()
      {
        Document=DocumentsTreeProvider.ScreenTree,
        XPath="Documents"
      };
      
      myScreenSelectionTreeView.SetBinding(ItemsControl.ItemsSourceProperty,new Binding()
      {
        Source=aXmlDataProvider
      });
    }

    private void InitializePrinterSelectionTreeView()
    {
      // Same binding as the screen tree but over PrinterTree. The refresh button also calls this
      // to rebind the printer tree.
      XmlDataProvider aXmlDataProvider=new XmlDataProvider()
      {
        Document=DocumentsTreeProvider.PrinterTree,
        XPath="Documents"
      };
      
      myPrinterSelectionTreeView.SetBinding(ItemsControl.ItemsSourceProperty,new Binding()
      {
        Source=aXmlDataProvider
      });
    }
    
    private void InitializeBrowser()
    {
      myViewSanArenaBrowser.Initialize("DocumentsStudio");
    }

    private void InitializeFileWatcher()
    {
      // Disposing before replacing keeps repeated reloads from leaving earlier watchers running.
      if(myDataFilesWatcher!=null) myDataFilesWatcher.Dispose();
      myDataFilesWatcher=new DataFilesWatcher(myStudioWindow);
    }

    /// <summary>
    /// The same handler receives selection and key events. For a KeyUp it continues only on the Up
    /// or Down arrow, so other keys do not trigger navigation again.
    /// </summary>
    private void myScreenSelectionTreeView_ItemSelected(object sender,RoutedEventArgs theEventArguments)
    {
      // Mark: ignore certain key strokes
      if(theEventArguments.RoutedEvent.Name=="KeyUp")
      {
        KeyEventArgs aKeyEventArguments=theEventArguments as KeyEventArgs;

        if(aKeyEventArguments.Key!=Key.Up&&aKeyEventArguments.Key!=Key.Down)
          return;
      }

      DealScreenSelectionTreeViewIndexItem(myScreenSelectionTreeView.SelectedItem as XmlElement);
    }

    private void myScreenSelectionExpandAllButton_Click(object sender, RoutedEventArgs e)
    {
      // Mark: expand all selection index items
      Mouse.OverrideCursor=Cursors.Wait;

      // Items[0] is the root Documents element bound through the XPath above.
      ExpandAll(myScreenSelectionTreeView.Items[0] as XmlElement);

      Mouse.OverrideCursor=null;
    }

    private void myScreenSelectionCollapseAllButton_Click(object sender, RoutedEventArgs e)
    {
      // Mark: collapse all selection index items
      Mouse.OverrideCursor=Cursors.Wait;

      CollapseAll(myScreenSelectionTreeView.Items[0] as XmlElement);

      Mouse.OverrideCursor=null;
    }

    private void DealScreenSelectionTreeViewIndexItem(XmlElement theIndexItem)
    {
      // Nothing is navigated when the generator reports no topic for the selected element.
      TopicGenerator aGenerator=new TopicGenerator(theIndexItem);
      
      if(!aGenerator.HasTopic)
        return;

      NavigateIndexItem(aGenerator);
    }

    /// <summary>
    /// The navigation path is chosen by DataGeneratorTransformerName. A name matching none of the
    /// three checked values navigates nowhere.
    /// </summary>
    private void NavigateIndexItem(TopicGenerator theGenerator)
    {
      // Deliberately moved from Browser to Studio, as browser does not known about generator class and other related classes
      if(theGenerator.HasTopicDataGenerator)
      {
        // Passes the prefix together with the information data and list XSLT that
        // InformationProvider finds by item type and title.
        if(theGenerator.DataGeneratorTransformerName=="InformationProvider")
          myViewSanArenaBrowser.Navigate(theGenerator.UniformDocumentIdentifierPrefix,
                                         InformationProvider.Instance.GetInformationDataByTitle(theGenerator.DataGeneratorTransformerItemType,
                                                                                                theGenerator.DataGeneratorTransformerItemTitle),
                                         InformationProvider.Instance.GetListXsltFileInfoByTitle(theGenerator.DataGeneratorTransformerItemType,
                                                                                                 theGenerator.DataGeneratorTransformerItemTitle));

        // Builds "prefix::section.SectionTopics"; for example, prefix "P" and section "S1" give
        // "P::S1.SectionTopics".
        if(theGenerator.DataGeneratorTransformerName=="SanTrainingProvider")
          myViewSanArenaBrowser.Navigate(theGenerator.UniformDocumentIdentifierPrefix+"::"+
                                         theGenerator.DataGeneratorTransformerSectionName+"."+ "SectionTopics");

        // Builds "prefix::path"; for example, prefix "XhtmlFilePath" and path "Data\\A.xhtml" give
        // "XhtmlFilePath::Data\\A.xhtml".
        if(theGenerator.DataGeneratorTransformerName=="XhtmlDocument")
          myViewSanArenaBrowser.Navigate(theGenerator.UniformDocumentIdentifierPrefix+"::"+
                                         theGenerator.DataGeneratorTransformerXhtmlFilePath);
      }
      else
      {
        // Topics without a data generator use the generator's complete identifier.
        myViewSanArenaBrowser.Navigate(theGenerator.UniformDocumentIdentifier);
      }
    }

    private void myPrinterSelectionTreeView_ItemCheckStatusChanged(object theSender,RoutedEventArgs theEventArguments)
    {
      Mouse.OverrideCursor=Cursors.Wait;

      // The checkbox Tag holds the XML element, and that element's current IsSelected value
      // decides whether its subtree is checked or unchecked.
      DealPrinterIndexItem(((CheckBox)theSender).Tag as XmlElement);

      Mouse.OverrideCursor=null;
    }

    private void myPrinterSelectionExpandAllButton_Click(object sender, RoutedEventArgs e)
    {
      // Mark: expand all selection index items
      Mouse.OverrideCursor=Cursors.Wait;

      ExpandAll(myPrinterSelectionTreeView.Items[0] as XmlElement);

      Mouse.OverrideCursor=null;
    }

    private void myPrinterSelectionCollapseAllButton_Click(object sender, RoutedEventArgs e)
    {
      // Mark: collapse all selection index items
      Mouse.OverrideCursor=Cursors.Wait;

      CollapseAll(myPrinterSelectionTreeView.Items[0] as XmlElement);

      Mouse.OverrideCursor=null;
    }

    private void myPrinterDocumentCreateButton_Click(object sender, RoutedEventArgs e)
    {
      // "//" searches the whole document, so every element with IsSelected='True' is taken in
      // document order. A checked chapter with two topics contributes three nodes, and the status
      // count includes all three.
      XmlNodeList aDocumentSelection=((XmlElement)myPrinterSelectionTreeView.Items[0]).SelectNodes("//*[@IsSelected = 'True']");
      
      myDocumentCreatorBackgroundWorker=GetDocumentCreatorBackgroundWorker();
      myDocumentCreatorBackgroundWorker.RunWorkerAsync(aDocumentSelection);
    }

    private void myPrinterSelectionRefreshButton_Click(object sender, RoutedEventArgs e)
    {
      // Callout: give presentation back to user
      Mouse.OverrideCursor=Cursors.Wait;

      myViewSanArenaBrowser.Navigate("XamlFilePath::Data\\Documents\\CoverPages\\CoverPage-DocumentsStudio.xaml");
      InitializePrinterSelectionTreeView();

      Mouse.OverrideCursor=null;
    }

    private BackgroundWorker GetDocumentCreatorBackgroundWorker()
    {
      // Progress is enabled and cancellation is off. DoWork runs on a pool thread, while
      // ProgressChanged and RunWorkerCompleted run on the thread that started the worker, here the
      // UI thread.
      BackgroundWorker aDocumentCreatorBackgroundWorker=new BackgroundWorker();
      aDocumentCreatorBackgroundWorker.WorkerReportsProgress=true;
      aDocumentCreatorBackgroundWorker.WorkerSupportsCancellation=false;
      aDocumentCreatorBackgroundWorker.DoWork+=new DoWorkEventHandler(myDocumentCreatorBackgroundWorker_DoWork);
      aDocumentCreatorBackgroundWorker.ProgressChanged+=new ProgressChangedEventHandler(myDocumentCreatorWorker_ProgressChanged);
      aDocumentCreatorBackgroundWorker.RunWorkerCompleted+=new RunWorkerCompletedEventHandler(myDocumentCreatorBackgroundWorker_ProgressCompleted);

      return aDocumentCreatorBackgroundWorker;
    }

    private void myDocumentCreatorBackgroundWorker_DoWork(object theSender, DoWorkEventArgs theEventArguments)
    {
      DataCreationController aCreationController=new DataCreationController(theSender as BackgroundWorker,theEventArguments);
      // A percentage of 0 with the selection count as user state is the start signal that
      // ProgressChanged looks for.
      aCreationController.Worker.ReportProgress(0,((XmlNodeList)theEventArguments.Argument).Count);

      // The created XElement becomes Result and is read in the completion handler.
      theEventArguments.Result=new ManualXamlDocumentCreator(aCreationController).Create(theEventArguments.Argument as XmlNodeList);
  }

    private void myDocumentCreatorWorker_ProgressChanged(object sender,ProgressChangedEventArgs theEventArguments)
    {
      // Percentage 0 means start: the handler sets the wait cursor and shows the element count.
      // Any other percentage expects CreatorProgressData as user state.
      if(theEventArguments.ProgressPercentage==0)
      {
        Mouse.OverrideCursor=Cursors.Wait;
        myPrinterStatusTextBlock.Text=String.Format("Dokument wird aus {0} ausgewählten Einzeldokumenten erstellt. Bitte etwas Geduld.",((int)theEventArguments.UserState).ToString());
      }
      else
      {
        myPrinterProgressTextBlock.Text=GetProgressText(theEventArguments.UserState as CreatorProgressData);
      }
    }

    private void myDocumentCreatorBackgroundWorker_ProgressCompleted(object sender, RunWorkerCompletedEventArgs theEventArguments)
    {
      // Both status lines are reset to a single space when the run ends.
      myPrinterStatusTextBlock.Text=" ";
      myPrinterProgressTextBlock.Text=" ";

      Mouse.OverrideCursor=null;

      // Result throws when DoWork ended in an exception or set Cancel on a failed topic, so the
      // resets above come first; the application's handler then shows the exception in the browser.
      myViewSanArenaBrowser.Navigate("FlowDocument",theEventArguments.Result as XElement,null);
    }

    private void DealPrinterIndexItem(XmlElement theIndexItem)
    {
      // Only the exact value "True" selects; any other value, including a missing attribute,
      // deselects the subtree.
      if(theIndexItem.GetAttribute("IsSelected")=="True")
      {
        ChangeIndexPrinterItemSelection(theIndexItem,true);
      }
      else
      {
        ChangeIndexPrinterItemSelection(theIndexItem,false);
      }
    }

    private void ChangeIndexPrinterItemSelection(XmlElement theIndexItem,Boolean theNewSelection)
    {
      // Only Documents, Chapter, Section and Topic elements get IsSelected written, and only when
      // the value changes. Boolean.ToString gives "True" or "False", which matches the 'True' test
      // in the create button's XPath. Other element children are not marked, but their descendants
      // are still visited.
      if(IsTreeViewElement(theIndexItem)&&theIndexItem.GetAttribute("IsSelected")!=theNewSelection.ToString())
        theIndexItem.SetAttribute("IsSelected",theNewSelection.ToString());
      
      if(theIndexItem.ChildNodes.Count==0)
        return;

      foreach(XmlNode aXmlNode in theIndexItem.ChildNodes)
      {
        // Callout: important
        if(aXmlNode.NodeType==XmlNodeType.Element)
          ChangeIndexPrinterItemSelection(aXmlNode as XmlElement,theNewSelection);
      }
    }

    private String GetProgressText(CreatorProgressData theProgressData)
    {
      // Returns the text between the first and second single quote of the Text element. For
      // example, "Topic 'Pulse' done" gives "Pulse". Text without a quote throws
      // IndexOutOfRangeException.
      return String.Format("- Dokument '{0}' bearbeiten.",
                           theProgressData.ProgressInformation.Element("Text").Value.Split(new char[]{'\''})[1]);
    }
    
    private void ExpandAll(XmlElement theItem)
    {
      // Unlike CollapseAll, this writes IsExpanded on every element, not only tree elements.
      theItem.SetAttribute("IsExpanded","True");
      
      foreach(XmlNode aItem in theItem.ChildNodes)
      { 
        // Callout: important
        if(aItem is XmlElement)
          ExpandAll(aItem as XmlElement);
      }
    }

    private void CollapseAll(XmlElement theItem)
    {
      // Documents and Chapter stay expanded while Section and Topic collapse, so after collapsing
      // the tree still shows its sections.
      if(IsTreeViewElement(theItem))
        theItem.SetAttribute("IsExpanded",GetCollapseAllExpandFlag(theItem).ToString());
      
      foreach(XmlNode aItem in theItem.ChildNodes)
      {
        // Callout: important
        if(aItem is XmlElement)
          CollapseAll(aItem as XmlElement);
      }
    }

    private Boolean GetCollapseAllExpandFlag(XmlElement theItem)
    {
      // Returns true only for Documents and Chapter, which are the levels that remain open after
      // CollapseAll.
      if(theItem.Name=="Documents")
        return true;
      
      if(theItem.Name=="Chapter")
        return true;
      
      return false;
    }

    private Boolean IsTreeViewElement(XmlElement theItem)
    {
      // These four element names are treated as tree nodes; every other element is skipped when
      // attributes are written.
      if(theItem.Name=="Documents")
        return true;
      
      if(theItem.Name=="Chapter")
        return true;
      
      if(theItem.Name=="Section")
        return true;

      if(theItem.Name=="Topic")
        return true;

      return false;
    }
  }
}
