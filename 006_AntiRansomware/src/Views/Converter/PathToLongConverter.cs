/*
 * Shortens a path for display to a maximum length, 24 by default or the converter parameter parsed
 * as an int. When a DirectoryInfo can be built, a long path becomes root plus "..." plus its tail;
 * otherwise it is cut off and followed by "...". ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;

namespace AntiRansomware.Views.Converter
{
    public class PathToLongConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var path = value as string ?? string.Empty;
            DirectoryInfo directory;
            try
            {
                directory = new DirectoryInfo(path);
            }
            catch
            {
                directory = null;
            }
            var maxSize = 24;
            int parsedSize;
            if (int.TryParse(parameter as string, out parsedSize))
            {
                // The parsed limit is capped at the path length, so a parameter of "40" for a
                // 30-character path gives 30 and no shortening.
                maxSize = Math.Min(parsedSize, path.Length);
            }
            if (directory!=null)
            {
                if (path.Length > maxSize)
                {
                    const string ellipsis = "...";
                    var root = directory.Root.FullName;
                    // For "C:\data\projects\alpha\notes.txt" (32 characters) with a limit of 24,
                    // the tail length is 24 - 3 - 3 = 18, giving "C:\...ts\alpha\notes.txt".
                    // Max(0) stops the tail going negative when the root and ellipsis alone exceed
                    // the limit.
                    var remainLength = Math.Max(0, maxSize - root.Length - ellipsis.Length);
                    return root + ellipsis + path.Substring(path.Length - remainLength);
                }
                else
                {
                    return path;
                }
            }
            else
            {
                // Reached when the DirectoryInfo constructor threw. A null or empty value fails
                // there and is returned as an empty string.
                return path.Substring(0, Math.Min(maxSize, path.Length)) + (path.Length > maxSize ? "..." : "");
            }
            
            
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
