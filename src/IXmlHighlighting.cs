namespace TorneNex.SymeLix
{
  /// <summary>
  /// Each method wraps one XML token kind for display. The light and dark notes name the shade
  /// meant for that token kind.
  /// </summary>
  public interface IXmlHighlighting
  {
    // light declaration
    // example: <?xml version="1.0"?>
    string GetColoredDeclaration(string theDeclaration);

    // light name
    // examples: <BINGO root="Documents">, <xsl:template name="document">
    string GetColoredAttributeName(string theName);

    // dark value
    // examples: <BINGO root="Documents">, <xsl:template name="document">
    string GetColoredAttributeValue(string theValue);

    // light name
    // examples: <BINGO root="Documents">, <xsl:template name="document">
    string GetColoredElementName(string theName);

    // light text
    // examples: <BINGO root="Documents">Documents</BINGO>
    string GetColoredElementText(string theText);

    // light cdata section
    // examples: <![CDATA[[B-Info-PA-Zeitgruppen]]>]]>
    string GetColoredCDataSectionText(string theText);

    // light comment
    // example: <!-- ecg rhythm strip template -->
    string GetColoredComment(string theComment);

    // light processing instruction
    // example: <?HandlerDataTransformer preprocessing="RootDocumentXhtmlFile" postprocessing="RootDocumentXhtmlFile"?>
    string GetColoredProcessingInstruction(string theProcessingInstruction);

    // dark xml header footer delimiter
    // examples: "<", ">"
    string GetColoredDelimiter(string theText);
    
    // dark space
    // examples: " "
    string GetColoredSpace(string theSpace);

    // dark prefix
    // examples: "xsl:"
    string GetColoredPrefix(string thePrefix);

    /// <summary>
    /// These take no input. By name, one Top and End pair frames the whole document and another
    /// frames each element.
    /// </summary>
    string GetDocumentWrapperTop();
    string GetDocumentWrapperEnd();

    string GetElementWrapperTop();
    string GetElementWrapperEnd();

    /// <summary>
    /// Line break string used between highlighted lines.
    /// </summary>
    string GetNewLine();
  }
}
