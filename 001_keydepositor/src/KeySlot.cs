using System;

namespace keydepositor
{
    /// <summary>
    /// One key-slot module as the bus last read it. CDI is the module's answer text, "FA:" when
    /// it did not answer.
    /// </summary>
    public class KeySlot
    {
        public int Id { get; set; }
        public int HumanId { get; set; }
        public bool LatchState { get; set; }
        public string CDI { get; set; }
        public bool Lock { get; set; }
        public bool LedGreen { get; set; }
        public bool LedRed { get; set; }
        public bool Communication { get; set; }

        /// <summary>
        /// Id is the packed bus id and HumanId the decimal address (0x35 and 305). latchState is
        /// object 2 of the module reading "NO:AL", communication whether object 2 answered. The
        /// bus passes false and 0 for the third, ninth, eleventh and twelfth arguments, which
        /// nothing reads.
        /// </summary>
        public KeySlot(int id, int humanId, bool unused3, bool latchState, string cdi, bool lockState, bool ledGreen, bool ledRed,
            bool unused9, bool communication, bool unused11, int unused12)
        {
            Id = id;
            HumanId = humanId;
            LatchState = latchState;
            CDI = cdi;
            Lock = lockState;
            LedGreen = ledGreen;
            LedRed = ledRed;
            Communication = communication;
        }
    }

    /// <summary>
    /// Who took a key: KeyId is the fob, UserId the credential, Taken when and Slot from which
    /// slot. Present is true once the key is back in its slot.
    /// </summary>
    public class KeyUser
    {
        public long KeyId { get; set; }
        public long UserId { get; set; }
        public bool Present { get; set; }
        public DateTime Taken { get; set; }
        public int Slot { get; set; }
    }
}
