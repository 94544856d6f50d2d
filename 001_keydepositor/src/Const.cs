/*
 * Holds mutable static settings that the whole app shares: five integer timings, each starting at
 * 30, and a flag that starts as false.
 */
namespace keydepositor
{
    public class Const
    {
        public Const() { }
        public static int TimePrealarm = 30;
        public static int TimeAlarm = 30;
        public static int TimeToCloseDoor = 30;
        public static int TimeToGetKey = 30;
        public static int TimeIdleness = 30;
        public static bool HideErrorSound = false;

        
    }
}
