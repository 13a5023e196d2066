/*
 * Test support: starts one stand-in from stubs/ (python3) on a free 127.0.0.1 port with its own
 * data folder, waits until it listens, and stops it and deletes the folder on Dispose. Post plays
 * the stand-in's other party (an M-Pesa handset); Run runs any other command and returns its output.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace DalriZo.Tests
{
    public sealed class StandIn : IDisposable
    {
        private readonly Process _process;

        /// <summary>The stand-in's address, http://127.0.0.1:port.</summary>
        public string Url { get; }

        /// <summary>The folder the stand-in reads and records its files in.</summary>
        public string DataDir { get; } = Path.Combine(Path.GetTempPath(), "dalrizo-stand-in-" + Guid.NewGuid().ToString("N"));

        /// <summary>Starts stubs/script with --port and --data (or dataOption) plus extra arguments.</summary>
        public StandIn(string script, string extraArgs = "", string dataOption = "--data")
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = $"http://127.0.0.1:{port}";
            Directory.CreateDirectory(DataDir);

            _process = Process.Start(new ProcessStartInfo(
                "python3",
                $"\"{Stub(script)}\" --port {port} {dataOption} \"{DataDir}\" {extraArgs}")
            {
                UseShellExecute = false,
                RedirectStandardError = true
            })!;
            _process.BeginErrorReadLine();

            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using var client = new TcpClient("127.0.0.1", port);
                    return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }

            throw new TimeoutException(script + " did not start.");
        }

        /// <summary>The path of stubs/script, found above the test's folder.</summary>
        public static string Stub(string script)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs", script)))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar)) ?? throw new FileNotFoundException(script);
            return Path.Combine(dir, "stubs", script);
        }

        /// <summary>Posts an empty body to a path of the stand-in, as its other party would (e.g. a handset answering a push).</summary>
        public void Post(string path)
        {
            using var client = new WebClient();
            client.UploadString(Url + path, "");
        }

        /// <summary>Runs a command, waits for it to end and returns its standard output.</summary>
        public static string Run(string file, string arguments)
        {
            using var process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true })!;
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }

        /// <summary>Stops the stand-in and deletes its data folder.</summary>
        public void Dispose()
        {
            _process.Kill();
            _process.WaitForExit();
            Directory.Delete(DataDir, true);
        }
    }
}
