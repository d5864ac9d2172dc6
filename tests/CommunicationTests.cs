/*
 * Checks the serial link to the servo drive through Communication and MainForm against a simulated
 * drive that the whole test collection shares. It covers one-word and two-word writes and reads in
 * both Modbus framings, opening and closing the configured port, polling on a worker thread,
 * retries on silence or a bad checksum, and address translation by a per-servo-type ini file.
 * GlobalVariable.ServoType, the port and the simulator outlive each test, so tests that change
 * them restore them in finally blocks. The answer helper stops the simulator and serves the drive
 * end of the port itself, counting requests and writing a fixed reply.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using GalvoNor.Properties;
using Xunit;

namespace GalvoNor.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, so only one test at a time drives the
    /// shared simulator and the global RS232 port.
    /// </summary>
    [Collection(ServoSimulatorFixture.Collection)]
    public class CommunicationTests
    {
        private readonly ServoSimulatorFixture drive;

        /// <summary>
        /// xUnit passes in the collection's single fixture instance, so every test in the
        /// collection sees the same drive registers and log.
        /// </summary>
        public CommunicationTests(ServoSimulatorFixture drive)
        {
            this.drive = drive;
        }

        /// <summary>
        /// Each OnlineModeChanged call adds the flag and a semicolon to Calls, so one string shows
        /// the order of the notifications the main form sends its MDI children.
        /// </summary>
        private class OnlineRecorder : FunctionForm
        {
            public string Calls = "";
            public override void OnlineModeChanged(bool bOnline) { Calls += bOnline + ";"; }
        }

        // Modbus mode, servo type (SDH: CommunicationAdapter, SDA: CommunicationActivator) and the
        // frames the simulator must log: one-word write and its echo, two-word write and its reply.
        [Theory]
        [InlineData(0, "SDH", ":0106041112349E", ":0106041112349E", ":0110035400020456780009BB", ":01100354000296")]
        [InlineData(0, "SDA", ":0106041112349E", ":0106041112349E", ":0110035400020456780009BB", ":01100354000296")]
        [InlineData(1, "SDH", "01 06 04 11 12 34 D5 88", "01 06 04 11 12 34 D5 88", "01 10 03 54 00 02 04 56 78 00 09 B2 07", "01 10 03 54 00 02 00 5C")]
        [InlineData(1, "SDA", "01 06 04 11 12 34 D5 88", "01 06 04 11 12 34 D5 88", "01 10 03 54 00 02 04 56 78 00 09 B2 07", "01 10 03 54 00 02 00 5C")]
        public void WritesAWordAndATwoWordValueAndReadsThemBack(int modbusMode, string servoType, params string[] frames)
        {
            // Mode 0 gives ASCII frames (colon, hex characters, LRC), and mode 1 gives binary
            // frames, which the log shows as spaced hex bytes ending in a CRC.
            drive.Online(modbusMode);
            // The servo type decides which class carries the exchange, as the data comment says;
            // both classes must put identical frames on the line.
            GlobalVariable.ServoType = (ServoTypes)Enum.Parse(typeof(ServoTypes), servoType);
            // Discards the traffic logged so far, so the TakeLog after the exchange holds only
            // this test's frames.
            drive.TakeLog();
            try
            {
                WriteAWordAndATwoWordValueAndReadThemBack(drive);
                string log = drive.TakeLog();
                // In ":0106041112349E", slave 01 and function 06 write the single register 0x0411,
                // built from group 4 and offset 0x11, with 0x1234, and the drive echoes the whole
                // frame; function 10 then writes 0002 registers (04 bytes) from 0x0354, and the
                // reply repeats only the address and the count.
                Assert.Contains("< " + frames[0], log);
                Assert.Contains("> " + frames[1], log);
                Assert.Contains("< " + frames[2], log);
                Assert.Contains("> " + frames[3], log);
            }
            finally
            {
                // Puts back the servo type the other tests assume, even when an assertion fails.
                GlobalVariable.ServoType = ServoTypes.SDH;
            }
        }

        /// <summary>Writes 1234 to 4/0x11 and 0x00095678 to 3/0x54 through Communication and reads them back.</summary>
        internal static void WriteAWordAndATwoWordValueAndReadThemBack(ServoSimulatorFixture drive)
        {
            // The word from offset 2 of a longer buffer.
            byte[] word = Encoding.ASCII.GetBytes("001234");
            // Offset 2 and length 4 take only "1234" out of "001234", so PCtoDSP must read just
            // the slice it is given.
            Assert.True(Communication.PCtoDSP(4, 0x11, ref word, 2, 4, out string errMsg), errMsg);
            // Two words as the forms send them: "000204", low word, high word.
            byte[] twoWords = Encoding.ASCII.GetBytes("00020456780009");
            // The buffer holds the register count 0002 and the byte count 04 ahead of the eight
            // value characters, and it shows up unchanged after the address 0354 in the logged
            // frame; the length 8 counts only the value characters.
            Assert.True(Communication.PCtoDSP(3, 0x54, ref twoWords, 0, 8, out errMsg), errMsg);
            // The low word 0x5678 lands at 0x0354 and the high word 0x0009 at the next register,
            // 0x0355, which together form the 32-bit value 0x00095678.
            Assert.Equal(0x1234, drive.Get(0x0411));
            Assert.Equal(0x5678, drive.Get(0x0354));
            Assert.Equal(0x0009, drive.Get(0x0355));

            byte[] read = new byte[4];
            // The read returns the register as four hex characters in the caller's buffer.
            Assert.True(Communication.DSPtoPC(4, 0x11, ref read, 0, 4, out errMsg), errMsg);
            Assert.Equal("1234", Encoding.ASCII.GetString(read));
            read = new byte[8];
            // The two-word read gives back the same low-then-high order that the write used,
            // "5678" then "0009".
            Assert.True(Communication.DSPtoPC(3, 0x54, ref read, 0, 8, out errMsg), errMsg);
            Assert.Equal("56780009", Encoding.ASCII.GetString(read));
        }

        [Fact]
        public void OnlineOpensThePortOfTheSettingsAndAWrongPortStaysOffline()
        {
            // Online(0) aims the settings at the simulator's port, and closing RS232 afterwards
            // makes SetOnline have to open it again itself.
            drive.Online(0);
            GlobalVariable.RS232.Close();
            using (MainForm mainForm = new MainForm())
            {
                // A child of the MDI parent lets the test see which online and offline
                // notifications SetOnline sends out.
                OnlineRecorder child = new OnlineRecorder { MdiParent = mainForm };
                mainForm.Show();
                child.Show();
                // Clears any notifications raised while the forms were shown, so only SetOnline's
                // calls are compared.
                child.Calls = "";
                Assert.True(mainForm.SetOnline(true));
                Assert.True(GlobalVariable.RS232.IsOpen);
                Assert.Equal(drive.PortNames[0], GlobalVariable.RS232.PortName);
                Assert.True(Settings.Default.Online);
                Assert.True(mainForm.SetOnline(false));
                Assert.False(GlobalVariable.RS232.IsOpen);
                // A port name that does not exist makes the open fail; SetOnline then returns
                // false, leaves the port closed and stores Online as false.
                Settings.Default.ComPort = drive.PortNames[0] + "-missing";
                Assert.False(mainForm.SetOnline(true));
                Assert.False(GlobalVariable.RS232.IsOpen);
                Assert.False(Settings.Default.Online);
                // Online, offline and then the failed attempt give True, False, False, so the
                // failed open still tells the children the mode is offline.
                Assert.Equal("True;False;False;", child.Calls);
            }
        }

        [Fact]
        public void PollStartsOnAWorkerEndsOnTheUiThreadAndWaitsWhileContinuing()
        {
            drive.Online(0);
            // The poll reads group 2 at offset 0, which is register 0x0200, so setting it to 1
            // makes the poll's result "0001".
            drive.Set(0x0200, 1);
            using (MainForm mainForm = new MainForm())
            {
                mainForm.Show();
                Settings.Default.Online = true;
                int uiThread = Thread.CurrentThread.ManagedThreadId, startThread = 0, endThread = 0, starts = 0;
                string ended = null;
                // The first delegate runs the read on a worker thread, and its bytes go to the
                // second delegate, which must run back on the UI thread; starts is incremented
                // with Interlocked because it is written off the UI thread and read on it.
                mainForm.AddAsyncCommunication(mainForm, delegate
                {
                    startThread = Thread.CurrentThread.ManagedThreadId;
                    Interlocked.Increment(ref starts);
                    byte[] data = new byte[4];
                    Communication.DSPtoPC(2, 0, ref data, 0, 4, out string errMsg);
                    return data;
                }, delegate (byte[] data)
                {
                    endThread = Thread.CurrentThread.ManagedThreadId;
                    ended = Encoding.ASCII.GetString(data);
                });
                // Pump keeps the message loop running until the condition holds, which lets the
                // UI-thread callback run.
                Ui.Pump(() => ended != null);
                Assert.Equal("0001", ended);
                Assert.NotEqual(uiThread, startThread);
                Assert.Equal(uiThread, endThread);

                // While ContinuingCommunicationFlag is set, the poll must not start again: after
                // 300 ms for a running cycle to finish, the count must stay the same for another
                // 500 ms, and clearing the flag must let it grow once more.
                mainForm.ContinuingCommunicationFlag = true;
                Ui.Pump(() => false, 300);
                int startsWhileSet = starts;
                Ui.Pump(() => false, 500);
                Assert.Equal(startsWhileSet, starts);
                mainForm.ContinuingCommunicationFlag = false;
                Ui.Pump(() => starts > startsWhileSet);
                Assert.True(starts > startsWhileSet);
            }
        }

        // A silent drive: three tries with a pause after each silent one, then the timeout's message.
        [Fact]
        public void ReadFailsAfterItsRetriesWhenTheDriveIsSilent()
        {
            // In binary mode a read request is eight bytes (slave, function, two-byte address,
            // two-byte count, two-byte CRC), which is the requestLength handed to answer.
            drive.Online(1);
            Stopwatch watch = Stopwatch.StartNew();
            string errMsg = null;
            byte[] data = new byte[4];
            // With a null reply the helper only counts requests, and DSPtoPC must give up after
            // three of them.
            int requests = answer(8, null, () => Communication.DSPtoPC(2, 0, ref data, 0, 4, out errMsg));
            Assert.Equal(3, requests);
            // The error text equals TimeoutException's default message, so the serial timeout's
            // own message is passed through.
            Assert.Equal(new TimeoutException().Message, errMsg);
            // The 2 to 8 second window fits three timed-out tries with their pauses; a much
            // quicker failure would mean the pauses were skipped.
            Assert.InRange(watch.ElapsedMilliseconds, 2000, 8000);
        }

        // A reply with a wrong LRC or CRC is asked for again, four times, then MessageString[3].
        [Theory]
        [InlineData(0, 17, new byte[] { (byte)':', (byte)'0', (byte)'1', (byte)'0', (byte)'3', (byte)'0', (byte)'2', (byte)'0', (byte)'0', (byte)'0', (byte)'1', (byte)'F', (byte)'8', 13, 10 })]
        [InlineData(1, 8, new byte[] { 0x01, 0x03, 0x02, 0x00, 0x01, 0x79, 0x85 })]
        public void AReplyWithAWrongChecksumIsRetriedThenFails(int modbusMode, int requestLength, byte[] reply)
        {
            // A read request is 17 bytes in ASCII mode (a colon, 14 hex characters, then CR and
            // LF) and 8 in binary mode; the helper replies only once it has a whole request.
            drive.Online(modbusMode);
            string errMsg = null;
            byte[] data = new byte[4];
            // Four requests are counted before DSPtoPC gives up, against three for the silent
            // drive above.
            Assert.Equal(4, answer(requestLength, reply, () => Communication.DSPtoPC(2, 0, ref data, 0, 4, out errMsg)));
            Assert.Equal(GlobalVariable.MessageString[3], errMsg);
        }

        /// <summary>
        /// Stands in for the drive while the simulator is stopped: answers each request of
        /// requestLength bytes with reply (null: silence) while call runs, which must fail.
        /// Returns the number of requests.
        /// </summary>
        private int answer(int requestLength, byte[] reply, Func<bool> call)
        {
            // With the simulator stopped, only this helper answers on the drive end of the port.
            drive.StopSimulator();
            // The test thread sets done and the reader loop reads it; the 100 ms ReadTimeout makes
            // the loop check done at least that often.
            bool done = false;
            int requests = 0;
            try
            {
                using (SerialPort line = new SerialPort(drive.DrivePortNames[0]) { ReadTimeout = 100 })
                {
                    line.Open();
                    Thread thread = new Thread(() =>
                    {
                        byte[] buffer = new byte[requestLength];
                        // got adds up partial reads until a whole request of requestLength bytes
                        // is in; then it goes back to zero, the request is counted and the reply,
                        // if any, is written back.
                        for (int got = 0; !done;)
                        {
                            try
                            {
                                got += line.Read(buffer, got, requestLength - got);
                            }
                            catch (TimeoutException)
                            {
                                // A timeout only means no byte came in for 100 ms, so the loop
                                // goes round to check done again.
                                continue;
                            }
                            if (got < requestLength)
                                continue;
                            got = 0;
                            requests++;
                            if (reply != null)
                                line.Write(reply, 0, reply.Length);
                        }
                    });
                    thread.Start();
                    // call runs on this thread and must fail, while the reader keeps answering
                    // until done is set.
                    Assert.False(call());
                    done = true;
                    // Join waits until the loop has seen done, so the port is disposed only after
                    // its last read and requests is final.
                    thread.Join();
                }
            }
            finally
            {
                // Setting done again here also ends the reader loop when call or an assertion
                // throws, and the simulator is always restarted for later tests.
                done = true;
                drive.StartSimulator();
            }
            return requests;
        }

        [Fact]
        public void AdapterTranslatesAnAddressWithAnEntryAndPassesOneWithout()
        {
            // The SDAP file overrides entries of the base SDA file; the test writes it into the
            // output folder and deletes it afterwards.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Communication", "Configuration", "CommunicationParameterSettiings_SDAP.ini");
            // PA420 comes before PA42, so a match on the name's prefix would pick the wrong entry;
            // PA42 maps to 0x0412.
            File.WriteAllText(file, "[PA]\nPA420=0x0999,1\nPA42=0x0412,1\n");
            GlobalVariable.ServoType = ServoTypes.SDAP;
            try
            {
                // PA42 is 0x0411 in the base (SDA) file; PA420 must not match it.
                Assert.Equal(0x0412, CommunicationAdapter.TranslateAddress(4, 0x11));
                // Group 7 offset 0x77 has no entry, so it passes through as 0x0777, with the group
                // in the high byte and the offset in the low byte.
                Assert.Equal(0x0777, CommunicationAdapter.TranslateAddress(7, 0x77));
            }
            finally
            {
                File.Delete(file);
                GlobalVariable.ServoType = ServoTypes.SDH;
            }
        }
    }
}
