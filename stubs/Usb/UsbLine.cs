// Part of the USB device stand-ins (WinUsbHandler, SiUsbXp): the line to the servo simulator.
// The USB device is the pty that the environment variable GALVONOR_USB_PORT names (a socat pair
// whose far side the simulator serves); the frames travel over it as over the serial line.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;

namespace GalvoNor
{
    internal static class UsbLine
    {
        public const string PortVariable = "GALVONOR_USB_PORT";

        /// <summary>Whether the device is plugged in: the pty exists.</summary>
        public static bool IsPresent
        {
            get
            {
                string portName = Environment.GetEnvironmentVariable(PortVariable);
                return !string.IsNullOrEmpty(portName) && File.Exists(portName);
            }
        }

        public static SerialPort Open(int timeout)
        {
            if (!IsPresent)
                throw new IOException("No USB device: " + PortVariable + " names no pty");
            SerialPort port = new SerialPort(Environment.GetEnvironmentVariable(PortVariable)) { ReadTimeout = timeout, WriteTimeout = timeout };
            port.Open();
            return port;
        }

        /// <summary>Reads up to the LF that ends a Modbus ASCII frame; TimeoutException when it does not come in time.</summary>
        public static byte[] ReadFrame(SerialPort port, int timeout)
        {
            List<byte> frame = new List<byte>();
            Stopwatch watch = Stopwatch.StartNew();
            while (frame.Count == 0 || frame[frame.Count - 1] != '\n')
            {
                port.ReadTimeout = Math.Max(1, timeout - (int)watch.ElapsedMilliseconds);
                frame.Add((byte)port.ReadByte());
            }
            return frame.ToArray();
        }
    }
}
