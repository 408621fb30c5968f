// Stand-in for CygnusSetup.exe, the product's install package (run by PackageController), and for the
// launcher it installs (Cygnus.exe, a copy of this file), which shows the instance it belongs to.
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace InstallPackage
{
    internal static class Program
    {
        private const string InstanceFile = "instance.txt";

        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                var lines = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, InstanceFile));
                MessageBox.Show("Instance: " + lines[0] + Environment.NewLine + "Společnost: " + lines[2], "CYGNUS");
                return 0;
            }

            if (args[0] == "v" && args.Length == 1)
            {
                Console.Write(1);
                return 0;
            }

            // i "instance" "path" "configService" "company" [true]; "true" says the path needed Unicode.
            if (args[0] == "i" && (args.Length == 5 || args.Length == 6 && args[5] == "true"))
            {
                var launcher = Path.Combine(args[2], "Cygnus.exe");
                try
                {
                    Directory.CreateDirectory(args[2]);
                    File.Copy(typeof(Program).Assembly.Location, launcher, true);
                    File.WriteAllLines(Path.Combine(args[2], InstanceFile), new[] { args[1], args[3], args[4] });
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    return 3;
                }

                Console.Write(Convert.ToBase64String(Encoding.UTF8.GetBytes(launcher)));
                return 0;
            }

            Console.Error.WriteLine("Neznámé argumenty: " + string.Join(" ", args));
            return 1;
        }
    }
}
