using System.Drawing;
using System.Resources;

namespace WelreRio.Intuit.QuickBooks.Properties
{
    /// <summary>The window's images, read from Resources.resx.</summary>
    internal static class Resources
    {
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                    s_resourceManager = new ResourceManager("WelreRio.Intuit.QuickBooks.Properties.Resources", typeof(Resources).Assembly);
                return s_resourceManager;
            }
        }

        internal static Bitmap start { get { return (Bitmap)ResourceManager.GetObject("start"); } }

        internal static Bitmap stop { get { return (Bitmap)ResourceManager.GetObject("stop"); } }

        internal static Bitmap restart { get { return (Bitmap)ResourceManager.GetObject("restart"); } }

        internal static Bitmap help { get { return (Bitmap)ResourceManager.GetObject("help"); } }

        internal static Bitmap QuickBooks { get { return (Bitmap)ResourceManager.GetObject("QuickBooks"); } }
    }
}
