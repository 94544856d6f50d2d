/*
 * Carries one update for a key slot. DeviceObjectState holds four mutable values set through its
 * constructor, and KeySlotChange wraps one such object as EventArgs so it can be passed to event
 * handlers.
 */
using System;

namespace keydepositor
{
    public class DeviceObjectState
    {
        private int _id;
        private int _humanid;
        private int _object;
        private string _sv;

        public DeviceObjectState(int ID, int HumanID, int ObjectNr, string SV)
        {
            _id = ID; 
            _humanid = HumanID; 
            _object = ObjectNr; 
            _sv = SV;
        }

        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public int HumanID
        {
            get { return _humanid; }
            set { _humanid = value; }
        }
        public int ObjectNr
        {
            get { return _object; }
            set { _object = value; }
        }
        public string SV
        {
            get { return _sv; }
            set { _sv = value; }
        }
    }

    public class KeySlotChange : EventArgs
    {
        public DeviceObjectState DevObjSV
        {
            get { return mAddRule; }
            set { mAddRule = value; }
        }
        /// <summary>
        /// This holds a reference to the given object, not a copy, so later changes to that object
        /// are seen by handlers.
        /// </summary>
        DeviceObjectState mAddRule;  
 
        public KeySlotChange(DeviceObjectState objstate)
        {
            DevObjSV = objstate;
        }
    }
}
