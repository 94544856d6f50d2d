using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using keydepositor.Config;

namespace keydepositor
{
    public partial class ControllerStates
    {
        /// <summary>
        /// The key numbers (see FobHumanId) of the SlotList positions that no fob holds as its
        /// fixed position, in SlotList order.
        /// </summary>
        public List<string> UnUsedFobIdsList()
        {
            return UnUsedFobIdsList(0);
        }

        /// <summary>
        /// As UnUsedFobIdsList(), but the position ownId, held by the fob being edited, stays
        /// offered.
        /// </summary>
        public List<string> UnUsedFobIdsList(int ownId)
        {
            List<int> used = LoginActivity._database.DBGetAccessDoorKeyFobs().Select(f => f.ValnerioId).Where(id => id != ownId).ToList();
            return SlotList.Where(s => !used.Contains(s)).Select(s => FobHumanId(s)).ToList();
        }

        private Timer _keysOutTimer;
        private List<FobTime> _fobTimes;
        private readonly HashSet<(long, DateTime, AlarmCodeEnum)> _keysOutAlarms = new HashSet<(long, DateTime, AlarmCodeEnum)>();

        /// <summary>
        /// Run every 10 s beside the bus loop (StartBus). A key still out at one of its return
        /// hours (the first one after its taking) raises NoReturnFobOnTime, a key out longer than
        /// PrefAlertTime hours GetFobToLong, each once per taking. The return hours are read at
        /// the first check and again whenever UpdateFobTime is raised, which is then lowered.
        /// </summary>
        public void CheckKeysOut()
        {
            lock (_keysOutAlarms)
            {
                if (_fobTimes == null || UpdateFobTime)
                {
                    UpdateFobTime = false;
                    _fobTimes = LoginActivity._database.DBGetAllFobTime();
                }
                DateTime now = DateTime.Now;
                foreach (KeyUser ku in _KeyUser.ToArray().Where(k => !k.Present && k.Taken != default(DateTime)))
                {
                    if (_fobTimes.Any(t => t.FobId == ku.KeyId && ku.Taken.Date.Add(t.Time.TimeOfDay).AddDays(t.Time.TimeOfDay > ku.Taken.TimeOfDay ? 0 : 1) <= now))
                        KeyOutAlarm(AlarmCodeEnum.NoReturnFobOnTime, ku);
                    if (now - ku.Taken > TimeSpan.FromHours(PrefAlertTime))
                        KeyOutAlarm(AlarmCodeEnum.GetFobToLong, ku);
                }
            }
        }

        /// <summary>
        /// The alarm in the event log (with the key) and in the alarm database, from the slot the
        /// key was taken from and with the credential that took it, as CabinetChange raises its own.
        /// </summary>
        private void KeyOutAlarm(AlarmCodeEnum code, KeyUser ku)
        {
            if (!_keysOutAlarms.Add((ku.KeyId, ku.Taken, code)))
                return;
            RACSAccessDoorKeyFob fob = LoginActivity._database.DBGetAccessDoorKeyFob(ku.KeyId);
            RACSEventDataBase.Instance.EDBAddEventWithFob((int)code, DTString(DateTime.Now), ku.Slot.ToString(), ku.UserId, ku.KeyId, fob != null ? fob.FobValue : "", 1);
            AlarmDataBase.Instance.AddAlarm(code, ku.Slot.ToString(), ku.UserId);
            AlertListPending = true;
            AlertListUnconfirmed = true;
        }
    }
}
