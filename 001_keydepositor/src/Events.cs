/*
 * Defines event-argument types that carry values from whatever raises an event to the handlers
 * attached to it through EventHandler<T>. Each type wraps one to three values in private fields,
 * behind public get/set properties, and fills them from its constructor. The types share no state
 * and need no call order. Because the setters are public and every handler of one raise gets the
 * same instance, a handler that assigns a property changes what later handlers see.
 */
using Android.Views;
using System;
using System.Collections.Generic;

namespace keydepositor
{
    /// <summary>
    /// Carries one door flag exactly as the raiser passes it; nothing here says which of true or
    /// false means open.
    /// </summary>
    public class CabinetDoorChange : EventArgs
    {
        private bool mDoorState;

        public bool DoorState
        {
            get { return mDoorState; }
            set { mDoorState = value; }
        }

        public CabinetDoorChange(bool doorstate)
        {
            DoorState = doorstate;
        }
    }

    public class CabinetTamperChange : EventArgs
    {
        private bool mDoorState;

        /// <summary>
        /// TamperState has its own mDoorState field, separate from the field of the same name in
        /// CabinetDoorChange.
        /// </summary>
        public bool TamperState
        {
            get { return mDoorState; }
            set { mDoorState = value; }
        }

        public CabinetTamperChange(bool doorstate)
        {
            TamperState = doorstate;
        }
    }

    /// <summary>
    /// Pairs a numeric code with free text; neither is checked, so Memo can be null and ValueCode
    /// can be any int, negative included.
    /// </summary>
    public class ControllerStatesGeneralEvent : System.EventArgs
    {
        private int mAddRule;
        private string mMemo;

        public int ValueCode
        {
            get { return mAddRule; }
            set { mAddRule = value; }
        }

        public string Memo
        {
            get { return mMemo; }
            set { mMemo = value; }
        }

        public ControllerStatesGeneralEvent(int Code, string memo)
        {
            ValueCode = Code;
            Memo = memo;
        }
    }

    /// <summary>
    /// Bundles a string value with two integer ids. The constructor takes them in the order
    /// CardCode2, ID, HumanId, which fill Value, id and hid.
    /// </summary>
    public class ControllerStatesFobCDIEvent : System.EventArgs
    {
        private string mAddRule;
        private int _id;
        private int _hid;
        public string Value
        {
            get { return mAddRule; }
            set { mAddRule = value; }
        }

        public int id
        {
            get { return _id; }
            set { _id = value; }
        }

        public int hid {
            get { return _hid; }
            set { _hid = value; }
        }

        public ControllerStatesFobCDIEvent(string CardCode2, int ID, int HumanId)
        {
            Value = CardCode2;
            id = ID;
            hid = HumanId;
        }
    }

    /// <summary>
    /// Holds the card code as a string, so it can keep leading zeros or letters that the long-based
    /// fob types cannot.
    /// </summary>
    public class ControllerStatesCDIEvent : System.EventArgs
    {
        private string mAddRule;

        public string Value
        {
            get { return mAddRule; }
            set { mAddRule = value; }
        }

        public ControllerStatesCDIEvent(string CardCode)
        {
            Value = CardCode;
        }
    }

    /// <summary>
    /// Uses a long, so codes above int's range of about 2.1 billion still fit.
    /// </summary>
    public class ControllerStatesFobEvent : System.EventArgs
    {
        private long mAddRule;

        public long Value
        {
            get { return mAddRule; }
            set { mAddRule = value; }
        }

        public ControllerStatesFobEvent(long CardCode)
        {
            Value = CardCode;
        }
    }

    /// <summary>
    /// Same shape as ControllerStatesFobEvent, but as a separate type it lets handlers subscribe to
    /// removal apart from arrival.
    /// </summary>
    public class ControllerStatesFobEventRemove : System.EventArgs
    {
        private long mAddRule;

        public long Value
        {
            get { return mAddRule; }
            set { mAddRule = value; }
        }

        public ControllerStatesFobEventRemove(long CardCode)
        {
            Value = CardCode;
        }
    }

    public class ControllerStatesChangeLoginEvent : System.EventArgs
    {
        private bool mAddRule;

        public bool Value
        {
            get { return mAddRule; }
            set { mAddRule = value; }
        }

        public ControllerStatesChangeLoginEvent(bool CardCode)
        {
            Value = CardCode;
        }
    }

    /// <summary>
    /// Carries two strings: Code, set from addrule, and Value. Either may be null.
    /// </summary>
    public class ExternalCredentialEvent : System.EventArgs
    {
        private string mAddRule;
        private string mValue;

        public string Code
        {
            get { return mAddRule; }
            set { mAddRule = value; }
        }

        public string Value
        {
            get { return mValue; }
            set { mValue = value; }
        }

        public ExternalCredentialEvent(string addrule, string val)
        {
            Code = addrule;
            Value = val;
        }
    }

    public class SoundEvent : System.EventArgs
    {
        private string mAddRule;

        public string Code
        {
            get { return mAddRule; }
            set { mAddRule = value; }
        }

        public SoundEvent(string addrule)
        {
            Code = addrule;
        }
    }

    public class MQTTAuthEvent : System.EventArgs
    {
        private string mAddEvent;

        public string Value
        {
            get { return mAddEvent; }
            set { mAddEvent = value; }
        }

        public MQTTAuthEvent(string KU)
        {
            Value = KU;
        }
    }

    public class MQTTKeyUserEvent : System.EventArgs
    {
        /// <summary>
        /// Holds the list reference it is given, not a copy. Adding or removing items after the
        /// event is raised changes the list that every holder sees.
        /// </summary>
        private List<KeyUser> mAddEvent;

        public List<KeyUser> Value
        {
            get { return mAddEvent; }
            set { mAddEvent = value; }
        }

        public MQTTKeyUserEvent(List<KeyUser> KU)
        {
            Value = KU;        
        }
    }


}
