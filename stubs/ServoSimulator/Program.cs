// Stands in for the servo drive on the serial line: answers Modbus ASCII (LRC) and RTU (CRC-16)
// frames on one or more ptys (socat pairs) from the registers of Drive, and logs every request
// and reply on stdout.
//   mono ServoSimulator.exe --port PTY [--port PTY2 ...] [--station N] [--set AAAA=VVVV ...]
// stdin: "set AAAA VVVV" sets a register, "get AAAA" prints "AAAA=VVVV" (hex).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace ServoSimulator
{
    internal static class Program
    {
        private static readonly Drive drive = new Drive();
        private static int station = 1;

        private static void Main(string[] args)
        {
            List<string> ports = new List<string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port")
                    ports.Add(args[i + 1]);
                else if (args[i] == "--station")
                    station = int.Parse(args[i + 1]);
                else if (args[i] == "--set")
                    Command("set " + args[i + 1].Replace('=', ' '));
            }
            foreach (string port in ports)
                new Thread(() => Serve(port)) { IsBackground = true }.Start();
            Log("ready, station " + station + ", ports " + string.Join(" ", ports));
            string line;
            while ((line = Console.ReadLine()) != null)
                Command(line);
            Thread.Sleep(Timeout.Infinite);
        }

        private static void Command(string line)
        {
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 3 && words[0] == "set")
                drive.Set(Hex(words[1]), (ushort)Hex(words[2]));
            if (words.Length >= 2 && (words[0] == "set" || words[0] == "get"))
                Log(words[1].ToUpper().PadLeft(4, '0') + "=" + drive.Get(Hex(words[1])).ToString("X4"));
        }

        private static int Hex(string text)
        {
            return int.Parse(text.StartsWith("0x") ? text.Substring(2) : text, NumberStyles.HexNumber);
        }

        private static void Log(string text)
        {
            lock (drive)
            {
                Console.Out.WriteLine(text);
                Console.Out.Flush();
            }
        }

        [DllImport("libc")]
        private static extern int tcflush(int fd, int queueSelector);

        /// <summary>Reads frames from the pty and answers them; reopens it when it goes away.</summary>
        private static void Serve(string port)
        {
            while (true)
            {
                try
                {
                    using (FileStream input = new FileStream(port, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (FileStream output = new FileStream(port, FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
                    {
                        // A drive that was off heard nothing: what waits on the line is dropped.
                        tcflush(input.SafeFileHandle.DangerousGetHandle().ToInt32(), 0);
                        List<byte> pending = new List<byte>();
                        byte[] buffer = new byte[512];
                        DateTime last = DateTime.Now;
                        int read;
                        while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            // A pause of 100 ms ends an unfinished frame (RTU's silent interval).
                            if ((DateTime.Now - last).TotalMilliseconds > 100)
                                pending.Clear();
                            last = DateTime.Now;
                            for (int i = 0; i < read; i++)
                                pending.Add(buffer[i]);
                            byte[] reply;
                            while (Modbus.Take(pending, out string request, out reply))
                            {
                                Log(port + " < " + request + (reply == null ? "  (no reply)" : ""));
                                if (reply == null)
                                    continue;
                                output.Write(reply, 0, reply.Length);
                                output.Flush();
                                Log(port + " > " + Modbus.Show(reply));
                            }
                        }
                    }
                }
                catch (IOException ex)
                {
                    Log(port + ": " + ex.Message);
                }
                Thread.Sleep(200);
            }
        }

        /// <summary>The answer to one request (function code and data, no station or checksum), or null.</summary>
        internal static byte[] Answer(byte[] pdu)
        {
            if (pdu.Length < 5)
                return null;
            int address = pdu[1] << 8 | pdu[2];
            int count = pdu[3] << 8 | pdu[4];
            switch (pdu[0])
            {
                case 0x03:
                case 0x04:
                    byte[] reply = new byte[2 + 2 * count];
                    reply[0] = pdu[0];
                    reply[1] = (byte)(2 * count);
                    ushort[] words = drive.Read(address, count);
                    for (int i = 0; i < count; i++)
                    {
                        ushort word = words[i];
                        reply[2 + 2 * i] = (byte)(word >> 8);
                        reply[3 + 2 * i] = (byte)word;
                    }
                    return reply;
                case 0x06:
                    // One word; a frame carrying more is not answered.
                    if (pdu.Length != 5)
                        return null;
                    drive.Write(address, Words(pdu, 3, 1));
                    return pdu;
                case 0x10:
                    if (pdu.Length < 6 + 2 * count)
                        return null;
                    drive.Write(address, Words(pdu, 6, count));
                    return new byte[] { pdu[0], pdu[1], pdu[2], pdu[3], pdu[4] };
            }
            return null;
        }

        private static ushort[] Words(byte[] data, int offset, int count)
        {
            ushort[] words = new ushort[count];
            for (int i = 0; i < count; i++)
                words[i] = (ushort)(data[offset + 2 * i] << 8 | data[offset + 2 * i + 1]);
            return words;
        }

        internal static int Station
        {
            get { return station; }
        }
    }
}
