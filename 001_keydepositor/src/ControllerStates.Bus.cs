using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using EPSOcomm;
using keydepositor.Config;
using keydepositor.Controller;

namespace keydepositor
{
    public partial class ControllerStates
    {
        // For the main screen: a cabinet door opened or closed, a tamper contact, and a module that
        // stopped answering (ValueCode 10) or answers again (11), with its address as Memo.
        public event EventHandler<CabinetDoorChange> mCabinetDoorChange;
        public event EventHandler<CabinetTamperChange> mCabinetTamperChange;
        public event EventHandler<ControllerStatesGeneralEvent> mControllerStatesGeneralEvent;

        private bool _busStarted;

        /// <summary>
        /// Sets the bus going once: the locked slots are left out of polling, then on its own
        /// thread DetectDevices (stored), ReadSlotsStates into _slots and the endless Loop, whose changes
        /// HandleOnKeySlotChange takes. A card on the reader is raised as mControllerStatesCDIEvent,
        /// for the dialogs that read a card and for the login.
        /// </summary>
        public void StartBus(List<int> locked)
        {
            if (_busStarted)
                return;
            _busStarted = true;
            foreach (int id in locked)
                KeySlotBus.Instance.AddLocked(id);
            KeySlotBus.Instance.mKeySlotChange += HandleOnKeySlotChange;
            new Thread(() =>
            {
                DetectDevices();
                _slots = ReadSlots(locked);
                KeySlotBus.Instance.Loop();
            }) { IsBackground = true }.Start();
            MD70CardReader.Instance.mMD70CardReaderComplete += (s, e) => mControllerStatesCDIEvent?.Invoke(this, new ControllerStatesCDIEvent(e.Value));
            _keysOutTimer = new Timer(s => CheckKeysOut(), null, 0, 10000);
        }

        /// <summary>
        /// The bus's detection: the key-slot modules it finds replace the stored
        /// list that "Detected devices" (DeviceListActivity) shows.
        /// </summary>
        public void DetectDevices()
        {
            List<RKDdevice> found = KeySlotBus.Instance.DetectDevices(false);
            LoginActivity._database.ClearDevices();
            foreach (RKDdevice device in found)
                LoginActivity._database.AddDevice(device);
        }

        /// <summary>
        /// The slots as the modules report them, the locked ones marked; each key found in a slot
        /// counts as present.
        /// </summary>
        public List<KeySlot> ReadSlots(List<int> locked)
        {
            List<KeySlot> slots = KeySlotBus.Instance.ReadSlotsStates(SlotList, NumberOfCabinet);
            foreach (KeySlot s in slots)
            {
                s.Lock = locked.Contains(s.HumanId);
                RACSAccessDoorKeyFob fob = FobOf(s.CDI);
                if (fob != null)
                    KeyUserOf(fob.ID).Present = true;
            }
            return slots;
        }

        /// <summary>
        /// Opens (DoorOpen) or closes (DoorClose) the door of every cabinet.
        /// </summary>
        public void SetDoor(bool open)
        {
            OpenDoorsSelective(Enumerable.Range(0, NumberOfCabinet).ToList(), open);
        }

        /// <summary>
        /// The web panel's office-mode toggle (Webofficeact, the new state in Webofficeactval),
        /// done as the REST commands releasecabinet and lockcabinet do; then the flag is lowered.
        /// </summary>
        public void WebOfficeMode()
        {
            if (!Webofficeact)
                return;
            Webofficeact = false;
            OfficeModeStateLog = true;
            OfficeModeState = Webofficeactval;
            RACSEventDataBase.Instance.EDBAddEvent((int)(Webofficeactval ? RACSEventDataBase.EventType.DEV_OFFICE_STATE_ON : RACSEventDataBase.EventType.DEV_OFFICE_STATE_OFF), DTString(DateTime.Now), "", 0, "", (int)MainActivity.USER.ADMIN);
            SetDoor(Webofficeactval);
        }

        /// <summary>
        /// Opens or closes the doors of the cabinets given by index (0 is the controller at 900).
        /// </summary>
        public void OpenDoorsSelective(List<int> cabinets, bool open)
        {
            foreach (int i in cabinets)
                Queue(Const485.VALNERIO485MCXida[i], Const485.VALNERIO485MCXHumanida[i], Const485.VALNERIO485SVEnum(open ? "DoorOpen" : "DoorClose"));
            KeySlotBus.Instance.mFrameToSend = true;
        }

