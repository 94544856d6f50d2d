/*
 * Exposes the app's persisted settings as typed properties, each reading or writing one named key
 * through the SharedPreferencesHelper given to the constructor. This class keeps no copy of any
 * value, so every get goes back to the helper and every set goes straight to it. Flags use the
 * helper's boolean calls. Whole numbers are written as text with ToString and read back with
 * int.Parse. Free text is passed through unchanged, and each getter supplies the value returned
 * while its key is still unset.
 */
using System;
using System.Globalization;
using Android;
using Android.OS;
using Dratara.Ma.Core.Preferences;

namespace keydepositor
{
    /// <summary>
    /// There is no shared table of defaults: each default lives only in its own getter, so changing
    /// what an unset key reports means editing that getter alone.
    /// </summary>
    public class CustomPreferences
    {
        /// <summary>
        /// The helper is the only state this class holds and every property delegates to it, so two
        /// instances built on the same helper read and write the same keys.
        /// </summary>
        private readonly SharedPreferencesHelper _sharedPreferenceHelper;

        /// <summary>
        /// The helper is stored without a null check; a null argument only shows up as a
        /// NullReferenceException the first time any property is read or written.
        /// </summary>
        public CustomPreferences(SharedPreferencesHelper sharedPreferenceHelper)
        {
            this._sharedPreferenceHelper = sharedPreferenceHelper;
        }

