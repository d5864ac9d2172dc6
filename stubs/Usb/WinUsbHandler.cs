// Stands in for the WinUSB device handle System.IO.USB.WinUsbHandler that PrivaraUsb drives (the TRC
// servo's USB interface, found by its interface Guid). The device is the pty of GALVONOR_USB_PORT
// (UsbLine): DataTransaction sends the frame to the servo simulator and returns its reply frame.
using System.IO.Ports;
using GalvoNor;

namespace System.IO.USB
{
    internal class WinUsbHandler
    {
        /// <summary>How long a reply may take, in ms.</summary>
        private const int TIMEOUT = 300;

        private readonly Guid interfaceGuid;
        private SerialPort line;

        public WinUsbHandler(Guid interfaceGuid)
        {
            this.interfaceGuid = interfaceGuid;
        }

        /// <summary>Finds the device of the interface: false when none is plugged in.</summary>
        public bool Initialize()
        {
            return UsbLine.IsPresent;
        }

        public bool Connect()
        {
            if (line == null || !line.IsOpen)
                line = UsbLine.Open(TIMEOUT);
            return true;
        }

        public bool Disconnect()
        {
            if (line != null && line.IsOpen)
                line.Close();
            return true;
        }

        public void Disposed()
        {
            Disconnect();
            line = null;
        }

        public bool IsUsbAvailable
        {
            get { return line != null && line.IsOpen && UsbLine.IsPresent; }
        }

        /// <summary>
        /// Sends count bytes of data from offset and returns the reply frame; TimeoutException when
        /// none comes in time, IOException when the device is not connected or fails.
        /// </summary>
        public byte[] DataTransaction(byte[] data, int offset, int count)
        {
            if (!IsUsbAvailable)
                throw new IOException("USB device " + interfaceGuid + " is not connected");
            line.DiscardInBuffer();
            line.Write(data, offset, count);
            return UsbLine.ReadFrame(line, TIMEOUT);
        }
    }
}
