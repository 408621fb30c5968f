/*
 * Null-object .NET installer: it reports .NET as present and never installs anything.
 */
namespace Installer.Executable
{
    public class EmptyNETInstaller : INETInstaller
    {
        public void EnsureNETIsInstalled()
        {
        }

        public bool IsNETInstalled()
        {
            return true;
        }
    }
}