        /// <summary>
        /// The stored key is "PrefDeviceMac", not the property name; across this class the key
        /// string is what identifies a saved value, so renaming a key leaves earlier saved values
        /// unread while renaming a property does not.
        /// </summary>
        public String DeviceMAC
        {
            get { return (_sharedPreferenceHelper.GetStringPreference("PrefDeviceMac", "")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefDeviceMac", value); }
        }

        public String SlotList
        {
            // The list is kept as one semicolon-separated string rather than a collection; while
            // unset it yields five ids, 100 through 104, and splitting it is left to the caller.
            get { return (_sharedPreferenceHelper.GetStringPreference("slotsids", "100;101;102;103;104")); }
            set { _sharedPreferenceHelper.SetStringPreference("slotsids", value); }
        }

        public String LockedSlotList
        {
            // This is read from the key "lockedslotlist" and is empty text until written, so no
            // slot appears here on a fresh install.
            get { return (_sharedPreferenceHelper.GetStringPreference("lockedslotlist", "")); }
            set { _sharedPreferenceHelper.SetStringPreference("lockedslotlist", value); }
        }

        public String AdminPassword
        {
            // The getter returns the stored text unchanged and the setter writes the given text as
            // is, with no hashing or checks in this class; a built-in fallback is returned while
            // the key is unset.
            get { return (_sharedPreferenceHelper.GetStringPreference("PrefAdminPass", "12345")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefAdminPass", value); }
        }

        public Int32 PrefDevList
        {
            // Numbers are stored as text: setting 3 writes "3", and reading parses "3" back to 3.
            // int.Parse throws FormatException if the stored text is not a whole number, and
            // OverflowException if it is outside the Int32 range; the same holds for every
            // int.Parse getter below.
            get { return int.Parse(_sharedPreferenceHelper.GetStringPreference("PrefDevList", "0")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefDevList", value.ToString()); }
        }

        public Int32 RKDSVersion
        {
            // This reads 0 until written, the same as PrefDevList, and is kept under a key of the
            // same name.
            get { return int.Parse(_sharedPreferenceHelper.GetStringPreference("RKDSVersion", "0")); }
            set { _sharedPreferenceHelper.SetStringPreference("RKDSVersion", value.ToString()); }
        }

        public Int32 V2_911_PWR
        {
            // The key has the same spelling as the property, and the value is 0 until written.
            get { return int.Parse(_sharedPreferenceHelper.GetStringPreference("V2_911_PWR", "0")); }
            set { _sharedPreferenceHelper.SetStringPreference("V2_911_PWR", value.ToString()); }
        }

        public Int32 PrefWWWLogout
        {
            // This defaults to 2 rather than 0 when the key is missing.
            get { return int.Parse(_sharedPreferenceHelper.GetStringPreference("PrefWWWLogout", "2")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefWWWLogout", value.ToString()); }
        }

        public String LoginTextColor
        {
            // This is free text stored under "PrefTextLoginColor" and defaults to "Light"; nothing
            // here checks it against a set of allowed values, so callers get back whatever was
            // written.
            get { return (_sharedPreferenceHelper.GetStringPreference("PrefTextLoginColor", "Light")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefTextLoginColor", value); }
        }

        public Int32 PrefEMlockMultiplier
        {
            // This defaults to 1, not 0, when the key is unset.
            get { return int.Parse(_sharedPreferenceHelper.GetStringPreference("PrefEMlockMultiplier", "1")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefEMlockMultiplier", value.ToString()); }
        }

        public String PrefCabinetLockTime
        {
            // The value looks numeric but is kept as a string: the getter does not parse it, so
            // non-numeric text is returned rather than throwing, and any conversion is left to the
            // caller.
            get { return (_sharedPreferenceHelper.GetStringPreference("PrefCabinetLockTime", "0")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefCabinetLockTime", value); }
        }

        public bool PrefFobCommentOnDemand
        {
            get
            {
                // Flags go through the helper's boolean get and set directly, so no text
                // conversion or parsing happens and there is no parse failure case, unlike the
                // Int32 properties.
                return (_sharedPreferenceHelper.GetBooleanPreference("PrefFobCommentOnDemand", false));
            }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefFobCommentOnDemand", value); }

        }

        public bool PrefInstantFastStore
        {
            get
            {
                return (_sharedPreferenceHelper.GetBooleanPreference("PrefInstantFastStore", false));
            }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefInstantFastStore", value); }

        }

        public bool PrefStoreLock
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefStoreLock", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefStoreLock", value); }

        }

        public int PrefPostPeriod
        {
            get
            {
                // This reads 0 until written, and the int.Parse failure cases noted for
                // PrefDevList apply here too.
                return int.Parse(_sharedPreferenceHelper.GetStringPreference("PrefPostPeriod", "0"));
            }
            set { _sharedPreferenceHelper.SetStringPreference("PrefPostPeriod", value.ToString()); }
        }


        public bool PrefLogOutDelay
        {
            // Like most flags here, this is false until something sets it.
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefLogOutDelay", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefLogOutDelay", value); }

        }

        public bool PrefXLcabinet
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefXLcabinet", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefXLcabinet", value); }

        }

        public bool PrefInstantMulti
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefInstantMulti", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefInstantMulti", value); }

        }

        public bool PrefAutoReport
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefAutoReport", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefAutoReport", value); }

        }
        public bool PrefAutoReport2
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefAutoReport2", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefAutoReport2", value); }

        }

        public bool PrefInstantQR
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefInstantQR", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefInstantQR", value); }

        }

        public Int32 PrefAutoReportTime
        {
            get
            {
                Int32 number;
                // TryParse is used instead of int.Parse, so bad stored text does not throw. A
                // missing key gives the default text "18", which parses to 18 and returns without
                // any write.
                bool result = Int32.TryParse(_sharedPreferenceHelper.GetStringPreference("PrefAutoReportTime", "18"), out number);

                if (result)
                {
                    return number;
                }
                else
                {
                    // This branch repairs the store. For example, stored "abc" fails to parse, the
                    // key is overwritten with "18" and 18 is returned, so later reads take the
                    // first branch.
                    _sharedPreferenceHelper.SetStringPreference("PrefAutoReportTime", "18");
                    return 18;
                }
            }
            // Any Int32 is written as its text, so the repair branch in the getter only runs on
            // text that was written without going through this setter.
            set { _sharedPreferenceHelper.SetStringPreference("PrefAutoReportTime", value.ToString()); }
        }

        public bool PrefBHPAnyReader
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefBHPAnyReader", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefBHPAnyReader", value); }

        }
        public bool PrefFastMcx
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefFastMcx", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefFastMcx", value); }

        }
        public bool PrefStrictValnerioLog
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefStrictValnerioLog", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefStrictValnerioLog", value); }

        }
        public bool PrefInstantGroup
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefInstantGroup", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefInstantGroup", value); }

        }

        public bool PrefFobIdentification
        {
            // This is one of the few flags whose default is true, so it stays on until something
            // explicitly writes false.
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefFobIdentification", true)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefFobIdentification", value); }

        }
        public bool PrefForceFastGet
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefForceFastGet", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefForceFastGet", value); }

        }

        public String PrefFobCommentFixed1
        {
            // There are three separate keys, Fixed1 to Fixed3, each holding empty text until
            // written; they share no storage and are not kept as a list.
            get { return (_sharedPreferenceHelper.GetStringPreference("PrefFobCommentFixed1", "")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefFobCommentFixed1", value); }
        }

        public String PrefFobCommentFixed2
        {
            get { return (_sharedPreferenceHelper.GetStringPreference("PrefFobCommentFixed2", "")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefFobCommentFixed2", value); }
        }

        public String PrefFobCommentFixed3
        {
            get { return (_sharedPreferenceHelper.GetStringPreference("PrefFobCommentFixed3", "")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefFobCommentFixed3", value); }
        }

        public String PrefCabinetLockPolar
        {
            // Like PrefCabinetLockTime, this is numeric-looking text with default "0" and is
            // returned without parsing.
            get { return (_sharedPreferenceHelper.GetStringPreference("PrefCabinetLockPolar", "0")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefCabinetLockPolar", value); }
        }

        public String PrefOwner
        {
            // When unset this returns the literal text "none", not empty text, so a check for
            // empty text will not detect an owner that was never set.
            get { return (_sharedPreferenceHelper.GetStringPreference("PrefOwner", "none")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefOwner", value); }
        }

        public bool PrefEMlock
        {
            // This flag and PrefEMlockMultiplier use separate keys, and this class does not tie
            // them together.
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefEMlock", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefEMlock", value); }

        }

        public bool PrefRelogin
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefRelogin", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefRelogin", value); }

        }

        public bool sendAlarmMessages
        {
            // The key adds a "Pref" prefix that the property name lacks, so a search for the
            // property name will not find the stored key.
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefsendAlarmMessages", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefsendAlarmMessages", value); }

        }

        public bool PrefSelectiveCabinetOpening
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefSelectiveCabinetOpening", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefSelectiveCabinetOpening", value); }

        }

        public bool PrefRACS5tls
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefRACS5tls", false)); }
            // This flag is kept apart from PrefRACS5Enable; setting one does not change the other
            // here.
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefRACS5tls", value); }
        }

        public bool PrefAutoClose
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefAutoClose", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefAutoClose", value); }
        }

        public bool PrefEmailNotification
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefEmailNotification", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefEmailNotification", value); }
        }

        public bool PrefHideReservation
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefHideReservation", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefHideReservation", value); }

        }

        public bool PrefShortcutGet
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefShortcutGet", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefShortcutGet", value); }
        }
        public bool PrefShortcutSingle
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefShortcutSingle", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefShortcutSingle", value); }
        }

        public bool PrefNoSlotLed
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefNoSlotLed", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefNoSlotLed", value); }

        }

        public bool PrefNoSlotLock
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefNoSlotLock", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefNoSlotLock", value); }
        }


        public bool PrefFobComment
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefFobComment", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefFobComment", value); }

        }

        public bool PrefOfficeDoorOnly
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefOfficeDoorOnly", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefOfficeDoorOnly", value); }

        }

        public bool PrefFastBHP
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefFastBHP", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefFastBHP", value); }

        }

        public bool CustomWallpaper
        {
            // The key is "PrefCustomWallpaper", which carries a prefix the property name does not
            // have.
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefCustomWallpaper", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefCustomWallpaper", value); }

        }

        public bool Camera
        {
            // The key is "PrefCamera", which likewise differs from the property name.
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefCamera", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefCamera", value); }

        }

        public bool PrefVoice
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefVoice", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefVoice", value); }

        }

        public bool PrefFastGetShowAbsent
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefFastGetShowAbsent", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefFastGetShowAbsent", value); }

        }

        public bool PrefGetShowAbsent
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefGetShowAbsent", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefGetShowAbsent", value); }

        }

        public bool PrefAutoLogOff
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefAutoLogOff", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefAutoLogOff", value); }

        }

        public bool FireAlarmEnable
        {
            get
            {
                _sharedPreferenceHelper.GetBooleanPreference("PrefFireAlarmEnable", false);
                // This returns the stored flag, and the value is false while the key is unset.
                return (_sharedPreferenceHelper.GetBooleanPreference("PrefFireAlarmEnable", false));
            }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefFireAlarmEnable", value); }

        }

        public bool LicenseAccepted
        {
            // This is false until written, so a fresh install reads as not accepted.
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefLicenseAccepted", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefLicenseAccepted", value); }
        }

        public Int32 LogOffTimeout
        {
            // The key is "PrefLogOffTimeout", the default is 30, and this value is stored
            // separately from the PrefAutoLogOff flag.
            get { return int.Parse(_sharedPreferenceHelper.GetStringPreference("PrefLogOffTimeout", "30")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefLogOffTimeout", value.ToString()); }
        }

        public Int32 FobAbsentTimeout
        {
            // Unlike its neighbours, the key has no "Pref" prefix; it defaults to 8.
            get { return int.Parse(_sharedPreferenceHelper.GetStringPreference("FobAbsentTimeout", "8")); }
            set { _sharedPreferenceHelper.SetStringPreference("FobAbsentTimeout", value.ToString()); }
        }

        public Int32 PrefGracePeriod
        {
            get { return int.Parse(_sharedPreferenceHelper.GetStringPreference("PrefGracePeriod", "0")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefGracePeriod", value.ToString()); }
        }

        public Int32 MaxReservationTime
        {
            // The key is "PrefMaxReservationTime", and it defaults to 24 while unset.
            get { return int.Parse(_sharedPreferenceHelper.GetStringPreference("PrefMaxReservationTime", "24")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefMaxReservationTime", value.ToString()); }
        }

        public bool PrefOfficeMode
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefOfficeMode", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefOfficeMode", value); }
        }

        public bool PrefGeneralPurpose
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefGeneralPurpose", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefGeneralPurpose", value); }
        }

        public bool PrefDoorOfficeMode
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefDoorOfficeMode", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefDoorOfficeMode", value); }
        }
        public Int32 PrefOfficeModeSchedule
        {
            get
            {
                // This defaults to 2, and the int.Parse failure cases apply.
                return int.Parse(_sharedPreferenceHelper.GetStringPreference("PrefOfficeModeSchedule", "2"));
            }
            set { _sharedPreferenceHelper.SetStringPreference("PrefOfficeModeSchedule", value.ToString()); }
        }

        public Int32 LedLightLevel
        {
            // This defaults to 100; the setter accepts any Int32 without clamping, so for example
            // 250 is stored as "250" and read back as 250.
            get { return int.Parse(_sharedPreferenceHelper.GetStringPreference("PrefLedLightLevel", "100")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefLedLightLevel", value.ToString()); }
        }

        public bool PrefLockBeforeReservation
        {
            // This flag and PrefLockBeforeReservationTime are separate keys, so the time is kept
            // even while this flag is false.
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefLockBeforeReservation", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefLockBeforeReservation", value); }
        }

        public Int32 PrefLockBeforeReservationTime
        {
            get { return int.Parse(_sharedPreferenceHelper.GetStringPreference("PrefLockBeforeReservationTime", "0")); }
            // Unlike the other number setters, this one formats with CultureInfo.InvariantCulture;
            // for non-negative values the text is plain digits either way.
            set { _sharedPreferenceHelper.SetStringPreference("PrefLockBeforeReservationTime", value.ToString(CultureInfo.InvariantCulture)); }
        }

        public bool PrefLockDuringReservation
        {
            // This defaults to true, so the behaviour is on until explicitly turned off.
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefLockDuringReservation", true)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefLockDuringReservation", value); }
        }

        public bool PrefFastReturn
        {
            // This also defaults to true when the key is missing.
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefFastReturn", true)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefFastReturn", value); }
        }

        public bool PrefFixedFobPosition
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefFixedFobPosition", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefFixedFobPosition", value); }
        }

        public bool PrefOptionSH
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefOptionSH", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefOptionSH", value); }
        }

        public bool PrefOptionND
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefOptionND", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefOptionND", value); }
        }

        public bool PrefPoolNegative
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefPoolNegative", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefPoolNegative", value); }
        }

        public String PrefEmailAddress
        {
            // The email settings are plain strings that are empty until written; nothing in this
            // class checks the format of an address, a login or a host.
            get { return (_sharedPreferenceHelper.GetStringPreference("PrefEmailAddress", "")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefEmailAddress", value); }
        }

        public String PrefEmailAddressTo1
        {
            get { return (_sharedPreferenceHelper.GetStringPreference("PrefEmailAddressTo1", "")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefEmailAddressTo1", value); }
        }

        public String PrefEmailAddressTo2
        {
            get { return (_sharedPreferenceHelper.GetStringPreference("PrefEmailAddressTo2", "")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefEmailAddressTo2", value); }
        }

        public String PrefEmailLogin
        {
            get { return (_sharedPreferenceHelper.GetStringPreference("PrefEmailLogin", "")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefEmailLogin", value); }
        }

        public String PrefEmailPass
        {
            get { return (_sharedPreferenceHelper.GetStringPreference("PrefEmailPass", "")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefEmailPass", value); }
        }

        public String PrefEmailHost
        {
            get { return (_sharedPreferenceHelper.GetStringPreference("PrefEmailHost", "")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefEmailHost", value); }
        }

        public Int32 PrefEmailPort
        {
            // The port is stored as text with 587 as the value used while unset, and it is parsed
            // with int.Parse like the other numbers.
            get { return int.Parse(_sharedPreferenceHelper.GetStringPreference("PrefEmailPort", "587")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefEmailPort", value.ToString()); }
        }

        public bool PrefEmailSSL
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefEmailSSL", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefEmailSSL", value); }
        }

        public Boolean PrefRACS5Enable
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefRACS5Enable", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefRACS5Enable", value); }
        }

        public Int32 PrefRACS5Port
        {
            // The port is stored as text with 1883 used while unset; a non-numeric stored value
            // makes the getter throw.
            get { return int.Parse(_sharedPreferenceHelper.GetStringPreference("PrefRACS5Port", "1883")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefRACS5Port", value.ToString()); }
        }

        public String PrefRACSlogin
        {
            // The key is "PrefRACSlogin", without the "5" that the neighbouring PrefRACS5Port and
            // PrefRACS5Password keys carry.
            get { return (_sharedPreferenceHelper.GetStringPreference("PrefRACSlogin", "admin")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefRACSlogin", value); }
        }

        public String PrefRACS5Password
        {
            get { return (_sharedPreferenceHelper.GetStringPreference("PrefRACS5Password", "admin")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefRACS5Password", value); }
        }

        public Int32 PrefAlertTime
        {
            get { return int.Parse(_sharedPreferenceHelper.GetStringPreference("PrefAlertTime", "3")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefAlertTime", value.ToString()); }
        }

        public Int32 PrefPreAlertTime
        {
            get { return int.Parse(_sharedPreferenceHelper.GetStringPreference("PrefPreAlertTime", "60")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefPreAlertTime", value.ToString()); }
        }


        public String PrefSerialNumber
        {
            // This is not a stored preference: it reads Build.Serial from the platform on every
            // get and has no setter.
            get { return Build.Serial; }
        }

        public String PrefRACSid
        {
            // This holds free text with an address-style default and no format check in this
            // class.
            get { return (_sharedPreferenceHelper.GetStringPreference("PrefRACSid", "192.168.0.1")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefRACSid", value); }
        }

        public String PrefWWWlogin
        {
            // The login and password each fall back to a built-in value while unset and are stored
            // as given.
            get { return (_sharedPreferenceHelper.GetStringPreference("PrefWWWlogin", "admin")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefWWWlogin", value); }
        }

        public String PrefWWWpass
        {
            get { return (_sharedPreferenceHelper.GetStringPreference("PrefWWWpass", "admin")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefWWWpass", value); }
        }

        public bool PrefwwwEnable
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefwwwEnable", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefwwwEnable", value); }

        }

        /// <summary>
        /// The address HTTPservice calls once its web server has stopped (the code named
        /// 192.168.100.158 there); here the machine itself.
        /// </summary>
        public String PrefwwwCheckAddress
        {
            // There is no setter, so this class can only read the key, and the getter falls back
            // to the default shown while the key is unset.
            get { return (_sharedPreferenceHelper.GetStringPreference("PrefwwwCheckAddress", "127.0.0.1")); }
        }

        public Int32 PrefwwwPort
        {
            // The port is stored as text and defaults to 8888 while unset.
            get { return int.Parse(_sharedPreferenceHelper.GetStringPreference("PrefwwwPort", "8888")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefwwwPort", value.ToString()); }
        }

        public Int32 RCC512mode
        {
            // The key is "PrefRCC512mode", while the flag below uses "RCC512Paczkomatmode" with no
            // prefix.
            get { return int.Parse(_sharedPreferenceHelper.GetStringPreference("PrefRCC512mode", "0")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefRCC512mode", value.ToString()); }
        }

        public bool RCC512Paczkomatmode
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("RCC512Paczkomatmode", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("RCC512Paczkomatmode", value); }
        }

        public bool PrefAutoOpen
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefAutoOpen", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefAutoOpen", value); }

        }

        public bool PrefInstantCardNeeded
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefInstantCardNeeded", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefInstantCardNeeded", value); }

        }

        public bool PrefInstantShowPIN
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefInstantShowPIN", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefInstantShowPIN", value); }

        }


        public bool PrefInstantCardNeededStoreOnly
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefInstantCardNeededStoreOnly", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefInstantCardNeededStoreOnly", value); }

        }

        public bool PrefInstantMultiStore
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefInstantMultiStore", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefInstantMultiStore", value); }

        }

        public bool PrefRCC128_fixedbox
        {
            // This defaults to true, as does PrefRCC128_multipledbox below; the two keys are
            // independent.
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefRCC128_fixedbox", true)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefRCC128_fixedbox", value); }

        }

        public bool PrefRCC128_multipledbox
        {
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefRCC128_multipledbox", true)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefRCC128_multipledbox", value); }

        }




        public bool PrefAutoReleaseDeposit
        {
            // This is false until set, and it is stored apart from PrefAutoReleaseDepositTime.
            get { return (_sharedPreferenceHelper.GetBooleanPreference("PrefAutoReleaseDeposit", false)); }
            set { _sharedPreferenceHelper.SetBooleanPreference("PrefAutoReleaseDeposit", value); }

        }

        public Int32 PrefAutoReleaseDepositTime
        {
            // This defaults to 0, and it is kept even while the PrefAutoReleaseDeposit flag is
            // false, because this class does not link the two keys.
            get { return int.Parse(_sharedPreferenceHelper.GetStringPreference("PrefAutoReleaseDepositTime", "0")); }
            set { _sharedPreferenceHelper.SetStringPreference("PrefAutoReleaseDepositTime", value.ToString()); }
        }


    }
}
