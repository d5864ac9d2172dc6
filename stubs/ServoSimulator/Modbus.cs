// Part of the servo drive stand-in: Modbus ASCII (':' hex pairs, LRC, CR LF) and RTU (binary,
// CRC-16 low byte first) framing. A bad checksum or another station gets no reply.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace ServoSimulator
{
    internal static class Modbus
    {
        /// <summary>
        /// Takes one complete frame off the front of pending; false while none is complete.
        /// request is the frame as logged, reply the bytes to send back or null.
        /// </summary>
        public static bool Take(List<byte> pending, out string request, out byte[] reply)
        {
            request = null;
            reply = null;
            if (pending.Count == 0)
                return false;
            if (pending[0] == ':')
            {
                int end = pending.IndexOf((byte)'\n');
                if (end < 0)
                    return false;
                byte[] frame = take(pending, end + 1);
                request = Show(frame);
                reply = ascii(frame);
                return true;
            }
            // RTU: the length follows from the function code (10: from its byte count).
            int length = pending.Count < 2 ? 0 : pending[1] == 0x03 || pending[1] == 0x04 || pending[1] == 0x06 ? 8
                : pending[1] != 0x10 ? -1 : pending.Count < 7 ? 0 : 9 + pending[6];
            if (length < 0)
            {
                request = Show(take(pending, 1));
                return true;
            }
            if (length == 0 || pending.Count < length)
                return false;
            byte[] rtuFrame = take(pending, length);
            request = Show(rtuFrame);
            reply = rtu(rtuFrame);
            return true;
        }

        public static string Show(byte[] frame)
        {
            if (frame[0] == ':')
                return Encoding.ASCII.GetString(frame).TrimEnd('\r', '\n');
            return string.Join(" ", frame.Select(b => b.ToString("X2")));
        }

        private static byte[] take(List<byte> pending, int count)
        {
            byte[] frame = pending.GetRange(0, count).ToArray();
            pending.RemoveRange(0, count);
            return frame;
        }

        private static byte[] ascii(byte[] frame)
        {
            string text = Encoding.ASCII.GetString(frame);
            if (!text.EndsWith("\r\n") || text.Length % 2 != 1 || text.Length < 9)
                return null;
            byte[] data = new byte[(text.Length - 3) / 2];
            for (int i = 0; i < data.Length; i++)
            {
                if (!byte.TryParse(text.Substring(1 + 2 * i, 2), NumberStyles.HexNumber, null, out data[i]))
                    return null;
            }
            if (Lrc(data, data.Length) != 0 || data[0] != Program.Station)
                return null;
            byte[] answer = Program.Answer(data.Skip(1).Take(data.Length - 2).ToArray());
            if (answer == null)
                return null;
            byte[] reply = new byte[answer.Length + 2];
            reply[0] = data[0];
            answer.CopyTo(reply, 1);
            reply[reply.Length - 1] = Lrc(reply, reply.Length - 1);
            StringBuilder sb = new StringBuilder(":");
            foreach (byte b in reply)
                sb.Append(b.ToString("X2"));
            return Encoding.ASCII.GetBytes(sb.Append("\r\n").ToString());
        }

        private static byte[] rtu(byte[] frame)
        {
            if (Crc(frame, frame.Length - 2) != (frame[frame.Length - 2] | frame[frame.Length - 1] << 8) || frame[0] != Program.Station)
                return null;
            byte[] answer = Program.Answer(frame.Skip(1).Take(frame.Length - 3).ToArray());
            if (answer == null)
                return null;
            byte[] reply = new byte[answer.Length + 3];
            reply[0] = frame[0];
            answer.CopyTo(reply, 1);
            int crc = Crc(reply, reply.Length - 2);
            reply[reply.Length - 2] = (byte)crc;
            reply[reply.Length - 1] = (byte)(crc >> 8);
            return reply;
        }

        /// <summary>Two's complement of the byte sum; the sum over a frame with its LRC is 0.</summary>
        public static byte Lrc(byte[] data, int length)
        {
            int sum = 0;
            for (int i = 0; i < length; i++)
                sum += data[i];
            return (byte)-sum;
        }

        public static int Crc(byte[] data, int length)
        {
            int crc = 0xFFFF;
            for (int i = 0; i < length; i++)
            {
                crc ^= data[i];
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? crc >> 1 ^ 0xA001 : crc >> 1;
            }
            return crc;
        }
    }
}
