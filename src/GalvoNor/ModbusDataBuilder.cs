/*
 * Builds Modbus ASCII request frames as byte arrays. A frame is ':', station "01", a two-character
 * function code and hex-text fields, followed by a two-character LRC and CR LF. Each builder
 * appends the ASCII fields in order, computes the LRC over everything after ':', and then appends
 * the LRC and the line ending. Reads use function 03, single-word writes use 06, and multi-word
 * writes use 10 with a word count, a byte count and the data words.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace GalvoNor
{
    [Serializable]
    internal static class ModbusDataBuilder
    {
        /// <summary>
        /// Frame delimiters: ':' opens a frame, and CR LF closes it after the LRC.
        /// </summary>
        const byte STX = 58;    // :
        const byte CR = 13;     // \r
        const byte LF = 10;     // \n

        /// <summary>
        /// Every frame built here is addressed to station 01.
        /// </summary>
        const string ADR = "01";
        const string CMD_READ_N_WORD = "03";
        const string CMD_READ_ONLY = "04";
        const string CMD_WRITE_1_WORD = "06";
        const string CMD_WRITE_N_WORD = "10";

        const int INDEX_STX = 0;
        const int INDEX_CMD = 3;
        const int INDEX_DATA = 5;

        const int LENGTH_STX = 1;
        const int LENGTH_ADR = 2;
        const int LENGTH_CMD = 2;
        const int LENGTH_LRC = 2;
        const int LENGTH_CRLF = 2;
        /// <summary>
        /// Register addresses and word counts take four hex characters each; the byte count in a
        /// function 10 frame takes two.
        /// </summary>
        const int LENGTH_ADDRESS = 4;

        const int LENGTH_DATA_COUNT = 4;
        const int LENGTH_DATA_BYTES = 4;

        const int LENGTH_DATA_COUNT_WORDS = 4;
        const int LENGTH_DATA_COUNT_BYTES = 2;

        const int MIN_LENGTH_OF_PACKAGE = 9;

        /// <summary>
        /// Skips a leading ':' so the LRC covers the address through the data. A null frame gives
        /// two zero bytes, not the characters "00".
        /// </summary>
        static byte[] getLrc(byte[] package)
        {
            if (package == null)
                return new byte[2];
            return getLrc(package, package[0] == STX ? 1 : 0, package.Length);
        }

        /// <summary>
        /// Hex pairs from startIndex up to length are summed as bytes and then negated in two's
        /// complement. Pairs that are not hex are skipped. A frame
        /// of 2 bytes or less gives two zero bytes. Example: ":010301000002" sums to 07 and gives
        /// "F9".
        /// </summary>
        static byte[] getLrc(byte[] package, int startIndex, int length)
        {
            byte[] lrc = new byte[2];
            if (package != null && package.Length > LENGTH_LRC)
            {
                #region Declaration variables
                byte num = 0;
                byte cur = 0;
                #endregion

                #region Calculate LRC
                // The loop index stops below length, so length works as an end position rather
                // than a count.
                for (int i = startIndex; i < length; i+= LENGTH_LRC)
                {
                    if (byte.TryParse(Encoding.ASCII.GetString(package, i, LENGTH_LRC), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out cur))
                    {
                        num += cur;
                    }
                }
                // The sum wraps within a byte, so pairs that add up to 0x100 give a sum of 00 and
                // an LRC of "00".
                num = (byte)~num;
                num++;
                string format = $"X{LENGTH_LRC}";
                // The LRC is written as two upper-case hex characters.
                lrc = Encoding.ASCII.GetBytes((((byte)(num & 0xFF)).ToString(format)).ToCharArray(), 0, LENGTH_LRC);
                #endregion
            }
            return lrc;
        }

        /// <summary>
        /// Example: address 0x0100 and 2 words give ":010301000002F9" followed by CR LF, 17 bytes
        /// in all.
        /// </summary>
        public static byte[] ToReadNWordPackage(int address, int wordsCount)
        {
            #region Declaration variables
            List<byte> package = new List<byte>();
            package.Add(STX);
            package.Add((byte)ADR[0]);
            package.Add((byte)ADR[1]);
            package.Add((byte)CMD_READ_N_WORD[0]);
            package.Add((byte)CMD_READ_N_WORD[1]);
            // The address is formatted with X4 and only its first four characters are taken, so an
            // address that formats longer sends just those four.
            byte[] temp = Encoding.ASCII.GetBytes(address.ToString($"X{LENGTH_ADDRESS}").ToCharArray(), 0, LENGTH_DATA_COUNT);
            package.AddRange(temp);
            temp = Encoding.ASCII.GetBytes(wordsCount.ToString($"X{LENGTH_DATA_COUNT}").ToCharArray(), 0, LENGTH_DATA_COUNT);
            package.AddRange(temp);
            temp = getLrc(package.ToArray());
            package.AddRange(temp);
            package.Add(CR);
            package.Add(LF);
            #endregion

            return package.ToArray();
        }

        public static byte[] ToWrite1WordPackage(int address, Int16 wordValue)
        {
            #region Declaration variables
            List<byte> package = new List<byte>();
            package.Add(STX);
            package.Add((byte)ADR[0]);
            package.Add((byte)ADR[1]);
            package.Add((byte)CMD_WRITE_1_WORD[0]);
            package.Add((byte)CMD_WRITE_1_WORD[1]);
            byte[] temp = Encoding.ASCII.GetBytes(address.ToString($"X{LENGTH_ADDRESS}").ToCharArray(), 0, LENGTH_DATA_COUNT);
            package.AddRange(temp);
            // Formatting an Int16 with X4 gives its bit pattern, so -1 is sent as "FFFF".
            temp = Encoding.ASCII.GetBytes(wordValue.ToString($"X{LENGTH_DATA_COUNT}").ToCharArray(), 0, LENGTH_DATA_COUNT);
            package.AddRange(temp);
            temp = getLrc(package.ToArray());
            package.AddRange(temp);
            package.Add(CR);
            package.Add(LF);
            #endregion

            return package.ToArray();
        }

        /// <summary>
        /// Sends two data words with function 10, word count "0002" and byte count "04". The word
        /// array is resized to exactly 2: a shorter array is padded with zeros, and a longer one is cut.
        /// </summary>
        public static byte[] ToWrite2WordPackage(int address, Int16[] words)
        {
            #region Declaration variables
            List<byte> package = new List<byte>();
            package.Add(STX);
            package.Add((byte)ADR[0]);
            package.Add((byte)ADR[1]);
            package.Add((byte)CMD_WRITE_N_WORD[0]);
            package.Add((byte)CMD_WRITE_N_WORD[1]);
            byte[] temp = Encoding.ASCII.GetBytes(address.ToString($"X{LENGTH_ADDRESS}").ToCharArray(), 0, LENGTH_DATA_COUNT);
            package.AddRange(temp);
            if (words.Length != 2)
                Array.Resize(ref words, 2);
            temp = Encoding.ASCII.GetBytes(words.Length.ToString($"X{LENGTH_DATA_COUNT}").ToCharArray(), 0, LENGTH_DATA_COUNT);
            package.AddRange(temp);
            temp = Encoding.ASCII.GetBytes((words.Length * LENGTH_DATA_COUNT_BYTES).ToString($"X{LENGTH_DATA_COUNT_BYTES}").ToCharArray(), 0, LENGTH_DATA_COUNT_BYTES);
            package.AddRange(temp);
            // Each data word is sent as four hex characters in array order, the first element
            // first.
            for (int i = 0; i < words.Length; i++)
            {
                temp = Encoding.ASCII.GetBytes(words[i].ToString($"X{LENGTH_DATA_COUNT}").ToCharArray(), 0, LENGTH_DATA_COUNT);
                package.AddRange(temp);
            }
            temp = getLrc(package.ToArray());
            package.AddRange(temp);
            package.Add(CR);
            package.Add(LF);
            #endregion

            return package.ToArray();
        }

        /// <summary>
        /// The word count comes from the array length, and the byte count is twice that as two hex
        /// characters: 3 words give "0003" and "06". An empty array gives "0000" and "00" with no
        /// data.
        /// </summary>
        public static byte[] ToWriteNWordPackage(int address, Int16[] words)
        {
            #region Declaration variables
            List<byte> package = new List<byte>();
            package.Add(STX);
            package.Add((byte)ADR[0]);
            package.Add((byte)ADR[1]);
            package.Add((byte)CMD_WRITE_N_WORD[0]);
            package.Add((byte)CMD_WRITE_N_WORD[1]);
            byte[] temp = Encoding.ASCII.GetBytes(address.ToString($"X{LENGTH_ADDRESS}").ToCharArray(), 0, LENGTH_DATA_COUNT);
            package.AddRange(temp);
            int num = words.Length;
            temp = Encoding.ASCII.GetBytes(num.ToString($"X{LENGTH_DATA_COUNT}").ToCharArray(), 0, LENGTH_DATA_COUNT);
            package.AddRange(temp);
            num = num * LENGTH_DATA_COUNT_BYTES;
            temp = Encoding.ASCII.GetBytes(num.ToString($"X{LENGTH_DATA_COUNT_BYTES}").ToCharArray(), 0, LENGTH_DATA_COUNT_BYTES);
            package.AddRange(temp);
            for (int i = 0; i < words.Length; i++)
            {
                temp = Encoding.ASCII.GetBytes(words[i].ToString($"X{LENGTH_DATA_COUNT}").ToCharArray(), 0, LENGTH_DATA_COUNT);
                package.AddRange(temp);
            }
            temp = getLrc(package.ToArray());
            package.AddRange(temp);
            package.Add(CR);
            package.Add(LF);
            #endregion

            return package.ToArray();
        }
        /// <param name="package">要運算的資料封包</param>
        /// <param name="startIndex">開始計算的位置</param>
        /// <param name="length">要計算的長度</param>
        public static byte[] GetLrc(byte[] package, int startIndex, int length)
        {
            return getLrc(package, startIndex, length);
        }
    }
}
