using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace MelviTor.Tests
{
    /// <summary>
    /// Starts the reservation server stand-in (stubs/ReservationServer) for hotel HOTEL1, user
    /// "hotel", password "secret", on a free loopback port, and collects what it prints.
    /// </summary>
    public sealed class StandInServer : IDisposable
    {
        public static readonly string SamplesDir = Path.Combine(WorkFolder.BinDir, "samples");

        private readonly Process process;
        private readonly StringBuilder output = new StringBuilder();

        public string Url { get; }

        public StandInServer(string pendingDir = null, int busy = 0)
        {
            int port = FreePort();
            Url = $"http://localhost:{port}/";
            process = Process.Start(WorkFolder.MonoStartInfo("ReservationServer.exe", port, "HOTEL1", "hotel", "secret", pendingDir ?? Path.Combine(SamplesDir, "pending"), "-busy", busy));
            process.OutputDataReceived += (sender, e) => { lock (output) { output.AppendLine(e.Data); } };
            process.BeginOutputReadLine();
            WaitFor("Serveur HOTEL1");
        }

        /// <summary>
        /// Waits up to ten seconds for the text to be printed; returns all printed so far.
        /// </summary>
        public string WaitFor(string text)
        {
            for (int i = 0; i < 100 && !Output.Contains(text); i++)
            {
                Thread.Sleep(100);
            }
            Assert.Contains(text, Output);
            return Output;
        }

        public string Output
        {
            get { lock (output) { return output.ToString(); } }
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            process.Kill();
            process.Dispose();
        }
    }
}
