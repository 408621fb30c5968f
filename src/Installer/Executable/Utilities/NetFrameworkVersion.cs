using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

namespace Installer.Executable.Utilities
{
    /// <summary>
    /// Verze .NET Frameworku zapsaná v registru, např. "v4.0".
    /// </summary>
    public class NetFrameworkVersion
    {
        private const string NdpKey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP";

        public string GlobalVersion { get; private set; }

        /// <summary>
        /// Each subkey of NDP whose name starts with "v" is one installed version.
        /// </summary>
        public static IList<NetFrameworkVersion> FrameworkVersions()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(NdpKey))
            {
                if (key == null)
                    return new List<NetFrameworkVersion>();

                return key.GetSubKeyNames()
                    .Where(name => name.StartsWith("v"))
                    .Select(name => new NetFrameworkVersion { GlobalVersion = name })
                    .ToList();
            }
        }
    }
}
