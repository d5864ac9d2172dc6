/*
 * Builds, sends and checks Modbus-style frames that write values to a device or read values from
 * it, over a serial port with ASCII or RTU framing, or over a USB link that carries the ASCII
 * framing. Callers pass and receive data as ASCII hex characters. The RTU methods turn each
 * character pair into a byte on the way out and back into two characters on the way in, so a
 * caller's buffer has the same form on every transport. ASCII frames are closed with the LRC
 * helper and RTU frames with the CRC helper, and the same helpers are rerun over replies to check
 * them. The serial methods share one retry scheme driven by read timeouts, while the USB methods
 * raise a shared flag, wait on a second one and try up to three transactions.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Text.RegularExpressions;
using System.Globalization;
using GalvoNor.Properties;

namespace GalvoNor
{
	/// <summary>
	/// Each public method handles one direction over one transport, builds fresh packet arrays on
	/// every call and reaches shared state only through GlobalVariable's serial port, USB object,
	/// message table and flags.
	/// </summary>
	internal class CommunicationActivator : ICommunication
	{
		/// <summary>
		/// ':' opens every ASCII frame, and the read methods require it at the start of a reply.
		/// </summary>
		private const byte STX = (byte)':';
		/// <summary>
		/// Every ASCII frame ends with CR and then LF in its last two bytes.
		/// </summary>
		private const byte LF = (byte)'\n';
		private const byte CR = (byte)'\r';
		private const byte ETX = (byte)'\x03';
		private const byte ENQ = (byte)'\x05';
		private const byte ACK = (byte)'\x06';
		private const byte NAK = (byte)'\x0015';

        #region ASCII轉接板

        /// <summary> 以下列方式傳送：<para>26 04 01 0001值</para></summary>
        /// <param name="group">參數群組</param>
        /// <param name="command">指令號碼</param>
        /// <param name="write_data">要寫入的資料，為ASCII碼傳送資料</param>
        /// <param name="offset">扣掉陣列前面n個元素的大小</param>
        /// <param name="count">data count有幾個資料點</param>
        public bool ASCII_PCtoDSP(int group, int command, ref byte[] write_data, int offset, int count,out string errMsg)
        {
            // With the shared serial port closed, the call fails at once with a stored message and
            // nothing is sent.
            if (!GlobalVariable.RS232.IsOpen)
            {
                errMsg = GlobalVariable.MessageString[2];
                return false;
            }
            //扣掉陣列前面n個元素的大小
            if (count == 8)
            {
                // A count of 8 is widened to 14, so a block write copies 14 characters from
                // write_data starting at offset, and the array must hold offset + 14 bytes. A
                // count of 4 with an 8-byte array instead shrinks the caller's array to 4 bytes
                // through the ref parameter.
                count += 6;
            }
            //寫入的資料小於2byte1組    
            if (count == 4 && write_data.Length == 8)
            { Array.Resize<byte>(ref write_data, count); }//把長度超過的捨棄
            //根據count判斷封包大小 數字為enter+校驗值+LF
            byte[] outpacket = new byte[13 + count];
            bool command_succeed = false;
            errMsg = "";

            // 設定封包字頭
            outpacket[0] = STX;
            //業界通訊協定慣例, Least Significant Byte(LSB)放前面, Most Significant Byte (MSB)放後面, E.g. 3000 是用"12 08"傳送, 不是用"08 12"
            //設定傳送站台
            string tempstr = Settings.Default.Station.ToString("X2");
            // The station number goes out as two uppercase hex characters, so station 1 becomes
            // '0','1'.
            outpacket[1] = (byte) tempstr[0];
            outpacket[2] = (byte)tempstr[1]; //因為是string 所以取陣列的方式為[0]，[1]

            // READ or Write
            //套的格式為block write
            outpacket[3] = Convert.ToByte('1');
            outpacket[4] = Convert.ToByte('0');

            if (count == 4)
            {
                outpacket[3] = Convert.ToByte('0');
                outpacket[4] = Convert.ToByte('6'); //single write
            }

            // Group
            tempstr = group.ToString("X2");
            // Group and command are each sent as two hex characters, in the same way as the
            // station.
            outpacket[5] = (byte)tempstr[0];
            outpacket[6] = (byte)tempstr[1];

            // Command 這邊傳送進來的command是從pos_gid_data在index 1取出的數字
            tempstr = command.ToString("X2");
            outpacket[7] = (byte) tempstr[0];
            outpacket[8] = (byte) tempstr[1];

            // 丟值 把write_data給丟入packet內
            for (int i = 0; i < count; i++)
            {
                // write_data is copied as raw bytes, so it must already hold ASCII hex characters.
                outpacket[9 + i] = write_data[offset + i];
            }

            // generate LRC and modify checksum
            LRC(outpacket, 9 + count);

            // footer
            outpacket[outpacket.Length - 2] = CR;
            // LRC wrote positions 9+count and 10+count, and with CR LF this fills all 13+count
            // bytes: a single write has 9 header characters, 4 data characters, 2 LRC characters
            // and 2 terminators, giving 17.
            outpacket[outpacket.Length - 1] = LF;

            // prepare for incoming packet
            byte[] inpacket = null;
            if (count == 4)
            {
                // A single write is answered by an echo of the whole request, so the reply buffer
                // takes the request's length of 17 bytes.
                inpacket = new byte[outpacket.Length]; //這邊設計地不好，其實long packet可以包短packet
            }
            else if (count == 14)
            {
                // A block-write reply is read as 17 bytes, of which only the first 13 are compared
                // with the request; the next two are checked as an LRC.
                inpacket = new byte[17];//不知道為什麼會有17 bytes 應該要15 bytes才對
            }

            int index;
            // partialReply records whether the last timeout came after some bytes (true) or after
            // none (false), and stays null until the first timeout. A switch between the two
            // resets the retry counter.
            bool? partialReply = null;
            try
            {
                // Stale input is dropped once, before the first send, so the first byte read
                // should be the start of the reply.
                GlobalVariable.RS232.DiscardInBuffer();
                // 最多重送4次
                for (int retry = 0; retry < 4; retry++)
                {
                    // initialize index
                    index = 0;

                    // send out packet
                    GlobalVariable.RS232.Write(outpacket, 0, outpacket.Length);
                    // The first reply byte may take up to 1000 ms; after it arrives the limit
                    // falls to 50 ms per byte, so a stalled reply is caught quickly.
                    GlobalVariable.RS232.ReadTimeout = 1000;

                    // Every TimeoutException in this block, including those the drain loops
                    // provoke on purpose, reaches the catch below with index showing how far the
                    // read got.
                    try
                    {
                        // read first byte, measure time
                        inpacket[index] = (byte)GlobalVariable.RS232.ReadByte();
                        index++;

                        GlobalVariable.RS232.ReadTimeout = 50;

                        // continue to read until index reach packet length 
                        while (index < inpacket.Length)
                        {
                            inpacket[index] = (byte)GlobalVariable.RS232.ReadByte();
                            index++;
                        }

                        if (count == 4)
                        {
                            for (byte i = 0; i < inpacket.Length; i++)
                            {
                                // check whether the response as same as origin packet
                                if (outpacket[i] != inpacket[i])
                                {
                                    // On a mismatch the port is read until the 50 ms timeout
                                    // fires. Because index is then above zero, the catch treats
                                    // this as a partial reply and the loop sends the frame again.
                                    while (true)
                                        GlobalVariable.RS232.ReadByte();
                                }
                            }
                        }
                        if (count == 14)
                        {
                            // Only the first 13 bytes are compared with the request: the header
                            // and the first four data characters. The last four are the reply's
                            // LRC and CR LF.
                            for (byte i = 0; i < inpacket.Length - 4; i++)
                            {
                                // check whether the response as same as origin packet
                                if (outpacket[i] != inpacket[i])
                                {
                                    while (true)
                                        GlobalVariable.RS232.ReadByte();
                                }
                            }
                            //傳送回來的兩bytes是檢查和
                            //在block write回應並不傳資料 看LRC就好
                            byte[] tmppacket = new byte[inpacket.Length];
                            // The LRC is recomputed into a copy so that the received characters at
                            // positions 13 and 14 stay unchanged for the comparison below.
                            Array.Copy(inpacket, tmppacket, inpacket.Length - 4);
                            LRC(tmppacket, inpacket.Length - 4);
                            tmppacket[tmppacket.Length - 2] = CR;
                            tmppacket[tmppacket.Length - 1] = LF;

                            // Compares the two recomputed LRC characters with the ones received,
                            // and drains the port on any difference.
                            for (long i = inpacket.Length - 4; i < inpacket.Length - 2; i++)
                            {
                                // check whether the response as same as origin packet
                                if (tmppacket[i] != inpacket[i])
                                {
                                    while (true)
                                        GlobalVariable.RS232.ReadByte();
                                }
                            }
                        }
                        // 若成功接收則無訊息
                        return true;
                    }
                    catch (TimeoutException ex)
                    {
                        // 回應逾時
                        if (index == 0)
                        {
                            // 無收到任何回應
                            if (partialReply == true)
                            {
                                // A silent timeout that follows a partial one starts the count
                                // again from zero.
                                retry = 0;
                            }
                            partialReply = false;
                            // Tracing silent replies: retry 0 and retry 1 each pause one second
                            // and resend, and the silent timeout on retry 2 returns the exception
                            // text, after three sends and about two seconds of pauses.
                            if (retry == 2)
                            {
                                errMsg = ex.Message;
                                return false;
                            }
                            else
                            {
                                Thread.Sleep(1000);
                                continue;
                            }
                        }
                        else
                        {
                            // 收到前面部分回應，判繫統狀態為傳輸中
                            if (partialReply == false)
                            {
                                // A partial reply that follows silent ones resets the count.
                                // Partial replies get no pause, so four of them in a row end the
                                // loop with the generic message below.
                                retry = 0;
                            }
                            partialReply = true;
                        }
                    }
                }
                // Reached only when all four attempts ended in partial replies or in drained
                // mismatches.
                errMsg = GlobalVariable.MessageString[3];
            }
            catch (InvalidOperationException ex)
            {
                // A port closed partway through the call raises InvalidOperationException; it and
                // IOException both end the call with their own message.
                errMsg = ex.Message;
            }
            catch (IOException ex)
            {
                errMsg = ex.Message;
            }
            return false;
        }

        /// <summary> 以下列方式傳送：<para>26 12 08 07値</para></summary>
        public bool RTU_PCtoDSP(int group, int command, ref byte[] write_data, int offset, int count,out string errMsg)
        {
            // Same closed-port check as the ASCII write.
            if (!GlobalVariable.RS232.IsOpen)
            {
                errMsg = GlobalVariable.MessageString[2];
                return false;
            }

            // Count widening and shrinking follow the same rules as in ASCII_PCtoDSP.
            if (count == 8)
            {
                count += 6;
            }
            if (count == 4 && write_data.Length == 8)
            { Array.Resize<byte>(ref write_data, count); }
            // Two ASCII characters become one byte, so 4 characters give 2 data bytes and 14 give
            // 7. Station, function, group, command and a 2-byte CRC are added, so a single write
            // is 6 + 2 = 8 bytes and a block write is 13.
            int bytecount = count / 2;
            byte[] outpacket = new byte[6 + bytecount];
            bool command_succeed = false;
            errMsg = "";

            // Station
            outpacket[0] = (byte)Settings.Default.Station;

            // Function Code
            outpacket[1] = 0x10; // block-write
            // 0x10 and 0x06 are the Modbus write-multiple and write-single function codes. Group
            // and command take the two bytes that Modbus uses for the register address.
            if (count == 4)
            {
                outpacket[1] = 0x06; // single-write
            }

            // Group
            outpacket[2] = (byte)group;

            // Command
            outpacket[3] = (byte)command;

            // 轉換字型 把ascii轉成byte陣列
            // Write Data
            int j = 0;
            for (int i = 0; i < count; i = i + 2)
            {
                // Parses a pair such as "3A" into 0x3A. A pair that is not hex makes byte.Parse
                // throw here, before the try, so the exception reaches the caller.
                outpacket[4 + j] = byte.Parse(Encoding.ASCII.GetString(write_data, offset + i, 2), System.Globalization.NumberStyles.HexNumber);
                j++;
            }

            // generate CRC and modify checksum
            CRC(outpacket, 4 + bytecount);

            // prepare for incoming packet
            byte[] inpacket = null;
            if (count == 4)
            {
                // A single write is echoed in full, so the reply is as long as the request.
                inpacket = new byte[outpacket.Length];
            }
            else if (count == 14)
            {
                // A block-write reply is 8 bytes: station, function, group, command, two bytes and
                // the CRC.
                inpacket = new byte[8];
            }

            // echo back answer //因為block write 只會回傳六個bytes
            byte[] expectedPacket = new byte[8];
            // The expected block-write reply is taken from the request's first six bytes plus a
            // fresh CRC. For a 7-byte write these six bytes are station, function, group, command
            // and the first two data bytes.
            for (int i = 0; i < 6; i++)
            {
                expectedPacket[i] = outpacket[i];
            }
            CRC(expectedPacket, 6);

            // initialize index
            int index;
            bool? partialReply = null;
            try
            {
                GlobalVariable.RS232.DiscardInBuffer();
                // 最多重送4次，每次讀 300 ms
                for (int retry = 0; retry < 4; retry++)
                {
                    // initialize index
                    index = 0;

                    // send out packet
                    GlobalVariable.RS232.Write(outpacket, 0, outpacket.Length);
                    // RTU waits 300 ms for the first byte, where ASCII waits 1000 ms.
                    GlobalVariable.RS232.ReadTimeout = 300;

                    try
                    {
                        // read first byte, measure time
                        inpacket[index] = (byte)GlobalVariable.RS232.ReadByte();
                        index++;

                        GlobalVariable.RS232.ReadTimeout = 50;
                        // continue to read until index reach packet length
                        while (index < inpacket.Length)
                        {
                            inpacket[index] = (byte)GlobalVariable.RS232.ReadByte();
                            index++;
                        }
                        //下面兩個if是送值確認回應與接受是否一致用的
                        if (count == 4)
                        {
                            // A single-write reply must match the request byte for byte, CRC
                            // included.
                            for (int i = 0; i < inpacket.Length; ++i)
                            {
                                // check whether the response as same as origin packet
                                if (outpacket[i] != inpacket[i])
                                {
                                    // Same drain-until-timeout as in the ASCII write, which leads
                                    // to a resend.
                                    while (true)
                                        GlobalVariable.RS232.ReadByte();
                                }
                            }
                        }
                        if (count == 14)
                        {
                            for (int i = 0; i < inpacket.Length; ++i)
                            {
                                // check whether the response as same as origin packet
                                if (expectedPacket[i] != inpacket[i])
                                {
                                    // A block-write reply that differs from expectedPacket drains
                                    // the port until a timeout and is retried.
                                    while (true)
                                        GlobalVariable.RS232.ReadByte();
                                }
                            }
                        }
                        // 若成功接收則無訊息
                        return true;
                    }
                    catch (TimeoutException ex)
                    {
                        // 回應逾時
                        if (index == 0)
                        {
                            // 無收到任何回應
                            if (partialReply == true)
                            {
                                // The retry counting here matches ASCII_PCtoDSP: three silent
                                // timeouts return the exception text, and four partial or
                                // mismatched replies fall through to the generic message.
                                retry = 0;
                            }
                            partialReply = false;
                            if (retry == 2)
                            {
                                errMsg = ex.Message;
                                return false;
                            }
                            else
                            {
                                Thread.Sleep(1000);
                                continue;
                            }
                        }
                        else
                        {
                            // 收到前面部分回應，判繫統狀態為傳輸中
                            if (partialReply == false)
                            {
                                retry = 0;
                            }
                            partialReply = true;
                        }
                    }
                }
                // Reached after four attempts that each ended in a partial or mismatched reply.
                errMsg = GlobalVariable.MessageString[3];
            }
            catch (InvalidOperationException ex)
            {
                errMsg = ex.Message;
            }
            catch (IOException ex)
            {
                errMsg = ex.Message;
            }
            return false;
        }

        public bool USB_PCToDSP(int group, int command, ref byte[] write_data, int offset, int count, out string errMsg)
        {
            // When the USB object is closed, ForcedClose picks one of two stored messages. No flag
            // has been raised yet on this path.
            if (!GlobalVariable.USB.IsOpen)
            {
                if (GlobalVariable.USB.ForcedClose)
                {
                    //force to be closed because some reasons except the power is supplied by USB
                    errMsg = GlobalVariable.MessageString[67];
                }
                else
                {
                    //因為模組是透過USB供電，所以會當USB介面突然拔掉時，馬上作反應
                    errMsg = GlobalVariable.MessageString[69];
                }
                return false;
            }

            // Count widening and shrinking follow the same rules as in the serial writes.
            if (count == 8)
            {
                count += 6;
            }
            if (count == 4 && write_data.Length == 8)
            { Array.Resize<byte>(ref write_data, count); }

            //告知輔助執行緒目前在手動通訊
            Interlocked.Exchange(ref GlobalVariable.ReadyCommunicationFlag, 1);
            
            // 如果有USB移除的狀況發生，先停止手動通訊直到處理完畢再通行
            do { } while (GlobalVariable.HandleUSBRemovedMessageFlag == 1);

            // Before this point ReadyCommunicationFlag was set to 1, and the empty do-while spins
            // without sleeping until HandleUSBRemovedMessageFlag is no longer 1. Both return paths
            // below set the flag back to 0.
            errMsg = "";
            // Set on each attempt; becomes true as soon as any compared byte differs from the
            // request.
            bool isEchoNotEqual;

            // 設定封包大小
            byte[] outpacket = new byte[13 + count];

            // 設定封包字頭
            outpacket[0] = STX;

            // 業界通訊協定慣例, Least Significant Byte(LSB)放前面, Most Significant Byte (MSB)放後面,
            // E.g. 3000 是用"12 08"傳送, 不是用"08 12"
            // 設定傳送站台
            string tempstr = Settings.Default.Station.ToString("X2");
            // The frame layout and LRC are the same as in ASCII_PCtoDSP, so the request is 13 +
            // count bytes.
            outpacket[1] = (byte)tempstr[0];
            outpacket[2] = (byte)tempstr[1];

            // 讀寫模式
            //預設為block write
            outpacket[3] = Convert.ToByte('1');
            outpacket[4] = Convert.ToByte('0');

            if (count == 4)
            {
                outpacket[3] = Convert.ToByte('0');
                outpacket[4] = Convert.ToByte('6'); //single write
            }

            // 指令群組
            tempstr = group.ToString("X2");
            outpacket[5] = (byte)tempstr[0];
            outpacket[6] = (byte)tempstr[1];

            // Command 這邊傳送進來的command是從pos_gid_data在index 1取出的數字
            tempstr = command.ToString("X2");
            outpacket[7] = (byte)tempstr[0];
            outpacket[8] = (byte)tempstr[1];

            // 丟值Modbus ASCII Code
            for (int i = 0; i < count; i++)
            {
                outpacket[9 + i] = write_data[offset + i];
            }

            // 加總值及反相，呼叫LRC function
            LRC(outpacket, 9 + count);

            // footer package長度減兩個是0D 0A
            outpacket[outpacket.Length - 2] = CR;
            outpacket[outpacket.Length - 1] = LF;

            byte[] inpacket = null;
            if (count == 4)
            {
                // Reply sizes match the serial ASCII write: a full echo of 17 bytes for a single
                // write and 17 bytes for a block write.
                inpacket = new byte[outpacket.Length];
            }
            else if (count == 14) // for block write
            {
                inpacket = new byte[17];
            }

            try
            {
                // Up to three transactions. A timeout and an echo mismatch both move straight to
                // the next attempt, with no pause.
                for (int retry = 0; retry < 3; retry++)
                {
                    try
                    {
                        GlobalVariable.USB.Transaction(outpacket, inpacket, true);
                        //檢查傳送與接收之資料是否一致，除了LRC
                        isEchoNotEqual = false;
                        // Compares all but the last four bytes, the LRC and CR LF, so 13 bytes are
                        // checked for either reply size.
                        for (int i = 0; i < inpacket.Length - 4; i++)
                        {
                            if (outpacket[i] != inpacket[i])
                            {
                                isEchoNotEqual = true;
                                break;
                            }
                        }

                        if (!isEchoNotEqual)
                        {
                            // The flag is cleared before returning, so the other thread sees the
                            // manual exchange as finished.
                            Interlocked.Exchange(ref GlobalVariable.ReadyCommunicationFlag, 0);
                            // 成功收到通訊訊息，不顯示訊息視窗
                            return true;
                        }
                    }
                    //當無法在規定時間內成功通訊時丟出此Exception
                    catch (TimeoutException)
                    {
                    }
                }
                // After three failed attempts, the stored message has the character for "write"
                // appended.
                errMsg = GlobalVariable.MessageString[70] + "寫";
            }
            //當傳送的Package元素數量和接收的Package元素數量不同時丟出此例外
            catch (InvalidOperationException ex)
            {
                errMsg = ex.Message;
            }
            catch (IOException ex)
            {
                errMsg = ex.Message;
            }
            //當USB因power不足造成意外而被強制關掉時，丟出重新定義的PowerOffException
            catch (SI_USB.PowerOffException ex)
            {
                errMsg = ex.Message;
            }
            // Every failure path, including three failed attempts, calls ForceAvailable(false)
            // before the flag is cleared; the USB read does not make this call.
            GlobalVariable.USB.ForceAvailable(false);

            //告訴輔助執行緒，停止通訊
            Interlocked.Exchange(ref GlobalVariable.ReadyCommunicationFlag, 0);
            return false;
        }
        #endregion

        #region 144Lighter 直接送至DSP
        /// <summary> 讀取："3a 30 31 30 33 <para>[1前面導的數字2代表傳什麼模式是讀寫模式或型態]</para>01指令號碼<para>[前面導訊息DATA大小(00400)]</para>0002[4個數字代表libary大小]<para>[CHKSum檢查欄位]&0D0A(^M^J)</para>"</summary>
        public bool ASCII_DSPtoPC(int group, int command, ref byte[] saveBuf, int offset, int count,out string errMsg)
        {
            if (!GlobalVariable.RS232.IsOpen)
            {
                errMsg = GlobalVariable.MessageString[2];
                return false;
            }
            // 設定封包大小
            byte[] outpacket = new byte[17];

            errMsg = "";

            // count is the number of ASCII characters wanted and each register takes four, so
            // count 8 requests size 2, sent below as "0002".
            int size = count / 4;
            outpacket[0] = STX; // 表示封包開始→ :

            // 傳送站台
            string tempstr = Settings.Default.Station.ToString("X2");
            outpacket[1] = (byte)tempstr[0];
            outpacket[2] = (byte)tempstr[1];

            bool command_succeed = false;

            // READ or Write
            outpacket[3] = Convert.ToByte('0');// here is not issue
            // '0','3' is the block-read function code. A reply must echo these two characters.
            outpacket[4] = Convert.ToByte('3');// here is not issue

            // Group
            tempstr = group.ToString("X2"); // here is not issue
            outpacket[5] = (byte)tempstr[0];
            outpacket[6] = (byte)tempstr[1];

            // Command
            tempstr = command.ToString("X2");
            outpacket[7] = (byte)tempstr[0];
            outpacket[8] = (byte)tempstr[1];

            // DATA size // here is not issue
            tempstr = size.ToString("X4");
            // Four hex characters carry the register count, most significant digit first.
            outpacket[9] = (byte)tempstr[0];
            outpacket[10] = (byte)tempstr[1];
            outpacket[11] = (byte)tempstr[2];
            outpacket[12] = (byte)tempstr[3];


            // generate LRC and modify checksum
            LRC(outpacket, 13);

            // footer
            outpacket[15] = CR; // 表示字尾 // here is not issue
            // The request is always 17 bytes: 13 header and size characters, 2 LRC characters,
            // then CR LF.
            outpacket[16] = LF;// 表示字尾 // here is not issue

            // 加上冗長部份
            byte[] inpacket = new byte[11 + count]; // here is not issue

            // The reply buffer holds 11 + count bytes: 7 for ':', station, function and byte
            // count, then count data characters, the LRC and CR LF. For count 8 that is 19 bytes.
            int index;
            bool? partialReply = null;

            // 儲存接收到封包的總檢查值
            byte lc1;
            byte lc2;

            // 解析接受到封包的資料長度
            byte length;

            try
            {
                // Input is cleared once, before the first send, as in the serial writes.
                GlobalVariable.RS232.DiscardInBuffer(); // 清空目前通訊埠的輸入緩衝區(InBuffer)

                // 最多重送4次
                for (int retry = 0; retry < 4; retry++)
                {
                    // initialize index
                    index = 0;

                    // 將訊息封包寫入通訊埠當中
                    GlobalVariable.RS232.Write(outpacket, 0, outpacket.Length);
                    // Same timing as the ASCII write: 1000 ms for the first byte, then 50 ms per
                    // byte.
                    GlobalVariable.RS232.ReadTimeout = 1000;

                    try
                    {
                        // 讀通訊埠中的資料讀取第一個位元
                        inpacket[index] = (byte)GlobalVariable.RS232.ReadByte();
                        index++;

                        GlobalVariable.RS232.ReadTimeout = 50;
                        while (index < inpacket.Length)
                        {
                            inpacket[index] = (byte)GlobalVariable.RS232.ReadByte();
                            index++;
                        }

                        // The received LRC characters are saved first, because the LRC call below
                        // overwrites those positions with the value it computes.
                        lc1 = inpacket[inpacket.Length - 4];
                        lc2 = inpacket[inpacket.Length - 3];

                        // LRC returns false when some character pair in the reply is not hex. The
                        // port is then drained until a timeout, which leads to a resend.
                        if (!LRC(inpacket, inpacket.Length - 4))
                        {
                            // LRC checking sum
                            while (true)
                                GlobalVariable.RS232.ReadByte();
                        }

                        // 確認前5碼是否一樣
                        if (!byte.TryParse(Encoding.ASCII.GetString(inpacket, 5, 2), NumberStyles.HexNumber, null,
                                           out length) ||
                            inpacket[0] != STX ||
                            inpacket[1] != outpacket[1] ||
                            inpacket[2] != outpacket[2] ||
                            inpacket[3] != outpacket[3] ||
                            inpacket[4] != outpacket[4] ||
                            length != size * 2 || // here is not issue
                            inpacket[inpacket.Length - 4] != lc1 ||
                            inpacket[inpacket.Length - 3] != lc2 ||
                            inpacket[inpacket.Length - 2] != CR ||
                            inpacket[inpacket.Length - 1] != LF)
                        {
                            // A reply is rejected when the recomputed LRC differs from lc1 or lc2,
                            // when the header or function does not echo the request, when the
                            // frame start or terminators are wrong, or when the byte count in
                            // characters 5 and 6 is not size*2 (for example "04" for two
                            // registers). Otherwise the count data characters from index 7 are
                            // copied into saveBuf at offset.
                            while (true)
                                GlobalVariable.RS232.ReadByte();
                        }

                        // 讀完資料後因為前面有檢驗所以copy 7個byte後的資料下來
                        Array.Copy(inpacket, 7, saveBuf, offset, count);

                        // 若成功接收則無訊息
                        return true;
                    }
                    catch (TimeoutException ex)
                    {
                        // 回應逾時
                        if (index == 0)
                        {
                            // 無收到任何回應
                            if (partialReply == true)
                            {
                                // Retry counting matches the serial write methods.
                                retry = 0;
                            }
                            partialReply = false;
                            if (retry == 2)
                            {
                                errMsg = ex.Message;
                                return false;
                            }
                            else
                            {
                                Thread.Sleep(1000);
                                continue;
                            }
                        }
                        else
                        {
                            // 收到前面部分回應，判繫統狀態為傳輸中
                            if (partialReply == false)
                            {
                                retry = 0;
                            }
                            partialReply = true;
                        }
                    }
                }
                // Reached after four attempts that each ended in a partial reply or a rejected
                // frame.
                errMsg = GlobalVariable.MessageString[3];
            }
            catch (InvalidOperationException ex)
            {
                // Any exception other than these, such as a saveBuf too small for offset + count,
                // is not caught here.
                errMsg = ex.Message;
            }
            catch (IOException ex)
            {
                errMsg = ex.Message;
            }
            return false;
        }

        /// <summary> 讀取：  "26 01 08"起始字段 <para>80 00共兩字節添加錯誤檢測</para></summary>
        public bool RTU_DSPtoPC(int group, int command, ref byte[] saveBuf, int offset, int count,out string errMsg)
        {
            // 設定封包大小
            byte[] outpacket = new byte[8];
            // This method has no open-port check. A closed port makes Write throw
            // InvalidOperationException, which the catch below turns into errMsg.
            bool command_succeed = false;
            errMsg = "";
            // size has the same meaning as in the ASCII read: count characters divided by four per
            // register.
            int size = count / 4;
            
            outpacket[0] = (byte)Settings.Default.Station;
            // 0x03 is the Modbus read function code; group and command again fill the two address
            // bytes.
            outpacket[1] = 0x03; // block-read
            outpacket[2] = (byte)group;
            outpacket[3] = (byte)command;
            // Register count, high byte then low byte, so size 2 gives 0x00 0x02.
            outpacket[4] = (byte)((size & 0xFF00) >> 8);
            outpacket[5] = (byte)(size & 0xFF);

            
            // generate CRC and modify checksum
            CRC(outpacket, 6);

            // inpacket
            byte[] inpacket = new byte[5 + size * 2];

            // Before this point the reply buffer was sized at 5 + size*2 bytes: station, function,
            // byte count, size*2 data bytes and the CRC, so two registers give 9 bytes.
            int index;
            bool? partialReply = null;
            try
            {
                GlobalVariable.RS232.DiscardInBuffer();
                // 最多重送4次，每次讀 300 ms
                for (int retry = 0; retry < 4; retry++)
                {
                    // initialize index
                    index = 0;

                    // send out packet
                    GlobalVariable.RS232.Write(outpacket, 0, outpacket.Length);
                    // 300 ms for the first reply byte, then 50 ms per byte.
                    GlobalVariable.RS232.ReadTimeout = 300;

                    try
                    {
                        // read first byte, measure time
                        inpacket[index] = (byte)GlobalVariable.RS232.ReadByte();
                        index++;

                        GlobalVariable.RS232.ReadTimeout = 50;
                        // continue to read until index reach packet length
                        while (index < inpacket.Length)
                        {
                            inpacket[index] = (byte)GlobalVariable.RS232.ReadByte();
                            index++;
                        }

                        // The received CRC bytes are saved because the CRC call below overwrites
                        // them. Equality after the recompute means the checksum matched.
                        byte lsb = inpacket[inpacket.Length - 2];
                        byte msb = inpacket[inpacket.Length - 1];

                        CRC(inpacket, inpacket.Length - 2);

                        // Station and function must echo the request, and the byte-count field
                        // must equal size*2.
                        if (inpacket[0] != outpacket[0] ||
                            inpacket[1] != outpacket[1] ||
                            inpacket[2] != size * 2 ||
                            inpacket[inpacket.Length - 2] != lsb ||
                            inpacket[inpacket.Length - 1] != msb)
                        {
                            while (true)
                                GlobalVariable.RS232.ReadByte();
                        }

                        //轉換成ASCII Code到PC這邊
                        int i = 0;
                        // Data starts at index 3, after station, function and byte count. Each
                        // byte becomes two uppercase hex characters, so 0x3A writes '3','A'.
                        // saveBuf thus receives count characters in the same form as the ASCII
                        // read.
                        int j = 3;
                        while (i < count)
                        {
                            string temp = inpacket[j].ToString("X2");
                            saveBuf[offset + i] = (byte)temp[0];
                            saveBuf[offset + i + 1] = (byte)temp[1];
                            i += 2;
                            j++;
                        }


                        // 成功訊息
                        return true;
                    }
                    catch (TimeoutException ex)
                    {
                        // 回應逾時
                        if (index == 0)
                        {
                            // 無收到任何回應
                            if (partialReply == true)
                            {
                                // Retry counting matches the other serial methods.
                                retry = 0;
                            }
                            partialReply = false;
                            if (retry == 2)
                            {
                                errMsg = ex.Message;
                                return false;
                            }
                            else
                            {
                                Thread.Sleep(1000);
                                continue;
                            }
                        }
                        else
                        {
                            // 收到前面部分回應，判繫統狀態為傳輸中
                            if (partialReply == false)
                            {
                                retry = 0;
                            }
                            partialReply = true;
                        }
                    }
                }
                // Reached when all four attempts ended in partial or rejected replies.
                errMsg = GlobalVariable.MessageString[3];
            }
            catch (InvalidOperationException ex)
            {
                errMsg = ex.Message;
            }
            catch (IOException ex)
            {
                errMsg = ex.Message;
            }
            return false;
        }

        /// <summary>
        /// 讀取：  "26 01 08"起始字段 <para>80 00共兩字節添加錯誤檢測</para>
        /// </summary>
        public bool USB_DSPtoPC(int group, int command, ref byte[] saveBuf, int offset, int count, out string errMsg)
        {
            // 供電來自usb，模組確實有接上的情況下才送資料
            if (!GlobalVariable.USB.IsOpen)
            {
                // When the USB object is closed, ForcedClose picks one of two stored messages, and
                // the flag is never raised on this path.
                if (GlobalVariable.USB.ForcedClose)
                {
                    //force to be closed because some reasons except the power is supplied by USB
                    errMsg = GlobalVariable.MessageString[67];
                }
                else
                {
                    //因為模組是透過USB供電，所以會當USB介面突然拔掉時，馬上作反應
                    errMsg = GlobalVariable.MessageString[69];
                }
                return false;
            }
            //告知輔助執行緒目前在手動通訊
            Interlocked.Exchange(ref GlobalVariable.ReadyCommunicationFlag, 1);

            // 如果有USB移除的狀況發生，先停止手動通訊直到處理完畢再通行
            do { } while (GlobalVariable.HandleUSBRemovedMessageFlag == 1);

            // By this point ReadyCommunicationFlag is 1 and the removal flag has been waited out,
            // as in USB_PCToDSP.
            errMsg = "";
            // Request and reply sizes follow the serial ASCII read: a 17-byte request and an 11 +
            // count byte reply.
            int size = count / 4;
            //封包結構
            byte[] outpacket = new byte[17];
            byte[] inpacket = new byte[11 + count];

            // 設定封包字頭
            outpacket[0] = STX; //:
            // 業界通訊協定慣例, Least Significant Byte(LSB)放前面, Most Significant Byte (MSB)放後面,
            // E.g. 3000 是用"12 08"傳送, 不是用"08 12"
            // 設定傳送站台
            string tempstr = Settings.Default.Station.ToString("X2");
            outpacket[1] = (byte)tempstr[0];
            outpacket[2] = (byte)tempstr[1];

            // 讀寫模式
            outpacket[3] = Convert.ToByte('0'); //0x30
            outpacket[4] = Convert.ToByte('3'); //0x33 block read

            // 指令群組
            tempstr = group.ToString("X2");
            outpacket[5] = (byte)tempstr[0];
            outpacket[6] = (byte)tempstr[1];

            // 指令號碼
            tempstr = command.ToString("X2");
            outpacket[7] = (byte)tempstr[0];
            outpacket[8] = (byte)tempstr[1];

            // 資料量大小
            tempstr = size.ToString("X4");
            outpacket[9] = (byte)tempstr[0];
            outpacket[10] = (byte)tempstr[1];
            outpacket[11] = (byte)tempstr[2];
            outpacket[12] = (byte)tempstr[3];


            // generate LRC and modify checksum
            LRC(outpacket, 13);

            // footer
            outpacket[15] = CR;//0x0d
            outpacket[16] = LF;//0x0a

            try
            {
                // some times connection may crash due to checksum error of Transaction,
                // so execute 3 times and stop
                for (int retry = 0; retry < 3; retry++)
                {
                    try
                    {
                        // Input is not discarded and there is no pause between attempts; each of
                        // the three attempts is one Transaction call.
                        GlobalVariable.USB.Transaction(outpacket, inpacket, true);

                        // 儲存封包總檢查值
                        byte lc1 = inpacket[inpacket.Length - 4];
                        byte lc2 = inpacket[inpacket.Length - 3];

                        // The && chain runs LRC first, so the recomputed characters are in place
                        // before lc1 and lc2 are compared. Any false term skips the copy and the
                        // loop tries again.
                        byte length;
                        // 確認前5碼是否一樣
                        if (
                            LRC(inpacket, inpacket.Length - 4) &&
                            byte.TryParse(Encoding.ASCII.GetString(inpacket, 5, 2), NumberStyles.HexNumber, null, out length) &&
                            inpacket[0] == STX &&
                            inpacket[1] == outpacket[1] &&
                            inpacket[2] == outpacket[2] &&
                            inpacket[3] == outpacket[3] &&
                            inpacket[4] == outpacket[4] &&
                            length == size * 2 &&
                            inpacket[inpacket.Length - 4] == lc1 &&
                            inpacket[inpacket.Length - 3] == lc2 &&
                            inpacket[inpacket.Length - 2] == CR &&
                            inpacket[inpacket.Length - 1] == LF)
                        {
                            // The count data characters after the 7-byte header go into saveBuf at
                            // offset.
                            Array.Copy(inpacket, 7, saveBuf, offset, count);//from inpacket offset 7byte

                            // 成功收到通訊訊息，不顯示訊息視窗
                            Interlocked.Exchange(ref GlobalVariable.ReadyCommunicationFlag, 0);
                            return true;
                        }
                    }
                    //當無法在規定時間內成功通訊時丟出此Exception
                    catch (TimeoutException)
                    {
                    }
                }
                // After three failed attempts, the stored message has the character for "read"
                // appended.
                errMsg = GlobalVariable.MessageString[70] + "讀";
            }
            //當傳送的Package元素數量和接收的Package元素數量不同時丟出此例外
            catch (InvalidOperationException ex)
            {
                errMsg = ex.Message;
            }
            catch (IOException ex)
            {
                errMsg = ex.Message;
            }
            //當USB因power不足造成意外而被強制關掉時，丟出重新定義的PowerOffException
            catch (SI_USB.PowerOffException ex)
            {
                errMsg = ex.Message;
            }
            //告訴輔助執行緒，停止通訊
            Interlocked.Exchange(ref GlobalVariable.ReadyCommunicationFlag, 0);
            return false;
        }
        #endregion

        /// <summary> 用來轉換成ASCII CODE傳輸 </summary>
        private bool LRC(byte[] packet, int length)
        {
            // Treats packet[1] to packet[length-1] as hex character pairs, adds them modulo 256,
            // and stores the two's complement as two uppercase hex characters at length and
            // length+1. For example, pairs 01 03 01 02 00 02 add to 0x09; ~0x09 is 0xF6, and
            // adding one gives 0xF7, written as 'F','7'. If a pair is not hex it returns false and
            // writes nothing.
            byte sum = 0;
            byte inByte;

            // from 2nd byte to xth byte
            for (int i = 1; i < length; i += 2)
            {
                // Starting at index 1 skips the ':' frame start. length minus one must be even for
                // the last pair to end at length-1; every caller's length (13, 9 + count with
                // count 4 or 14, or a reply length minus 4) meets this.
                if (!byte.TryParse(Encoding.ASCII.GetString(packet, i, 2), NumberStyles.HexNumber,
                                   null, out inByte))
                    return false;
                // The byte addition wraps past 255, which gives the modulo-256 sum.
                sum += inByte;
            }

            // Bitwise NOT and then adding one negates the sum, so the frame's pairs plus the LRC
            // add up to zero modulo 256.
            sum = (byte)~sum;
            sum++;
            //字串化
            string temp = ((byte)(sum & 0xFF)).ToString("X2");
            // Callers must leave two free bytes at length for the result.
            packet[length] = (byte)temp[0];
            packet[length + 1] = (byte)temp[1];
            return true;
        }

        // 12 08 07 FF FF FF F9
        private void CRC(byte[] packet, int length)
        {
            //初始化reg為全1
            int reg = 0xFFFF;
            // The standard Modbus CRC-16: the register starts at 0xFFFF, each byte is XORed into
            // its low bits, then eight right shifts each XOR in 0xA001 when the bit shifted out
            // was 1.
            int j;
            for (int i = 0; i < length; ++i)
            {
                reg = reg ^ packet[i];
                for (int k = 0; k < 8; ++k)
                {
                    // j holds the bit about to be shifted out, which decides whether the
                    // polynomial is applied.
                    j = reg & 0x0001;
                    reg = reg >> 1;
                    if (j == 1)
                    {
                        //CRC的多項式公式
                        reg = reg ^ 0xA001;
                    }
                }
            }
            // The CRC is stored low byte first, then high byte, at length and length+1. Callers
            // size their arrays so these two bytes fit.
            packet[length] = (byte)(reg & 0xFF);
            packet[length + 1] = (byte)((reg & 0xFF00) >> 8);
        }
    }
}
