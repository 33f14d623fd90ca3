namespace TorneNex.SymeLix
{
    /// <summary>
    /// Names the image formats that rendered XAML is saved in.
    /// </summary>
    public class ImageConverter
    {
        public enum ImageFormats
        {
            Png
        }
    }
}
