using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Content;
using keydepositor.Config;

namespace keydepositor
{
    /// <summary>
    /// The running state that the screens, the web panel and the bus share. The start fills it
    /// from the settings, and the settings screens re-apply a setting here when it changes.
    /// </summary>
    public partial class ControllerStates
    {
        public static ControllerStates Instance { get; } = new ControllerStates();

        private ControllerStates() { }

        // Context, lifecycle, diagnostics.
        public Context apContext;
        public string lang;
        public DateTime StartTime;
        public string CurrentMachineState = "";
        public int loopstate;
        public bool _dialogLock;

        // Cabinet kind and hardware mode.
        public bool PersonalDeposit;
        public bool GeneralPurpose;
        public bool FobFixedId;
        public bool NDoption;
        public bool SHoption;
        public bool PrefXLcabinet;
        public int NumberOfCabinet;
        public int RKDSVersion;
        public int V2PWR;

        // Slots, doors and the RS485 bus.
        public List<KeySlot> _slots = new List<KeySlot>();
        public List<int> SlotList = new List<int>();
        public List<RKDScabinet> CabinetList = new List<RKDScabinet>();
        public bool _dooropen0, _dooropen1, _dooropen2, _dooropen3, _dooropen4, _dooropen5;
        public List<int> ExternalMCT = new List<int>();
        public List<int> ExternalMCTarm = new List<int>();
        public List<int> ExternalMCTdisarm = new List<int>();
        public List<int> ExternalMCTopen = new List<int>();
        public bool StrictModeValnerio;
        public List<string> StrictValnerioLog = new List<string>();
        public bool IPconflict;
        public DateTime LastCDIAnswer;
        public bool NoSlotLed;
        public bool NoSlotLock;
        public bool _PrefEMlock;
        public bool _SelectiveCabinetOpening;

        // Fobs and who holds which key.
        public List<KeyUser> _KeyUser = new List<KeyUser>();
        public bool FobIdentification;
        public bool UpdateFobTime;

        // Reader events for the dialogs that read a card or a fob.
        public event EventHandler<ControllerStatesCDIEvent> mControllerStatesCDIEvent;
        public event EventHandler<ControllerStatesFobCDIEvent> mControllerStatesFobCDIEvent;

        // Touch-screen login.
        public bool LoginState;
        public long LoginCredentailId;
        public bool prefRelogin;
        public bool WaitLogout;
        public bool FastReturnMode;
        public bool LoginWithOffice;

        // Office mode.
        public bool OfficeModeState;
        public bool OfficeModeStateLog;
        public bool OfficeModeDoorOnly;
        public bool Webofficeact;
        public bool Webofficeactval;

        // Web panel. WWWtimeout is in minutes, 0 for no session limit.
        public int WWWtimeout;
        public bool WWWlogout;
        public bool WebServiceConnected;
        public bool WebServiceReconnect;

        // Central server (MQTT).
        public bool MQTTconnected;
        public bool MQTTconnected_service;
        public List<string> MQTTLOG = new List<string>();
        public bool MQTTreconnect;

        // Licences: shown only. Nothing here grants one.
        public int LicencseRACS;
        public int LicencseWWW;

        // Alarms, reports and the e-mail settings.
        public bool _sendAlarmMessages;
        public string _customPreferencesPrefEmailHost;
        public int _customPreferencesPrefEmailPort;
        public string _customPreferencesPrefEmailLogin;
        public string _customPreferencesPrefEmailPass;
        public bool _customPreferencesPrefEmailSSL;
        public string _customPreferencesPrefEmailAddress;
        public string _customPreferencesPrefEmailAddressTo1;
        public string _customPreferencesPrefEmailAddressTo2;
        public string _customPreferencesPrefOwner;
        public bool FireAlarmEnable;
        public bool Camera;
        public bool Voice;
        public bool AutoReport;
        public bool AutoReport2;
        public int AutoReportTime = 30;
        public int AutoReportTime2 = 30;
        public int PrefAlertTime;
        public bool AlertListUnconfirmed;
        public bool AlertListPending;

        private const int LogSize = 500;
        private readonly List<string> _log = new List<string>();

        /// <summary>
        /// Keeps the entry with its time. Only the last 500 entries are kept.
        /// </summary>
        public void AddLog(string text)
        {
            lock (_log)
            {
                _log.Add(DTString(DateTime.Now) + " " + text);
                if (_log.Count > LogSize)
                    _log.RemoveAt(0);
            }
        }

        /// <summary>
        /// A copy of the log, oldest entry first.
        /// </summary>
        public List<string> GetLog()
        {
            lock (_log)
                return new List<string>(_log);
        }

        /// <summary>
        /// The form the event database stores dates in, e.g. "2024-03-05 14:07:09".
        /// </summary>
        public string DTString(DateTime dt)
        {
            return dt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The key number shown for a fixed fob position: the slot's place in SlotList counted
        /// from 1. With SlotList "100;101;102", slot 102 shows as "3". A slot outside SlotList,
        /// or 0 for no fixed position, gives "".
        /// </summary>
        public string FobHumanId(int valnerioId)
        {
            int index = SlotList.IndexOf(valnerioId);
            return index < 0 ? "" : (index + 1).ToString();
        }

        /// <summary>
        /// The inverse of FobHumanId(int): "3" gives the third slot of SlotList. Text that is not
        /// a key number of SlotList gives 0, which means no fixed position.
        /// </summary>
        public int FobHumanId(string humanId)
        {
            int number;
            if (!int.TryParse(humanId, out number) || number < 1 || number > SlotList.Count)
                return 0;
            return SlotList[number - 1];
        }

        /// <summary>
        /// Where a slot sits, as "column-row". A module of 16 slots holds two rows of 8: offsets 0
        /// to 7 are its first row and 8 to 15 its second, and the modules 100 to 800 and 1000 to
        /// 1300 follow each other two rows apiece. 110 is column 3 of row 2, and 205 column 6 of
        /// row 3. Any other address, such as a cabinet controller at 900, is shown as it is.
        /// </summary>
        public string FobSlotXY(short address)
        {
            int module = address / 100;
            int offset = address % 100;
            if (address < 100 || module == 9 || module > 13 || offset > 15)
                return address.ToString();
            if (module > 9)
                module--;
            return (offset % 8 + 1) + "-" + ((module - 1) * 2 + offset / 8 + 1);
        }
    }
}
