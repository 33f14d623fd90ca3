using System.Xml.Linq;

namespace TorneNex.SymeLix
{
    /// <summary>
    /// The XAML namespace that every document, pictogram and icon element of the creators is built in.
    /// </summary>
    public class XamlEngine
    {
        public static XNamespace WpfNamespace { get; } = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
    }
}
