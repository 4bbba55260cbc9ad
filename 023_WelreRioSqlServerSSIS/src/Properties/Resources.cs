using System.Drawing;
using System.Globalization;
using System.Resources;

namespace WelreRio.SqlServer.SSIS.Properties
{
    /// <summary>
    /// The dialog's images, read from WelreRio.SqlServer.SSIS.Properties.Resources.resources.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal Resources()
        {
        }

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("WelreRio.SqlServer.SSIS.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static Bitmap folder
        {
            get { return (Bitmap)ResourceManager.GetObject("folder", Culture); }
        }

        internal static Bitmap help
        {
            get { return (Bitmap)ResourceManager.GetObject("help", Culture); }
        }

        internal static Bitmap license
        {
            get { return (Bitmap)ResourceManager.GetObject("license", Culture); }
        }

        internal static Bitmap server
        {
            get { return (Bitmap)ResourceManager.GetObject("server", Culture); }
        }

        internal static Bitmap spinny
        {
            get { return (Bitmap)ResourceManager.GetObject("spinny", Culture); }
        }
    }
}
