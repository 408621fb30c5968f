/*
 * Holds two fixed product identifier strings as read-only static properties.
 */
namespace Installer.Settings
{
    public static class ProductNamesConstants
    {
        public static string Cygnus { get { return "CYGNUS2"; } }
        public static string Izio { get { return "IZIO"; } }
    }
}