        /// <summary>
        /// Opens the slots with these addresses and lights their disarm LED, as GetKeyDialog
        /// does. One code per address: 0 queued, 1 no such slot.
        /// </summary>
        public List<int> RemoteReleaseKey(List<int> ids)
        {
            List<int> result = new List<int>();
            foreach (int id in ids)
            {
                KeySlot s = _slots.FirstOrDefault(k => k.HumanId == id);
                if (s != null)
                {
                    Queue(s.Id, s.HumanId, Const485.VALNERIO485SVEnum("KeySlotOpen"));
                    Queue(s.Id, s.HumanId, Const485.VALNERIO485SVEnum("KeySlotLedDisarmOn"));
                }
                result.Add(s != null ? 0 : 1);
            }
            KeySlotBus.Instance.mFrameToSend = true;
            return result;
        }

        /// <summary>
        /// Opens these boxes of the personal deposit, box n being the module at place n of SlotList:
        /// DepositOpen goes to the module's lock, the OPEN output DetectDevices found, and the opening
        /// is logged at the box's place, its id + 1, with the logged-in credential.
        /// </summary>
        public void OpenBoxes(List<long> boxes)
        {
            foreach (DepoBox box in BoxControllerStates.Instance._DepoBox.Where(b => boxes.Contains(b.BoxId)))
            {
                KeySlot s = _slots.FirstOrDefault(k => k.HumanId == SlotList[box.BoxId]);
                foreach (RKDobject lockObject in BoxControllerStates.Instance.ExternalObjects.Where(o => s != null && o.Address == s.HumanId && o.Description == "OPEN"))
                {
                    Queue(s.Id, s.HumanId, string.Format(Const485.DepositOpen, lockObject.ObjNr.ToString("X2")));
                    // Event 45: a box opened at its user's login.
                    RACSEventDataBase.Instance.EDBAddEvent(45, DTString(DateTime.Now), (box.BoxId + 1).ToString(), LoginCredentailId, "", 1);
                }
            }
            KeySlotBus.Instance.mFrameToSend = true;
        }

        private void Queue(int id, int humanId, string parameter)
        {
            if (KeySlotBus.Instance.mFrameToSendListLock)
                Thread.Sleep(30);
            lock (KeySlotBus.Instance.mFrameToSendList) KeySlotBus.Instance.mFrameToSendList.Add(new ValnerioFrameObj(id, humanId, 1, 0, parameter));
        }

        /// <summary>
        /// One object of a module changed (KeySlotBus.Loop). Slot modules: 1 status ("FA:" no
        /// answer, "NO:" answers again), 2 latch (a box's door), 9 the fob reader; a fob leaving is a key taken
        /// (event 8), a fob arriving a key returned (event 9), both with the logged-in credential.
        /// Cabinet controllers 900-905 (and the panel's 911): 4 or 6 door contact, 2 tamper, 7
        /// fire input; "NO:AL" is active.
        /// </summary>
        public void HandleOnKeySlotChange(object sender, KeySlotChange e)
        {
            DeviceObjectState d = e.DevObjSV;
            bool active = d.SV.StartsWith("NO:AL");
            KeySlot s = _slots.FirstOrDefault(k => k.HumanId == d.HumanID);
            if (d.ObjectNr == 1)
            {
                if (s != null)
                    s.Communication = d.SV != "FA:";
                mControllerStatesGeneralEvent?.Invoke(this, new ControllerStatesGeneralEvent(d.SV == "FA:" ? 10 : 11, d.HumanID.ToString()));
            }
            else if (d.HumanID >= 900 && d.HumanID <= 911)
                CabinetChange(d.HumanID, d.ObjectNr, active);
            else if (s != null && d.ObjectNr == Const485.MCT82CH_LatchState)
            {
                s.LatchState = active;
                // In a personal deposit the latch is the lock contact of the box at the module's
                // place in SlotList; stateOpen names the state ("AL" active, "NO" not) that is open.
                DepoBox box = BoxControllerStates.Instance._DepoBox.FirstOrDefault(b => b.BoxId == SlotList.IndexOf(d.HumanID));
                if (box != null)
                    box.DoorOpen = (active ? "AL" : "NO") == BoxControllerStates.Instance.stateOpen;
            }
            else if (s != null && d.ObjectNr == Const485.MCT82CH_CDI)
            {
                LastCDIAnswer = DateTime.Now;
                string old = s.CDI;
                s.CDI = d.SV;
                if (old == "FA:" || d.SV == "FA:")
                    return;
                string oldFob = FobValue(old), newFob = FobValue(d.SV);
                if (oldFob != null && oldFob != newFob)
                    KeyMoved(8, s, oldFob, false);
                if (newFob != null && oldFob != newFob)
                {
                    KeyMoved(9, s, newFob, true);
                    mControllerStatesFobCDIEvent?.Invoke(this, new ControllerStatesFobCDIEvent(newFob, s.Id, s.HumanId));
                }
            }
        }

