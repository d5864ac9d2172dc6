// Stands in for the servo drive: 65536 16-bit registers addressed group << 8 | command.
using System;

namespace ServoSimulator
{
    internal class Drive
    {
        private readonly ushort[] registers = new ushort[65536];

        public Drive()
        {
            // 2/0x51: the drive's model code 0001, the program's first model (SDH-010A2).
            registers[0x0251] = 1;
        }

        public ushort Get(int address)
        {
            lock (registers)
                return registers[address & 0xFFFF];
        }

        /// <summary>Sets a register from outside (--set, stdin), as the drive itself would.</summary>
        public void Set(int address, ushort value)
        {
            lock (registers)
                registers[address & 0xFFFF] = value;
        }

        /// <summary>A Modbus read of count words from address on.</summary>
        public ushort[] Read(int address, int count)
        {
            lock (registers)
            {
                ushort[] words = new ushort[count];
                for (int i = 0; i < count; i++)
                    words[i] = capture != null && address >= 0x02A1 && address <= 0x02FF ? Captured(address - 0x02A1, i) : registers[(address + i) & 0xFFFF];
                return words;
            }
        }

        /// <summary>A Modbus write of words from address on; then the drive acts on it.</summary>
        public void Write(int address, ushort[] words)
        {
            lock (registers)
            {
                for (int i = 0; i < words.Length; i++)
                    registers[(address + i) & 0xFFFF] = words[i];
                Written(address, words.Length);
            }
        }

        /// <summary>
        /// What the drive does when the program writes registers.
        /// </summary>
        private void Written(int address, int count)
        {
            if (address <= 0x0513 && 0x0513 < address + count && registers[0x0513] == 1)
                StartCapture();
        }

        #region Motor response capture
        // Writing 1 to 5/0x13 captures from what 5/0x09 to 5/0x12 hold: 5/0x09 two item codes (high
        // byte, low byte; channels 1 and 2, on SDH those of channels 3 and 4, and 5/0x0A those of 1
        // and 2), 5/0x10 "00T1" or "00T0" (T: 0 immediate, 1 rising edge, 2 falling edge; a last
        // digit 1 gives 1024 samples a channel, else 512), 5/0x11 the sampling time Ts (0.1 ms),
        // 5/0x12 the trigger level (signed). Channel c (0 to 3) is a sine of amplitude 1000 (c + 1) +
        // 100 x the code in 5/0x09 (high byte for even c, low for odd) and frequency (c + 1) /
        // (256 Ts); an edge trigger starts channel 1 where it crosses the level in that direction,
        // the others in step with it. 2/0x30 then reads 1, and 2/(0xA1 + block) serves samples 14
        // block on of the channel 5/0x14 names (its last digit), each as its low word and then its
        // high word.
        private int[][] capture;

        private void StartCapture()
        {
            int length = (registers[0x0510] & 0xF) == 1 ? 1024 : 512;
            int trigger = registers[0x0510] >> 4 & 0xF;
            double ts = Math.Max((int)registers[0x0511], 1) * 1e-4;
            double phase = 0;
            if (trigger != 0)
            {
                double level = Math.Max(-1, Math.Min(1, (short)registers[0x0512] / Amplitude(0)));
                phase = trigger == 1 ? Math.Asin(level) : Math.PI - Math.Asin(level);
            }
            capture = new int[4][];
            for (int c = 0; c < 4; c++)
            {
                double frequency = (c + 1) / (256 * ts);
                capture[c] = new int[length];
                for (int n = 0; n < length; n++)
                    capture[c][n] = (int)Math.Round(Amplitude(c) * Math.Sin((c + 1) * phase + 2 * Math.PI * frequency * n * ts));
            }
            registers[0x0230] = 1;
        }

        private double Amplitude(int channel)
        {
            int item = channel % 2 == 0 ? registers[0x0509] >> 8 : registers[0x0509] & 0xFF;
            return 1000 * (channel + 1) + 100 * item;
        }

        private ushort Captured(int block, int word)
        {
            int channel = registers[0x0514] & 0xF;
            int sample = block * 14 + word / 2;
            int value = channel < 4 && sample < capture[channel].Length ? capture[channel][sample] : 0;
            return (ushort)(word % 2 == 0 ? value : value >> 16);
        }
        #endregion
    }
}
