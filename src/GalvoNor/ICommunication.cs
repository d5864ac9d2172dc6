/*
 * Declares the drive transfers, a write and a read for each of the ASCII, RTU and USB links. Each
 * call takes a group and command, a byte buffer with offset and count, returns whether it
 * succeeded and gives errMsg otherwise.
 */
namespace GalvoNor
{
    /// <summary>
    /// 與驅動器通訊: data are ASCII hex characters, count of them from offset.
    /// </summary>
    internal interface ICommunication
    {
        bool ASCII_PCtoDSP(int group, int command, ref byte[] write_data, int offset, int count, out string errMsg);
        bool RTU_PCtoDSP(int group, int command, ref byte[] write_data, int offset, int count, out string errMsg);
        bool USB_PCToDSP(int group, int command, ref byte[] write_data, int offset, int count, out string errMsg);
        bool ASCII_DSPtoPC(int group, int command, ref byte[] saveBuf, int offset, int count, out string errMsg);
        bool RTU_DSPtoPC(int group, int command, ref byte[] saveBuf, int offset, int count, out string errMsg);
        bool USB_DSPtoPC(int group, int command, ref byte[] saveBuf, int offset, int count, out string errMsg);
    }
}
