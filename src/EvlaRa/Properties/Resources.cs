using System.Drawing;

namespace EvlaRa.Properties
{
    // The program's art, embedded from src/EvlaRa/Resources (a blank placeholder for now)
    internal class Resources
    {
        internal static Icon BRITERIX_Logo_SW
        {
            get { return new Icon(typeof(Resources).Assembly.GetManifestResourceStream("EvlaRa.Resources.BRITERIX_Logo_SW.ico")); }
        }
    }
}
