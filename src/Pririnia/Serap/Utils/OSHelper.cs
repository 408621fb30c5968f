using System.Security.Principal;

namespace Pririnia.Serap.Utils
{
    public static class OSHelper
    {
        /// <summary>
        /// True when the process runs without administrator rights.
        /// </summary>
        public static bool IsProcessNotElevated()
        {
            var principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            return !principal.IsInRole(WindowsBuiltInRole.Administrator);
        }
    }
}
