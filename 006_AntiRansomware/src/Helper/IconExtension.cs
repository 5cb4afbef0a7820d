/*
 * Converts a GDI+ icon to a WPF ImageSource by way of a native bitmap handle. The icon becomes a
 * Bitmap, its GDI handle is copied into a BitmapSource, and the handle is then freed with gdi32
 * DeleteObject.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace AntiRansomware.Helper
{
    public static class IconExtension
    {
        [DllImport("gdi32.dll", SetLastError = true)]
        private static extern bool DeleteObject(IntPtr hObject);

        public static ImageSource ToImageSource(this System.Drawing.Icon icon)
        {
            var bitmap = icon.ToBitmap();
            var hBitmap = bitmap.GetHbitmap();
            bitmap.Dispose();

            var imageSource = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());

            // GetHbitmap creates a GDI object that the caller must delete. If the delete fails,
            // the code throws a Win32Exception built from the last error.
            if (!DeleteObject(hBitmap))
            {
                throw new System.ComponentModel.Win32Exception();
            }

            return imageSource;
        }
    }
}
