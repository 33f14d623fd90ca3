using System.Drawing;
using System.IO;

namespace TorneNex.SymeLix
{
    public class IconFactory
    {
        /// <summary>
        /// Reads the file into memory first, so the bitmap does not keep the file locked.
        /// </summary>
        public static Bitmap GetBitmap(string theFilePath)
        {
            using (MemoryStream aStream = new MemoryStream(File.ReadAllBytes(theFilePath)))
            using (Bitmap aBitmap = new Bitmap(aStream))
                return new Bitmap(aBitmap);
        }
    }
}
