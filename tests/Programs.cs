using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>Runs the project's programs as a user does: mono, with an empty standard input.</summary>
    internal static class Programs
    {
        private static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));

        /// <summary>Starts folder/bin/Debug/net48/name.exe, folder being relative to the checkout.</summary>
        public static Process Start(string folder, string name, params string[] arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", Path.Combine(Root, folder, "bin/Debug/net48", name + ".exe") + " " + string.Join(" ", arguments))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                WorkingDirectory = Root,
            };
            return Process.Start(start);
        }

        /// <summary>Runs the program to its end and answers what it printed.</summary>
        public static string Run(string folder, string name, params string[] arguments)
        {
            using (Process process = Start(folder, name, arguments))
            {
                process.StandardInput.Close();
                System.Threading.Tasks.Task<string> output = process.StandardOutput.ReadToEndAsync();
                Assert.True(output.Wait(60000) && process.WaitForExit(5000), "the program did not end");
                return output.Result;
            }
        }

        /// <summary>Asserts that each fragment stands in the text, after the one before it.</summary>
        public static void AssertInOrder(string text, params string[] fragments)
        {
            int at = 0;
            foreach (string fragment in fragments)
            {
                int found = text.IndexOf(fragment, at, StringComparison.Ordinal);
                Assert.True(found >= 0, "'" + fragment + "' missing (in order) from:\n" + text);
                at = found + fragment.Length;
            }
        }
    }
}
