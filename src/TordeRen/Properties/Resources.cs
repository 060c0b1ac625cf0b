using System.Drawing;
using System.IO;

namespace TordeRen.Properties
{
    // The program's art, embedded from src/TordeRen/Resources (blank placeholders for now)
    internal class Resources
    {
        private static Stream Get(string Name)
        {
            // The name is "TordeRen.Resources." plus the file name; a name that is not embedded
            // gives a null stream.
            return typeof(Resources).Assembly.GetManifestResourceStream("TordeRen.Resources." + Name);
        }

        /// <summary>
        /// Every get builds a new object from a fresh stream, and the caller owns it.
        /// </summary>
        internal static Icon L2P_BRITERIX { get { return new Icon(Get("L2P_BRITERIX.ico")); } }
        internal static Bitmap pb_red_small { get { return new Bitmap(Get("pb_red_small.png")); } }
        internal static Bitmap pb_green_small { get { return new Bitmap(Get("pb_green_small.png")); } }
        internal static Bitmap sandglass { get { return new Bitmap(Get("sandglass.png")); } }
    }
}
