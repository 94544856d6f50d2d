using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Android.App;
using Android.Content;
using Android.OS;
using Dratara.Ma.Core.Preferences;
using keydepositor.Config;
using keydepositor.Controller;

namespace keydepositor
{
    /// <summary>
    /// The launcher. It holds the state that the web panel, the REST API and the screens share,
    /// and sets it up when the app starts.
    /// </summary>
    [Activity(Label = "@string/app_name", MainLauncher = true)]
    public partial class LoginActivity : Activity
    {
        public static Context apcontext;
        public static CustomPreferences _customPreferences;
        public static RACSDataBase _database;

        // The web panel's one session.
        public static bool webServerLogin;
        public static DateTime webServerLoginTime;
        public static IPAddress webServerClientIp;

        // The REST API's session.
        public static bool _serverlogin;
        public static DateTime _serverLoginTime;
        public static IPAddress _serverClientIp;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            apcontext = this;
            SplashActivity.apcontexts = this;
            // Opens the databases in FilesDir, creating or upgrading them.
            _database = new RACSDataBase(this);
            _database.CreateGeneralBase(this);
            _ = Config.AlarmDataBase.Instance;
            _ = RACSEventDataBase.Instance;
            // The preference screens' defaults are stored, as an Android app's start does; stored values stay.
            new SharedPreferencesHelper(this).SetDefaultValues(new List<int> { Resource.Xml.pref_general, Resource.Xml.pref_general_gp,
                Resource.Xml.pref_general_bhp, Resource.Xml.pref_general_bhp2, Resource.Xml.preferences });
            _customPreferences = new CustomPreferences(new SharedPreferencesHelper(this));
            ApplySettings(_customPreferences);
            // KEYDEPOSITOR_TTY names the RS485 bus's serial port (in runs here the device
            // stand-in's terminal); without it no port is opened and the bus and the card reader
            // are not started.
            Utils.ttydevice = System.Environment.GetEnvironmentVariable("KEYDEPOSITOR_TTY") ?? "";
            if (Utils.ttydevice != "")
            {
                ControllerStates.Instance.StartBus(_customPreferences.LockedSlotList.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList());
            }
            // The web panel and the REST API; the panel's pages lie beside the app, in www/150.
            StartService(new Intent(this, typeof(HTTPservice)).PutExtra("htmlFilePath", System.IO.Path.Combine(AppContext.BaseDirectory, "www") + "/"));
            SetContentView(Resource.Layout.LoginActivityLayout);
            SetUpLogin();
            // No administrator yet: the first-run wizard (Activities/ActivityDepositWork.cs).
            if (!_database.DBGetCredentials().Any(c => c.Master))
                ShowWizard();
        }

