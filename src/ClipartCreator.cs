/*
 * Rewrites one clipart family in the register file Data\Images\Cliparts.xml. OpenRegister must
 * come first: it loads the file, stamps today's date as Version, selects the family element and
 * empties it; AddToRegister then appends one Clipart entry per call, and CloseRegister saves the
 * whole loaded root back to the same relative path. Calling Add or Close before a successful Open
 * reaches a null register, and that error, like every other here, surfaces wrapped in a
 * GarralioToolException.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace TorneNex.SymeLix
{
    public class ClipartCreator : ProductDataCreator
    {
        // Creation
        public ClipartCreator(DataCreationController theController) : base(theController)
        {
        }

        // Creating
        public void OpenRegister(string theClipartFamily)
        {
            try
            {
                ProtocolMajorAction(string.Format("- open clipart register to update clipart family '{0}'", theClipartFamily));
                var myDocument = XElement.Load("Data\\Images\\Cliparts.xml");
                myDocument.Attribute(XNamespace.None + "Version").Value = DateTime.Now.ToString("yyyy-MM-dd");
                // If the root has no child with this family name, Element returns null and the
                // next line throws, which the catch wraps.
                myRegister = myDocument.Element(XNamespace.None + theClipartFamily);
                // RemoveAll drops the family's attributes as well as its old entries, so the
                // family is rebuilt only from later AddToRegister calls.
                myRegister.RemoveAll();
            }
            catch (Exception e)
            {
                throw new GarralioToolException(string.Format("Open clipart register to update family '{0}' failed.", theClipartFamily), e);
            }
        }

        public void CloseRegister()
        {
            try
            {
                ProtocolMajorAction(string.Format("- close clipart register '{0}' after update", new FileInfo("Data\\Images\\Cliparts.xml").FullName));
                // Parent is the loaded root, so the Version change and all other families are
                // written back too.
                myRegister.Parent.Save("Data\\Images\\Cliparts.xml");
            }
            catch (Exception e)
            {
                throw new GarralioToolException("Close clipart register after update failed.", e);
            }
        }

        public void AddToRegister(string theTitle, string theIdentifier, string theFileName)
        {
            try
            {
                myRegister.Add(new XElement("Clipart", new XAttribute("Title", theTitle), new XAttribute("UniformClipartIdentifier", theIdentifier), new XAttribute("FileName", theFileName)));
            }
            catch (Exception e)
            {
                throw new GarralioToolException(string.Format("Add clipart with identifier '{0}' to clipart register failed.", theIdentifier), e);
            }
        }

        // Implementation
        XElement myRegister = null;
    }
}
