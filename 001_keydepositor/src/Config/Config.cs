/*
 * Declares enums for alarm handling: an alarm's pending or archived state, numeric alarm codes,
 * and indices 0 to 9 naming alarm database parts.
 */
namespace keydepositor.Config
{
    public enum AlarmStatusEnum
    {
        /// <summary>
        /// Status starts at 1, so a default zero value matches no named member.
        /// </summary>
        Pending = 1,
        Archive = 2
    }

    public enum AlarmCodeEnum
    {
        GetFobToLong = 0x01,										//Fobs not returned after set time.
        NoReturnFobOnTime = 0x29,
        CabinetTamper = 0x04,
        MD70Tamper = 0x23,
        DoorForceOpen = 0x05,
        FireAlarmBegin = 0x2B,
        FireAlarmEnd = 0x2C,
        DoorCabinetOpen = 0x2E,
        ControlPanelTamper = 0x5C
    }

    public enum AlarmDataBaseModifierCode
    {
        AlertDBname = 0, Table = 1, TableId = 2, TableDate = 3, TableSource = 4, TableCode = 5,
        TableStatus = 6, TableConfirmed = 7, TableDateEnd = 8, TableCredential = 9
    }
}
