/*
 * Runs a servo simulator behind two socat pty pairs that live in a per-fixture temp directory, so
 * tests can drive the program's serial port against it. The constructor starts both socat
 * processes, waits for the program-side links and then starts the simulator under mono on the
 * drive-side ends. Every simulator output and error line goes into one locked log; Set and Get
 * read their answers from it through command, and TakeLog hands it out in slices. Each wait polls
 * about ten seconds and fails the test with the whole log. Dispose closes the serial port, kills
 * the processes and deletes the directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using GalvoNor.Properties;
using Xunit;

namespace GalvoNor.Tests
{
    /// <summary>
    /// The drive for tests: two socat pty pairs and the servo simulator (stubs/ServoSimulator)
    /// serving the far side of both (DrivePortNames). PortNames[0] is the serial port the program
    /// opens, PortNames[1] the line for the USB stand-ins. Use it with
    /// [Collection(ServoSimulatorFixture.Collection)].
    /// </summary>
    public sealed class ServoSimulatorFixture : IDisposable
    {
        public const string Collection = "Drive";
        public readonly string[] PortNames = new string[2];
        public readonly string[] DrivePortNames = new string[2];
        /// <summary>
        /// A fresh Guid gives every fixture instance its own directory, so its link names do not
        /// meet those of another instance.
        /// </summary>
        private readonly string directory = Path.Combine(Path.GetTempPath(), "galvonor-" + Guid.NewGuid().ToString("N"));
        private readonly Process[] socats = new Process[2];
        private readonly StringBuilder log = new StringBuilder();
        /// <summary>
        /// Offset into log up to which TakeLog has already returned text.
        /// </summary>
        private int taken;
        private Process simulator;

        public ServoSimulatorFixture()
        {
            Directory.CreateDirectory(directory);
            try
            {
                for (int i = 0; i < PortNames.Length; i++)
                {
                    PortNames[i] = Path.Combine(directory, "program" + i);
                    DrivePortNames[i] = Path.Combine(directory, "drive" + i);
                    // Raw mode with echo off lets bytes pass through each pair unchanged.
                    socats[i] = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={PortNames[i]} pty,raw,echo=0,link={DrivePortNames[i]}") { UseShellExecute = false });
                }
                // Only the program-side links are checked before the simulator is started.
                waitFor(() => File.Exists(PortNames[0]) && File.Exists(PortNames[1]));
                StartSimulator();
            }
            catch
            {
                // Dispose skips null or exited processes, so it also tidies up a partly finished
                // setup before the exception is rethrown.
                Dispose();
                throw;
            }
        }

        public void StartSimulator()
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", $"\"{Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServoSimulator.exe")}\" --port {DrivePortNames[0]} --port {DrivePortNames[1]}")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            // Only output after this point counts, so a "ready" from an earlier run after
            // StopSimulator cannot end the wait.
            int start = Log.Length;
            simulator = Process.Start(info);
            // These handlers run on other threads, so appends share the lock that Log and TakeLog
            // take; a null Data marks the end of the stream.
            simulator.OutputDataReceived += (sender, e) => { lock (log) if (e.Data != null) log.AppendLine(e.Data); };
            simulator.ErrorDataReceived += (sender, e) => { lock (log) if (e.Data != null) log.AppendLine(e.Data); };
            simulator.BeginOutputReadLine();
            simulator.BeginErrorReadLine();
            waitFor(() => Log.Substring(start).Contains("ready"));
        }

        public void StopSimulator()
        {
            simulator.Kill();
            simulator.WaitForExit();
        }

        /// <summary>Opens GlobalVariable.RS232 on PortNames[0] as going online does, in ASCII (0) or RTU (1).</summary>
        public void Online(int modbusMode)
        {
            Settings.Default.CommunicationDevice = 0;
            Settings.Default.ComPort = PortNames[0];
            Settings.Default.ModbusMode = modbusMode;
            Settings.Default.Station = 1;
            Assert.True(MainForm.OpenRS232());
        }

        /// <summary>Sets a register of the simulator (address group &lt;&lt; 8 | command).</summary>
        public void Set(int address, int value)
        {
            // Set(0x0103, 5) sends "set 0103 0005" and waits for a line beginning "0103=".
            command($"set {address:X4} {value:X4}", $"{address:X4}=");
        }

        public int Get(int address)
        {
            string line = command($"get {address:X4}", $"{address:X4}=");
            // Skips the four address digits and '=' and parses the next four hex digits, so
            // "0103=0005" gives 5.
            return Convert.ToInt32(line.Substring(5, 4), 16);
        }

        public string Log
        {
            get { lock (log) return log.ToString(); }
        }

        /// <summary>What the simulator logged since the last call.</summary>
        public string TakeLog()
        {
            lock (log)
            {
                // The log only grows, so taken never passes its length.
                string text = log.ToString(taken, log.Length - taken);
                taken = log.Length;
                return text;
            }
        }

        private string command(string line, string answer)
        {
            int start = Log.Length;
            simulator.StandardInput.WriteLine(line);
            simulator.StandardInput.Flush();
            string found = null;
            waitFor(() =>
            {
                string text = Log.Substring(start);
                int at = text.IndexOf("\n" + answer);
                // The answer has to begin a line: either at the start of the new text or right
                // after a newline, which the +1 skips.
                at = text.StartsWith(answer) ? 0 : at < 0 ? -1 : at + 1;
                // A match counts only once its line ends in '\n', so a half-written line is never
                // parsed; Trim drops a trailing '\r'.
                found = at < 0 || text.IndexOf('\n', at) < 0 ? null : text.Substring(at, text.IndexOf('\n', at) - at).Trim();
                return found != null;
            });
            return found;
        }

        private void waitFor(Func<bool> condition)
        {
            // Checks at most 100 times, 100 ms apart, then once more so the assert sees the final
            // state.
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition(), "The simulator did not answer:\n" + Log);
        }

        public void Dispose()
        {
            if (GlobalVariable.RS232.IsOpen)
                GlobalVariable.RS232.Close();
            if (simulator != null && !simulator.HasExited)
                StopSimulator();
            foreach (Process socat in socats)
            {
                if (socat == null || socat.HasExited)
                    continue;
                socat.Kill();
                socat.WaitForExit();
            }
            // The recursive delete also removes the pty links inside.
            Directory.Delete(directory, true);
        }
    }

    /// <summary>
    /// xUnit creates one fixture for all classes in this collection and does not run them in
    /// parallel with each other.
    /// </summary>
    [CollectionDefinition(ServoSimulatorFixture.Collection)]
    public class DriveCollection : ICollectionFixture<ServoSimulatorFixture>
    {
    }
}
