/*
 * Runs an executable with arguments, captures its standard output and error as strings, and
 * returns its exit code once it has finished.
 */
using System.Diagnostics;

namespace Installer.Executable
{
    public class ProcessExecute
    {
        private readonly string _application;
        string _errout;
        string _stdout;
        public ProcessExecute(string application) => _application = application;

        public string ErrorOutput => _errout;
        public string StandardOutput => _stdout;

        public int Execute(string args)
        {
            System.Diagnostics.ProcessStartInfo info = new ProcessStartInfo(_application, args);
            info.UseShellExecute = false;
            info.ErrorDialog = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            using Process p = Process.Start(info);
            // Standard error is read asynchronously while standard output is read to the end, so
            // neither full pipe can stall the child process.
            var errorTask = p.StandardError.ReadToEndAsync();
            _stdout = p.StandardOutput.ReadToEnd();
            _errout = errorTask.Result;
            p.WaitForExit();
            return p.ExitCode;
        }
    }
}
