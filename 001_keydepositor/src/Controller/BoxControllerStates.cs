using System.Collections.Generic;

namespace keydepositor.Controller
{
    /// <summary>
    /// The personal-deposit (box) state. The start fills it from the settings, and the settings
    /// screens re-apply a setting here when it changes.
    /// </summary>
    public partial class BoxControllerStates
    {
        public static BoxControllerStates Instance { get; } = new BoxControllerStates();

        private BoxControllerStates() { }

        /// <summary>
        /// The working mode, a RCC512mode value: 0 pool, 4 instant.
        /// </summary>
        public int RCC512mode;
        public bool RCC512Paczkomatmode;
        public bool PoolNegative;
        public List<DepoBox> _DepoBox = new List<DepoBox>();
        public List<BoxUser> _BoxUser = new List<BoxUser>();
        public int BoxCount;
        public List<RKDobject> ExternalObjects = new List<RKDobject>();
        public long InstantId;

        // Shown only. Nothing here grants a licence.
        public int LicencseCabinet;

        public int PostExpire;
        public int GracePeriod;

        // The box input states that mean closed and open: "AL" and "NO", swapped by
        // PrefCabinetLockPolar "1".
        public string stateClose = "AL";
        public string stateOpen = "NO";

        public bool _anyreader;
        public bool PrefAutoOpen;
        public bool PrefInstantCardNeeded;
        public bool PrefInstantCardNeededStoreOnly;
        public bool PrefInstantFastStore;
        public bool PrefInstantShowPIN;
        public bool PrefStoreLock;
        public bool MultiPrzechowalnia;
        public bool InstantGroup;
    }

    /// <summary>
    /// One box of the deposit. BoxId counts from 0.
    /// </summary>
    public class DepoBox
    {
        public int BoxId { get; set; }
        public bool DoorOpen { get; set; }
    }

    /// <summary>
    /// A box assigned to a credential.
    /// </summary>
    public class BoxUser
    {
        public long BoxId { get; set; }
        public long UserId { get; set; }
    }
}