        /// <summary>
        /// Fills ControllerStates and BoxControllerStates from the stored settings, as the
        /// settings screens re-apply a changed setting (GeneralSettingsActivity on leaving,
        /// WebConfigurationController.UpdateControllerStates, ServiceSettingsActivity).
        /// </summary>
        void ApplySettings(CustomPreferences p)
        {
            ControllerStates cs = ControllerStates.Instance;
            cs.apContext = this;
            cs.lang = GetString(Resource.String.ApplicationLanguageEnUS);
            cs.StartTime = DateTime.Now;

            // "100;101;102": the bus addresses of the key-slot modules. Cabinet n holds the
            // modules its door controller 900 + n polls: 100-215, 300-415, 500-615, 700-815,
            // 1000-1115, 1200-1315.
            cs.SlotList = p.SlotList.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
            cs.NumberOfCabinet = cs.SlotList.Select(a => a / 100).Where(m => m != 9 && m <= 13).Select(m => m < 9 ? (m + 1) / 2 : (m - 10) / 2 + 5).DefaultIfEmpty(0).Max();
            cs.CabinetList = Enumerable.Range(1, cs.NumberOfCabinet).Select(n => new RKDScabinet("Cabinet " + n)).ToList();

            cs.GeneralPurpose = p.PrefGeneralPurpose;
            cs.FobFixedId = p.PrefFixedFobPosition;
            cs.NDoption = p.PrefOptionND;
            cs.SHoption = p.PrefOptionSH;
            cs.PrefXLcabinet = p.PrefXLcabinet;
            cs.StrictModeValnerio = p.PrefStrictValnerioLog;
            cs.RKDSVersion = p.RKDSVersion;
            cs.V2PWR = p.V2_911_PWR;

            cs.WaitLogout = p.PrefLogOutDelay;
            cs.prefRelogin = p.PrefRelogin;
            cs.FastReturnMode = p.PrefFastReturn;
            cs.LoginWithOffice = p.PrefOfficeMode;
            cs.FobIdentification = p.PrefFobIdentification;
            cs.FireAlarmEnable = p.FireAlarmEnable;
            cs.OfficeModeDoorOnly = p.PrefOfficeDoorOnly;
            cs.Camera = p.Camera;
            cs._SelectiveCabinetOpening = p.PrefSelectiveCabinetOpening;
            cs._PrefEMlock = p.PrefEMlock;
            cs.NoSlotLed = p.PrefNoSlotLed;
            cs.NoSlotLock = p.PrefNoSlotLock;
            cs.PrefAlertTime = p.PrefAlertTime;
            cs.Voice = GetString(Resource.String.language_code).Equals("pl") && p.PrefVoice;

            cs._sendAlarmMessages = p.sendAlarmMessages;
            cs._customPreferencesPrefEmailHost = p.PrefEmailHost;
            cs._customPreferencesPrefEmailPort = p.PrefEmailPort;
            cs._customPreferencesPrefEmailLogin = p.PrefEmailLogin;
            cs._customPreferencesPrefEmailPass = p.PrefEmailPass;
            cs._customPreferencesPrefEmailSSL = p.PrefEmailSSL;
            cs._customPreferencesPrefEmailAddress = p.PrefEmailAddress;
            cs._customPreferencesPrefEmailAddressTo1 = p.PrefEmailAddressTo1;
            cs._customPreferencesPrefEmailAddressTo2 = p.PrefEmailAddressTo2;
            cs._customPreferencesPrefOwner = p.PrefOwner;

            cs.WWWtimeout = p.PrefWWWLogout;
            cs.WWWlogout = cs.WWWtimeout != 0;

            // Hours; 30 is off. The second report is 12 hours after the first.
            cs.AutoReport = p.PrefAutoReport;
            cs.AutoReportTime = Math.Min(p.PrefAutoReportTime, 23);
            cs.AutoReport2 = cs.AutoReport && p.PrefAutoReport2;
            cs.AutoReportTime2 = cs.AutoReportTime >= 12 ? cs.AutoReportTime - 12 : cs.AutoReportTime + 12;
            if (!cs.AutoReport2 || cs.AutoReportTime2 < 0 || cs.AutoReportTime2 > 23)
                cs.AutoReportTime2 = 30;
            if (!cs.AutoReport)
                cs.AutoReportTime = 30;

            BoxControllerStates box = BoxControllerStates.Instance;
            // The wizard's work mode, in a key that only the wizard writes: a box deposit is a
            // personal deposit, whose boxes are the bus modules of SlotList.
            cs.PersonalDeposit = new SharedPreferencesHelper(this).GetBooleanPreference("PrefPersonalDeposit", false);
            box.LoadBoxes(cs.PersonalDeposit ? cs.SlotList.Count : 0, _database);
            // The instant modes' temporary user, credential and factor (WorkModeDepositDialog).
            box.InstantId = 65535;
            box.RCC512mode = p.RCC512mode;
            box.RCC512Paczkomatmode = p.RCC512Paczkomatmode;
            box.PoolNegative = p.PrefPoolNegative;
            box._anyreader = p.PrefBHPAnyReader;
            box.PrefAutoOpen = p.PrefAutoOpen;
            box.PrefInstantCardNeeded = p.PrefInstantCardNeeded;
            box.PrefInstantCardNeededStoreOnly = p.PrefInstantCardNeededStoreOnly;
            box.PrefInstantFastStore = p.PrefInstantFastStore;
            box.PrefInstantShowPIN = p.PrefInstantShowPIN;
            box.PrefStoreLock = p.PrefStoreLock;
            box.MultiPrzechowalnia = p.PrefInstantMultiStore;
            box.InstantGroup = p.PrefInstantGroup;
            box.PostExpire = p.PrefPostPeriod;
            box.GracePeriod = p.PrefGracePeriod;
            box.stateClose = p.PrefCabinetLockPolar.Equals("1") ? "NO" : "AL";
            box.stateOpen = p.PrefCabinetLockPolar.Equals("1") ? "AL" : "NO";
            // PrefCabinetLockTime "0" to "3" is the box lock's open time, PT=FF-01-01 to -04.
            if ("0123".Contains(p.PrefCabinetLockTime) && p.PrefCabinetLockTime.Length == 1)
                Const485.DepositOpen = "{0}:SV:PT=FF-01-0" + (int.Parse(p.PrefCabinetLockTime) + 1);
        }
    }
}
