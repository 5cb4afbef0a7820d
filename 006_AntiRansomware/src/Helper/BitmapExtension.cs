/*
 * Converts a GDI+ bitmap to a WPF BitmapImage. The bitmap is saved as BMP into a memory stream,
 * the stream is rewound to its start, and it is then used as the image's source.
 */
using System.IO;
using System.Drawing.Imaging;
using System.Windows.Media.Imaging;

namespace AntiRansomware.Helper
{
    public static class BitmapExtension
    {
        public static BitmapImage ToBitmapImage(this System.Drawing.Bitmap src)
        {
            MemoryStream ms = new MemoryStream();
            src.Save(ms, ImageFormat.Bmp);
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            ms.Seek(0, SeekOrigin.Begin);
            image.StreamSource = ms;
            image.EndInit();
            return image;
        }
    }
}
