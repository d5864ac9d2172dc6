// Stands in for the servo drive: 65536 16-bit registers addressed group << 8 | command.
namespace ServoSimulator
{
    internal class Drive
    {
        private readonly ushort[] registers = new ushort[65536];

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
        /// What the drive does when the program writes registers. Device behaviour a job needs
        /// (computed from what was written) goes here.
        /// </summary>
        private void Written(int address, int count)
        {
        }
    }
}
