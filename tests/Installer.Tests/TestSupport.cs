using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// Windows Forms tests share one display and the log4net contexts, so nothing runs in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Installer.Tests
{
    /// <summary>
    /// Helpers for tests that drive Windows Forms (under Xvfb) and run small shell scripts.
    /// </summary>
    internal static class TestSupport
    {
        /// <summary>
        /// Runs the action and answers each modal form it opens (Mono's MessageBox is a form too)
        /// with the given result. Returns each form's message text (null for other dialogs) and caption.
        /// </summary>
        public static List<(string Text, string Caption)> Answer(DialogResult answer, Action action)
        {
            var seen = new List<(string, string)>();
            var handled = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (sender, args) =>
                {
                    var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !handled.Contains(f) && f.Modal);
                    if (form == null) return;
                    handled.Add(form);
                    seen.Add((Field<string>(form, "msgbox_text"), form.Text));
                    form.DialogResult = answer;
                };
                timer.Start();
                action();
            }
            return seen;
        }

        /// <summary>
        /// Reads a private instance field, searching the base types too; default when there is none.
        /// </summary>
        public static T Field<T>(object target, string name)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (field != null) return (T)field.GetValue(target);
            }
            return default(T);
        }

        /// <summary>
        /// Writes an executable /bin/sh script with the given body under /tmp/Installer.Tests and returns its path.
        /// </summary>
        public static string Script(string body)
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "Installer.Tests")).FullName;
            var path = Path.Combine(folder, Path.GetRandomFileName() + ".sh");
            File.WriteAllText(path, "#!/bin/sh\n" + body + "\n");
            Run("chmod", "+x " + path);
            return path;
        }

        public static void Run(string program, string arguments)
        {
            using (var process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false }))
                process.WaitForExit();
        }

        /// <summary>
        /// The call's result as text, or "ExceptionType: message" when it throws.
        /// </summary>
        public static string Outcome(Func<object> call)
        {
            try
            {
                return Convert.ToString(call());
            }
            catch (Exception ex)
            {
                return ex.GetType().Name + ": " + ex.Message;
            }
        }
    }
}
