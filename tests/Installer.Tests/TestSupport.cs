using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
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
        public const string NetFullKey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full";

        /// <summary>
        /// Runs the action with the .NET 4.8 key holding only the given Release value (a DWord for an int, else a
        /// string; none for null), then restores the key's values, or removes the keys made here.
        /// </summary>
        public static void WithNetRelease(object release, Action action)
        {
            var firstMissing = Enumerable.Range(1, 6).Select(n => string.Join(@"\", NetFullKey.Split('\\').Take(n)))
                .FirstOrDefault(path => Registry.LocalMachine.OpenSubKey(path) == null);
            var saved = Registry.LocalMachine.OpenSubKey(NetFullKey);
            var values = saved?.GetValueNames().Select(n => (n, saved.GetValue(n), saved.GetValueKind(n))).ToArray();
            saved?.Close();
            try
            {
                Registry.LocalMachine.DeleteSubKeyTree(NetFullKey, false);
                if (release != null)
                    using (var key = Registry.LocalMachine.CreateSubKey(NetFullKey))
                        key.SetValue("Release", release, release is int ? RegistryValueKind.DWord : RegistryValueKind.String);
                action();
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(firstMissing ?? NetFullKey, false);
                if (values != null)
                    using (var key = Registry.LocalMachine.CreateSubKey(NetFullKey))
                        foreach (var (name, value, kind) in values)
                            key.SetValue(name, value, kind);
            }
        }

        /// <summary>
        /// Runs the action and answers each modal form it opens (Mono's MessageBox is a form too)
        /// with the given result. Returns each form's message text (null for other dialogs) and caption.
        /// </summary>
        public static List<(string Text, string Caption)> Answer(DialogResult answer, Action action)
        {
            var seen = new List<(string, string)>();
            var handled = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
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

        private static readonly BlockingCollection<Action> UiWork = StartUiThread();

        /// <summary>
        /// Runs the call on the one STA thread that all tests' forms share, as the program has one UI
        /// thread (Mono's WindowsFormsSynchronizationContext posts to the thread that first used it),
        /// and rethrows what it throws.
        /// </summary>
        public static T OnUiThread<T>(Func<T> call)
        {
            var result = default(T);
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                UiWork.Add(() =>
                {
                    try { result = call(); }
                    catch (Exception ex) { error = ex; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        public static void OnUiThread(Action action) => OnUiThread<object>(() => { action(); return null; });

        private static BlockingCollection<Action> StartUiThread()
        {
            var work = new BlockingCollection<Action>();
            var thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                foreach (var action in work.GetConsumingEnumerable())
                    action();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return work;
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