        private void CabinetChange(int humanId, int obj, bool active)
        {
            AlarmCodeEnum code;
            if (obj == Const485.MCX_doorcontact || obj == Const485.MCX_doorcontactv2)
            {
                switch (humanId - 900)
                {
                    case 0: _dooropen0 = active; break;
                    case 1: _dooropen1 = active; break;
                    case 2: _dooropen2 = active; break;
                    case 3: _dooropen3 = active; break;
                    case 4: _dooropen4 = active; break;
                    case 5: _dooropen5 = active; break;
                }
                mCabinetDoorChange?.Invoke(this, new CabinetDoorChange(active));
                if (!active)
                    return;
                // Opened while nobody is logged in and office mode is off: forced.
                code = LoginState || OfficeModeState ? AlarmCodeEnum.DoorCabinetOpen : AlarmCodeEnum.DoorForceOpen;
            }
            else if (obj == Const485.MCX_tamper)
            {
                mCabinetTamperChange?.Invoke(this, new CabinetTamperChange(active));
                if (!active)
                    return;
                code = humanId == 911 ? AlarmCodeEnum.ControlPanelTamper : AlarmCodeEnum.CabinetTamper;
            }
            else if (obj == Const485.MCX_ppoz && FireAlarmEnable)
                code = active ? AlarmCodeEnum.FireAlarmBegin : AlarmCodeEnum.FireAlarmEnd;
            else
                return;
            // An alarm code is also its event type (WebAlarmsController names it by EventName).
            RACSEventDataBase.Instance.EDBAddEvent((int)code, DTString(DateTime.Now), humanId.ToString(), LoginCredentailId, "", 1);
            AlarmDataBase.Instance.AddAlarm(code, humanId.ToString(), LoginCredentailId);
            AlertListPending = true;
            AlertListUnconfirmed = true;
        }

        private void KeyMoved(int type, KeySlot s, string fobValue, bool present)
        {
            RACSAccessDoorKeyFob fob = LoginActivity._database.DBGetAccessDoorKeyFobId(fobValue);
            long fobId = fob != null ? fob.ID : 0;
            RACSEventDataBase.Instance.EDBAddEventWithFob(type, DTString(DateTime.Now), s.HumanId.ToString(), LoginCredentailId, fobId, fobValue, 1);
            if (fob == null)
                return;
            KeyUser ku = KeyUserOf(fob.ID);
            ku.Present = present;
            if (!present)
            {
                ku.UserId = LoginCredentailId;
                ku.Taken = DateTime.Now;
                ku.Slot = s.HumanId;
            }
        }

        private KeyUser KeyUserOf(long fobId)
        {
            KeyUser ku = _KeyUser.LastOrDefault(k => k.KeyId == fobId);
            if (ku == null)
                _KeyUser.Add(ku = new KeyUser { KeyId = fobId });
            return ku;
        }

        /// <summary>
        /// The fob a slot's CDI names, as AllKeysStatusActivity reads it: after the 13-character
        /// head, without the 2-character tail and leading zeros; null for an empty slot or a CDI
        /// ending "/Z".
        /// </summary>
        internal static string FobValue(string cdi)
        {
            if (cdi == null || cdi.Length <= 15 || cdi.EndsWith("/Z"))
                return null;
            return cdi.Substring(13, cdi.Length - 15).TrimStart('0');
        }

        private static RACSAccessDoorKeyFob FobOf(string cdi)
        {
            string value = FobValue(cdi);
            return value != null ? LoginActivity._database.DBGetAccessDoorKeyFobId(value) : null;
        }
    }
}
