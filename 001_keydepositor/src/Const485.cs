/*
 * Gathers fixed values for bus frames: two six-entry id tables, numeric indexes, literal frame
 * strings, and a lookup that turns a command name into its frame text. Callers such as
 * GetKeyDialog pass lookup results straight into a ValnerioFrameObj. A string with a {0}
 * placeholder must be filled with string.Format before it is used.
 */
namespace keydepositor
{
    public class Const485
    {
        /// <summary>
        /// This array and VALNERIO485MCXHumanida both hold six values, so an index valid in one is
        /// valid in the other.
        /// </summary>
        public static int[] VALNERIO485MCXida = new int[] { 144, 145, 146, 147, 148, 149 };

        public static int[] VALNERIO485MCXHumanida = new int[] { 900, 901, 902, 903, 904, 905 };

        /// <summary>
        /// These three are static fields rather than const, so they can be reassigned at run time,
        /// while the indexes below are const.
        /// </summary>
        public static int MCT82CH_CDI = 9;
        public static int MCT82CH_LatchState = 2;
        public static int V2lock = 3;

        /// <summary>
        /// Values repeat across names: both tamper indexes are 2, and MCX_doorlock and MCX_emg are
        /// both 3, so a value alone does not tell which name it came from.
        /// </summary>
        public const int ControlPanel_tamper = 2;

        public const int MCX_tamper = 2;
        public const int MCX_doorcontact = 4;
        public const int MCX_doorcontactv2 = 6;
        public const int MCX_doorlock = 3;
        public const int MCX_ppoz = 7;
        public const int MCX_emg = 3;


        /// <summary>
        /// Each alert string has an off string with the same leading number, 18 or 19, that ends in
        /// :SV:0.
        /// </summary>
        public const string MCX_tamperalert = "18:SV:PT=FF-02-xx";
        public const string MCX_tamperalertoff = "18:SV:0";

        public const string MCX_dooralert = "19:SV:PT=FF-02-xx";
        public const string MCX_dooralertoff = "19:SV:0";


        /// <summary>
        /// Filled with string.Format, like DepositClose in the lookup below;
        /// string.Format(DepositOpen, 5) gives "5:SV:PT=FF-01-01".
        /// </summary>
        public static string DepositOpen = "{0}:SV:PT=FF-01-01";


        /// <summary>
        /// Returns null for any name not listed, including one that differs only in letter case,
        /// since a string switch compares exactly. Some names share one string: ReturnKeyWrongId
        /// and WrongFobStart both give "03:SV:PT=AA-01-FFFF", and KeySlotBlueOn and EmptyBox both
        /// give "05:SV:1".
        /// </summary>
        public static string VALNERIO485SVEnum(string type)
        {
            switch (type)
            {
                case "KeySlotLedArmOn":
                    return "03:SV:1"; 
                case "KeySlotLedArmOff":
                    return "03:SV:0"; 
                case "KeySlotLedDisarmOn":
                    return "04:SV:1"; 
                case "KeySlotLedDisarmOff":
                    return "04:SV:0";
                case "KeySlotBlueOn":
                    return "05:SV:1"; 
                case "KeySlotBlueOff":
                    return "05:SV:0"; 
                case "KeySlotOrangeOn":
                    return "06:SV:1"; 
                case "KeySlotOrangeOff":
                    return "06:SV:0"; 
                case "DepositClose":
                    return "{0}:SV:0"; //value placeholder
                case "ReturnKeyWrongId":
                    return "03:SV:PT=AA-01-FFFF"; 
                case "ReturnKeyWrongPos":
                    return "06:SV:PT=AA-01-FFFF"; 
                case "ReturnKeyWrongPosOff":
                    return "06:SV:0"; 
                case "ReturnKeyWrongIdOff":
                    return "03:SV:0"; 
                case "KeySlotOpen":
                    return "07:SV:PT=F0-01-01";
                case "KeySlotClose":
                    return "08:SV:PT=F0-01-01";
                case "DoorOpen":
                    return "12:SV:PT=F0-01-01"; 
                case "DoorClose":
                    return "13:SV:PT=F0-01-01"; 
                case "DoorSHClose":
                    return "13:SV:PT=FFFF-01-08"; 
                case "DoorSHOpen":
                    return "12:SV:PT=FFFF-01-09"; 
                case "DoorOpenEM":
                    return "12:SV:1"; 
                case "DoorSHCloseStop":
                    return "13:SV:0";
                case "DoorSHOpenStop":
                    return "12:SV:0"; 
                case "TestRed":
                    return "03:SV:PT=FFFF-03-01";
                case "TestGreen":
                    return "04:SV:PT=FFFF-03-01";
                case "TestBlue":
                    return "05:SV:PT=FFFF-03-01";
                case "TestOrange":
                    return "06:SV:PT=FFFF-03-01";
                case "WrongFobStart":
                    return "03:SV:PT=AA-01-FFFF"; 
                case "WrongFobStop":
                    return "03:SV:0"; 
                case "ReturnKey":
                    return "04:SV:PT=A8-01-01"; 
                case "TestGreenAdr":
                    return "04:SV:PT=FF-01-01"; 
                case "EmptyBox":
                    return "05:SV:1"; 
                case "FullBox":
                    return "05:SV:0"; 
            }
            return null;
        }
    }
}
