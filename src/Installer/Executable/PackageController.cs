/*
 * Drives the downloaded install package as an external process. It stops running copies of it,
 * asks it for its format version, and runs its install command with quoted instance, path,
 * configuration-service and company arguments. Exit codes, standard error and standard output are
 * turned into ErrorException or into the returned launcher path.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Installer.Settings;
using log4net;

namespace Installer.Executable
{
    public class PackageController : IInstallPackageControler
    {
        private readonly string _installPackagePath;
        private readonly IInstallSettings _installSettings;

        private readonly ILog _log = LogManager.GetLogger(typeof(PackageController));

        public PackageController(IInstallSettings installSettings, string installPackagePath)
        {
            _installSettings = installSettings;
            _installPackagePath = installPackagePath;
        }

        public void EnsureAnotherInstallIsNotRunning()
        {
            // A process matches when its name equals the package file name without its extension.
            var processes =
                Process.GetProcessesByName(Path.GetFileNameWithoutExtension(_installPackagePath));

            foreach (var process in processes)
            {
                process.Kill();
            }
        }

        public int GetInstallPackageVersion()
        {
            var ex = new ProcessExecute(_installPackagePath);
            var result = ex.Execute("v");

            // A non-zero exit code means the package could not be queried. Output is parsed only
            // after this check, and non-numeric output makes int.Parse throw.
            if (result != 0)
            {
                var e = new Exception("Spuštění balíčku isntalace s parametrem 'v' vrátilo " + result);
                throw new ErrorException("Balíček nebylo možné otevřít.", e);
            }

            return int.Parse(ex.StandardOutput); //verze balickuu
        }

        public string RunPackageInstallation(string installPath)
        {
            installPath = CleanupInstallPath(installPath);
            var ex = new ProcessExecute(_installPackagePath);
            // The fifth argument is "true" only when the path does not survive the console
            // encoding; otherwise it is empty.
            var arguments = string.Format("i \"{0}\" \"{1}\" \"{2}\" \"{3}\" {4}",
                EscapeArgument(_installSettings.InstanceName),
                EscapeArgument(installPath),
                EscapeArgument(_installSettings.ConfigurationService),
                EscapeArgument(_installSettings.CompanyName),
                UnicodeEncodingRequired(installPath) ? "true" : string.Empty);

            // Exit code 3 is the only code treated as a failed write to the install folder; other
            // codes are not checked here.
            if (ex.Execute(arguments) == 3)
            {
                var e = new Exception("Chyba při instalaci klienta. Nepovedlo se zapsat do instalační složky: " + installPath);
                throw new ErrorException("Nebylo možné zapsat do instalační složky " + installPath, e);
            }

            // Any text on standard error counts as failure, whatever the exit code.
            if (!string.IsNullOrEmpty(ex.ErrorOutput))
            {
                var e = new Exception("Instalační balíček: " + ex.ErrorOutput);
                throw new ErrorException($"Instalační balíček vrátil chybu:{Environment.NewLine}{ex.ErrorOutput}", e);
            }

            var desktopAppReturnPath = ResolvePackageReturnValue(ex.StandardOutput);
            // An empty result is an error only for desktop applications; otherwise it is returned
            // as is.
            if (string.IsNullOrEmpty(desktopAppReturnPath) && _installSettings.IsDesktopApplication)
            {
                var e = new Exception("Instalační balíček nevrátil cestu ke spouštěči instalované aplikace.");
                throw new ErrorException("Chyba při instalaci.", e);
            }
            return desktopAppReturnPath;
        }

        private static string EscapeArgument(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            // A quote becomes an escaped quote, with any backslashes before it doubled, so a"b
            // becomes a\"b. Trailing backslashes are doubled, so C:\dir\ becomes C:\dir\\ and
            // cannot escape the closing quote added by the format string.
            var escaped = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
            return Regex.Replace(escaped, @"(\\+)$", @"$1$1");
        }

        private static string CleanupInstallPath(string installPath)
        {
            // Only one trailing backslash is removed: C:\App\ becomes C:\App.
            if (installPath.EndsWith(@"\"))
                installPath = installPath.Substring(0, installPath.Length - 1);

            return installPath;
        }

        private string ResolvePackageReturnValue(string packageReturnValue)
        {
            if (string.IsNullOrWhiteSpace(packageReturnValue))
                return packageReturnValue;

            var result = packageReturnValue;
            try
            {
                // Output that is valid Base64 is decoded as UTF-8; anything else fails decoding
                // and is returned unchanged.
                var data = Convert.FromBase64String(packageReturnValue);
                result = Encoding.UTF8.GetString(data);
            }
            catch
            {
                // nic nedelat
            }
            return result;
        }

        public static bool UnicodeEncodingRequired(string installPath)
        {
            if (string.IsNullOrEmpty(installPath))
                return false;

            try
            {
                var e = Console.OutputEncoding;
                // Round-trips the path through the console output encoding. A character that
                // encoding cannot represent comes back altered, so the method returns true.
                var converted = e.GetString(e.GetBytes(installPath));
                return !string.Equals(installPath, converted);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
