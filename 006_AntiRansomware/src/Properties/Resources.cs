using System.Drawing;

namespace AntiRansomware.Properties
{
    /// <summary>
    /// The app's icons, embedded from Resources/*.ico (blank placeholders).
    /// </summary>
    internal static class Resources
    {
        internal static Icon icon => Get(nameof(icon));
        internal static Icon logo => Get(nameof(logo));
        internal static Icon music => Get(nameof(music));
        internal static Icon picture => Get(nameof(picture));
        internal static Icon videos => Get(nameof(videos));
        internal static Icon folder => Get(nameof(folder));
        internal static Icon document => Get(nameof(document));
        internal static Icon eyeGreen => Get(nameof(eyeGreen));
        internal static Icon eyeGrey => Get(nameof(eyeGrey));
        internal static Icon eyeOrange => Get(nameof(eyeOrange));
        internal static Icon eyeClosedGreen => Get(nameof(eyeClosedGreen));
        internal static Icon eyeClosedGrey => Get(nameof(eyeClosedGrey));
        internal static Icon eyeClosedOrange => Get(nameof(eyeClosedOrange));

        /// <summary>
        /// Each call reads the embedded stream again and builds a new Icon, so callers get a fresh
        /// instance every time. A missing resource gives a null stream, and the Icon constructor
        /// then throws.
        /// </summary>
        private static Icon Get(string name)
        {
            using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("AntiRansomware.Resources." + name + ".ico"))
            {
                return new Icon(stream);
            }
        }
    }
}
