// Stand-in for the .NET Framework 4.8 installer: run with "/passive /norestart" it records the release
// of .NET 4.8 in the registry (Mono keeps HKLM in /etc/mono/registry), where NET48Installer looks for it.
using Microsoft.Win32;

namespace NetInstaller
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 2 || args[0] != "/passive" || args[1] != "/norestart")
                return 1;

            using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full"))
            {
                key.SetValue("Release", 528040, RegistryValueKind.DWord);
            }
            return 0;
        }
    }
}
