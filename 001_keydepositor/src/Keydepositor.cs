namespace keydepositor
{
    ///<summary>
    ///General definitions.
    ///</summary>
    public enum RACSControllerType
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 is not a defined controller type.
        /// </summary>
        PR602LCD = 1,
        RTAT = 2
    }

    ///<summary>
    ///General definitions.
    ///</summary>
    public enum RACSChannelType
    {
        RACS4_UT2USB = 0, // Reader is connected directly by USB
        RACS4_UT4Digi = 1, // Interface reader is connected by RS485
        RACS4_UT4DR = 2, // Interface reader is connected by RS485 to drivers controller.
        /// <summary>
        /// This RTAT value is 3, while RACSControllerType.RTAT is 2, so casting between the two
        /// enums does not match them up.
        /// </summary>
        RACS_RTAT = 3
    }

    ///<summary>
    ///General definitions.
    ///</summary>
    public enum RACSChannelStatus
    {
        /// <summary>
        /// Values 0 to 3 follow a channel from definition to destruction; the error states are kept
        /// apart, from 4 up.
        /// </summary>
        RACS4_ChannelDefined = 0,
        RACS4_ChannelCreated = 1,
        RACS4_ChannelOpened = 2,
        RACS4_ChannelDestroyed = 3,

        RACS4_ChannelOpenError = 4,
        RACS4_ChannelDestroyError = 5
    }

    public enum RACSEventDataBaseModifierCode
    {
        /// <summary>
        /// Every member has an explicit, consecutive value, so a new member should take the next
        /// unused number instead of reusing one.
        /// </summary>
        eventdatabasename = 0, TableEvent = 1, TableEventId = 2, TableEventType = 3, TableEventDate = 4, TableEventLocalization = 5, TableEventCred = 6, TableEventFobid = 7, TableEventValue = 8, TableEventConfirmed = 9, TableEventSended = 10,
        TableEventSourceType = 11, TableInstant = 12, TableEventBox = 13, TableEventPIN = 14, TableEventPhoto = 15, TableInstantCredential = 16,
        TableMail = 17, TableMailId = 18, TableMailDate = 19, TableMailPin = 20, TableMailCredId = 21, TableMailQr = 22, TableMailQrFile = 23, TableMailSended = 24
    }

    internal enum RACSFactorStatus
    {
        /// <summary>
        /// All values fit in one byte, and every value other than Active is a disabled state.
        /// </summary>
        Active = 0x00,									///<Credential Factor is Active
        Disabled = 0x01,								///<Credential Factor is Temporaly Disabled
        DisabledLost = 0x02,							///<Credential Factor is Permanently Disabled because of a Lost
        DisabledStolen = 0x03,							///<Key Factor is Permanently Disabled because of an Stole
        DisabledDamaged = 0x04,							///<Key Factor is Permanently Disabled because of Damaged
        DisabledDestroyed = 0x05						///<Key Factor is Permanently Disabled because to some Detroyed
    }

    internal enum RACSFactorType
    {
        /// <summary>
        /// All values fit in one byte. The card widths rise with the value from 0x02 to 0x07, and
        /// the two general kinds sit at the top of the byte range.
        /// </summary>
        Any = 0x00,										//Any Credential Type
        Pin = 0x01,										//Pin Code Factor, number pad device
        Card16B = 0x02,									//16 Bits Credential Factor
        Card24B = 0x03,									//24 Bits Credential Factor
        Card32B = 0x04,									//32 Bits Credential Factor
        Card40B = 0x05,									//40 Bits Credential Factor
        Card56B = 0x06,									//56 Bits Credential Factor
        Card64B = 0x07,									//64 Bits Credential Factor
        Finger = 0x08,									//Biometric Credential Factor
        GeneralCard = 0xFE,								//General Card Credential Factor
        UserDefined = 0xFF								//User Defined Credential Factor		
    }

    internal enum RACSKeyDepoFunction
    {
        None = 0,
        Settings = 1,
        EventLog = 2,
        KeyStatus = 3
    }

    public enum RACSEventType
    {
        Login = 0
    }

    ///<summary>
    /// Types of status bar.
    /// </summary>
    public enum StatusBarOption
    {
        /// <summary>
        /// Every value except Navigation is a single bit, so options can be combined with OR.
        /// </summary>
        Back = 0x00400000,					// Status shows Back Icons	   
        Clock = 0x00800000,					// Status shows Clock	   
        Expand = 0x00010000,				// Status shows Expand Icons	   
        Home = 0x00200000,					// Status shows Home Icons	   
        /// <summary>
        /// This equals Recent | Home (0x01000000 | 0x00200000), not a bit of its own.
        /// </summary>
        Navigation = 0x01200000,			// Status shows Navigation Icons
        NotificationAlerts = 0x00040000,	// Status notification Alerts
        NotificationIcons = 0x00020000,		// Status shows Notification Icons	   
        NotificationTicker = 0x00080000,	// Status shows Notification Ticket	   
        Recent = 0x01000000,				// Status shows Recent Icons
        SystemInfo = 0x00100000
    }

    internal enum RequestCode
    {
        /// <summary>
        /// Codes must stay distinct so that a returned result matches its request. EnableBluetooth
        /// is kept apart in the 2000 range.
        /// </summary>
        SettingsActivity = 1001,
        UserActivity = 1002,
        CredentialActivity = 1003,
        FactorActivity = 1004,
        RightActivity = 1005,
        ScheduleActivity = 1006,
        AcessRulesActivity = 1007,
        AcessPointKeyFobActivity = 1008,
        UserGroupActivity = 1009,
        MainActivity = 1010,
        ReservationActivity = 1011,
        EventsReportsGeneralActivity = 1012,
        BoxServiceActivity = 1013,
        EnableBluetooth = 2001
    }
}
