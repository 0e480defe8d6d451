using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace MelviTor.Tests
{
    /// <summary>
    /// A fresh working folder holding MelviTor-log.xml, where the built MelviTor.exe is started
    /// under Mono as the README does.
    /// </summary>
    public sealed class WorkFolder : IDisposable
    {
        public static readonly string BinDir = AppDomain.CurrentDomain.BaseDirectory;

        public string Root { get; } = Path.Combine(Path.GetTempPath(), "melvitor-" + Guid.NewGuid().ToString("N"));

        public WorkFolder()
        {
            Directory.CreateDirectory(Root);
            File.Copy(Path.Combine(BinDir, "MelviTor-log.xml"), Combine("MelviTor-log.xml"));
        }

        public string Combine(params string[] names)
        {
            return Path.Combine(new[] { Root }.Concat(names).ToArray());
        }

        /// <summary>
        /// Runs MelviTor.exe with the arguments and returns what it printed; it must exit with 0.
        /// </summary>
        public string Run(params string[] args)
        {
            var startInfo = MonoStartInfo("MelviTor.exe", args);
            startInfo.WorkingDirectory = Root;
            using (var process = Process.Start(startInfo))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, output);
                return output;
            }
        }

        /// <summary>
        /// Starts a program of the test output folder under Mono, its UTF-8 output redirected.
        /// </summary>
        public static ProcessStartInfo MonoStartInfo(string exeName, params object[] args)
        {
            var startInfo = new ProcessStartInfo("mono", string.Join(" ", new object[] { Path.Combine(BinDir, exeName) }.Concat(args).Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                StandardOutputEncoding = Encoding.UTF8,
            };
            startInfo.EnvironmentVariables["LANG"] = "C.UTF-8";
            return startInfo;
        }

        /// <summary>
        /// Writes the default configuration and creates the work folders.
        /// </summary>
        public void Setup()
        {
            Run("-init");
            Run("-directories");
        }

        public void Dispose()
        {
            Directory.Delete(Root, true);
        }
    }
}
