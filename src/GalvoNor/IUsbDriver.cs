namespace GalvoNor
{
    /// <summary>
    /// The USB device the drive is reached through (UsbDriverManager picks one per servo type).
    /// Transaction throws TimeoutException when no complete reply comes in time,
    /// InvalidOperationException when the reply's length differs from response.Length,
    /// IOException on a device error and SI_USB.PowerOffException when the device was closed for
    /// lack of power. Every caller passes flag true; the drivers read the whole reply either way.
    /// </summary>
    internal interface IUsbDriver
    {
        bool IsOpen { get; }
        bool ForcedClose { get; }
        bool Open();
        void Close();
        void Transaction(byte[] request, byte[] response, bool flag);
        void ForceAvailable(bool available);
    }
}
