/*
 * Serves the device's configuration web pages and a small JSON API over EmbedIO for reading and
 * changing the preferences held in CustomPreferences. Each handler first checks the caller's
 * address with HTTPservice.shouldNavigateToHTML, and the two data endpoints also require
 * HTTPservice.compareTokens to pass. A read builds a key/value list from the preferences, filtered
 * by deposit mode. A write changes one preference from the posted form, then
 * UpdateControllerStates copies the stored preferences into the ControllerStates and
 * BoxControllerStates singletons. Every handler updates the static login fields on LoginActivity:
 * login flag, last-activity time and client address.
 */
using Android.Content;
using keydepositor.Controller;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Constants;
using Unosquare.Labs.EmbedIO.Modules;

namespace keydepositor
{
    /// <summary>
    /// EmbedIO creates a controller for each request, so the fields below hold per-request state
    /// only; anything that must outlive a request lives in LoginActivity, ControllerStates,
    /// BoxControllerStates or HTTPservice statics.
    /// </summary>
    public class WebConfigurationController : WebApiController
    {
        /// <summary>
        /// Address of the remote client, captured once in the constructor. Every handler passes it
        /// to HTTPservice.shouldNavigateToHTML and records it in LoginActivity.webServerClientIp
        /// when that check fails.
        /// </summary>
        private IPAddress ipAddress;

        /// <summary>
        /// Preferences wrapper used by GetConfigs, UpdateConfiguration and UpdateControllerStates.
        /// It is assigned only inside the data handlers, and only when LoginActivity.apcontext is
        /// non-null; nothing else in this class sets it.
        /// </summary>
        private CustomPreferences _CustomPreferences;

        /// <summary>
        /// Reads the client address from the request's remote endpoint before any handler runs, so
        /// each handler can make its access decision without touching the context again.
        /// </summary>
        public WebConfigurationController(IHttpContext context) : base(context)
        {
            ipAddress = context.Request.RemoteEndPoint.Address;
        }

        /// <summary>
        /// The wildcard route answers every GET under /configuration/ with the same page pair. It
        /// serves HTML only and compares no token; the token check is left to the data endpoints
        /// that this page's script calls.
        /// </summary>
        [WebApiHandler(HttpVerbs.Get, "/configuration/*")]
        public async Task<bool> NavigateToConfiguration(WebServer server, HttpListenerContext context)
        {
            // When the address check passes, the login timestamp is refreshed and the
            // configuration page is served. Otherwise the session is marked logged out, the client
            // address is recorded and the login page is served instead. The handler returns true
            // on both paths, which tells EmbedIO that the request was handled.
            if(HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                LoginActivity.webServerLoginTime = DateTime.Now;
                LoginActivity.webServerLogin = true;
                HTTPservice myTask = new HTTPservice();
                await myTask.navigateTo(this, "configuration.html", "configuration.js");
                return true;
            }
            else
            {
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                HTTPservice myTask = new HTTPservice();
                await myTask.navigateTo(this, "login.html", "login.js");
                return true;
            }
        }

        /// <summary>
        /// Returns the current configuration as JSON. A caller that fails the address check gets
        /// CONFIGURATIONS = "LOGOUT". A caller that passes it but fails the token comparison gets
        /// HTTPservice's unauthorised message, and that branch does not touch the login fields.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/GetConfigurations")]
        public async Task<bool> GetConfigurations()
        {
            // The preferences wrapper is rebuilt from the application context on every call, so
            // values written through other paths since the last request are picked up. GetConfigs
            // below reads this field.
            if(LoginActivity.apcontext != null)
            {
                _CustomPreferences = new CustomPreferences(new Dratara.Ma.Core.Preferences.SharedPreferencesHelper(Android.App.Application.Context));
            }
            if(HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                if (!HTTPservice.compareTokens(this))
                {
                    await HTTPservice.setUnauthMessage(this);
                }
                else
                {
                    LoginActivity.webServerLoginTime = DateTime.Now;
                    LoginActivity.webServerLogin = true;
                    // The login timestamp is written both before and after the preferences are
                    // read, so the stored time is the later of the two moments.
                    Dictionary<string, object> values = GetConfigs();
                    LoginActivity.webServerLoginTime = DateTime.Now;
                    List<Config> list = new List<Config>();
                    // Flattens the dictionary into Config objects so that each pair serializes as
                    // {"ConfigKey":...,"ConfigValue":...}. The list keeps the order in which the
                    // dictionary enumerates its entries.
                    foreach (KeyValuePair<string, object> entry in values)
                    {
                        string key = entry.Key;
                        object value = entry.Value;
                        Config config = new Config();
                        config.ConfigKey = key;
                        config.ConfigValue = value;
                        list.Add(config);
                    }
                    // The list is serialized to a string here and then placed as the string field
                    // config of the response object below, so the client receives JSON inside a
                    // JSON string. For example,
                    // {"CONFIGURATIONS":{"config":"[{\"ConfigKey\":\"PrefAdminPass\",\"ConfigValue\":\"\"},...]",...}}.
                    // The client must parse config a second time.
                    var json = JsonConvert.SerializeObject(list);
                    // Office mode is read from HTTPservice's own preferences instance, not from
                    // the _CustomPreferences field filled above. General-purpose mode comes from
                    // the ControllerStates singleton.
                    bool OfficeMode = HTTPservice._customPreferences.PrefOfficeMode;
                    bool GeneralMode = ControllerStates.Instance.GeneralPurpose;
                    // Alongside the configuration list, the response carries the flags the page
                    // needs to decide which sections to show: personal deposit mode, the result of
                    // HTTPservice.checkServiceFile, the login state, office mode and general mode.
                    await this.JsonResponseAsync(new {CONFIGURATIONS = new{config=json,personalDeposit=ControllerStates.Instance.PersonalDeposit, certs=HTTPservice.checkServiceFile(), logintype=ControllerStates.Instance.LoginState, officemode=OfficeMode, generalMode=GeneralMode}});
                }
            }
            else
            {
                // Same logged-out handling as the page handler, but answered as JSON so the page's
                // script can react to the "LOGOUT" marker.
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                await this.JsonResponseAsync(new { CONFIGURATIONS = "LOGOUT" });
            }
            return true;
        }

        /// <summary>
        /// Changes exactly one preference per request. It follows the same address and token checks
        /// as GetConfigurations and answers CONFIGURATIONS = "UPDATED" after the write and the
        /// state refresh have both finished.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/UpdateConfiguration")]
        public async Task<bool> UpdateConfiguration()
        {
            if(LoginActivity.apcontext != null) 
            {
                _CustomPreferences = new CustomPreferences(new Dratara.Ma.Core.Preferences.SharedPreferencesHelper(Android.App.Application.Context));
            }
            if(HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                if (!HTTPservice.compareTokens(this))
                {
                    await HTTPservice.setUnauthMessage(this);
                }
                else
                {
                    LoginActivity.webServerLoginTime = DateTime.Now;
                    LoginActivity.webServerLogin = true;
                    // The form must carry at least two fields. The value of the first field is
                    // taken as the preference key and the value of the second as its new value;
                    // the field names themselves are ignored. For example, fields a=PrefAlertTime
                    // and b=30 set PrefAlertTime to 30. With fewer than two fields ElementAt
                    // throws ArgumentOutOfRangeException, and a non-string value makes the cast
                    // throw.
                    var formData = this.RequestFormDataDictionary();
                    var Key = formData.Keys.ElementAt(0);
                    var Value = formData.Keys.ElementAt(1);
                    var data1 = (string)formData[Key];
                    var data2 = (string)formData[Value];
                    // Snapshot of the server, port, login, password, TLS and lock-polarity
                    // preferences taken before the write. UpdateControllerStates compares these
                    // old values with the stored ones after the write, so this snapshot must be
                    // taken first; read later, it would always equal the new values. Note that
                    // prefRACS5Enable holds PrefRACSid.
                    var prefRACS5Enable = _CustomPreferences.PrefRACSid;
                    var prefRACS5Port = _CustomPreferences.PrefRACS5Port;
                    var prefRACSlogin = _CustomPreferences.PrefRACSlogin;
                    var prefRACS5Password = _CustomPreferences.PrefRACS5Password;
                    var prefRACS5tls = _CustomPreferences.PrefRACS5tls;
                    var prefCabinetLockPolar = _CustomPreferences.PrefCabinetLockPolar;
                    // Writes the single preference, then refreshes the runtime singletons from all
                    // stored preferences, not only the one that changed.
                    UpdateConfiguration(data1, data2, LoginActivity.apcontext);
                    UpdateControllerStates(prefRACS5Enable, prefRACS5Port, prefRACSlogin, prefRACS5Password, prefRACS5tls, prefCabinetLockPolar);
                    LoginActivity.webServerLoginTime = DateTime.Now;
                    await this.JsonResponseAsync(new { CONFIGURATIONS = "UPDATED" });
                }
            }
            else
            {
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                await this.JsonResponseAsync(new { CONFIGURATIONS = "LOGOUT" });
            }
            return true;
        }

        /// <summary>
        /// Dispatches on the exact, case-sensitive key through a chain of independent ifs. A key
        /// that matches no branch changes nothing and raises no error. Boolean keys use
        /// Convert.ToBoolean, which accepts "true" or "false" in any letter case and throws
        /// FormatException on other text. Integer keys use Int32.Parse, which throws on empty or
        /// non-numeric text, except the few branches below that map "" to 0 first. Any exception
        /// propagates out of the request handler.
        /// </summary>
        private void UpdateConfiguration(string Key, string Value, Context c)
        {
            // The admin password is only written, never reported back: GetConfigs always sends
            // PrefAdminPass as an empty string.
            if (Key.Equals("PrefAdminPass"))
            {
                // While a user is logged in, the change needs permission. The logged-in
                // credential's rights are fetched with group rights included, and each right's
                // function ids are scanned for id 5. A Master user also qualifies, but that check
                // sits inside the loop over rights, so it only counts when at least one right id
                // is returned. When no one is logged in, the password is written without this
                // check.
                if (ControllerStates.Instance.LoginState)
                {
                    RACSDataBase RDb;
                    RDb = new RACSDataBase(c);
                    Boolean config = false;
					RACSCredential currentUser = RDb.DBGetCredential(ControllerStates.Instance.LoginCredentailId);
					long currentId = currentUser.UserID;
					IEnumerable<long> _RightIds = RDb.DBGetRightsIdsByCredentialwithGroup(ControllerStates.Instance.LoginCredentailId, currentId);
					foreach (long right in _RightIds)
					{
						IEnumerable<long> _FuncIds = RDb.DBGetFunctionsIdsByRights((int)right);
						foreach (long ufunc in _FuncIds)
						{
							if (ufunc == 5)
							{
								config = true;
							}
						}
						if (currentUser.Master)
						{
							config = true;
						}
					}
                    // If neither condition held, the request still reports UPDATED, but the admin
                    // password is left unchanged.
                    if (config)
                    {
                        _CustomPreferences.AdminPassword = Value;
                    }
                }
                else
                {
                    _CustomPreferences.AdminPassword = Value;
                }
            }
            if (Key.Equals("PrefAutoLogOff"))
            {
                _CustomPreferences.PrefAutoLogOff = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefLogOffTimeout"))
            {
                // LogOffTimeout, PrefAlertTime, PrefPreAlertTime, MaxReservationTime,
                // PrefPostPeriod, PrefAutoReportTime, PrefRACS5Port, PrefwwwPort and PrefEmailPort
                // have no empty-string guard, so an empty value throws FormatException.
                _CustomPreferences.LogOffTimeout = Int32.Parse(Value);
            }

            if (Key.Equals("PrefLogOutDelay"))
            {
                _CustomPreferences.PrefLogOutDelay = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefAutoClose"))
            {
                _CustomPreferences.PrefAutoClose = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefAlertTime"))
            {
                _CustomPreferences.PrefAlertTime = Int32.Parse(Value);
            }

            if (Key.Equals("PrefPreAlertTime"))
            {
                _CustomPreferences.PrefPreAlertTime = Int32.Parse(Value);
            }

            if (Key.Equals("PrefFireAlarmEnable"))
            {
                _CustomPreferences.FireAlarmEnable = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefOfficeDoorOnly"))
            {
                _CustomPreferences.PrefOfficeDoorOnly = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefSelectiveCabinetOpening"))
            {
                _CustomPreferences.PrefSelectiveCabinetOpening = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefRelogin"))
            {
                _CustomPreferences.PrefRelogin = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefCamera"))
            {
                _CustomPreferences.Camera = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefAutoReleaseDeposit"))
            {
                _CustomPreferences.PrefAutoReleaseDeposit = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefAutoReleaseDepositTime"))
            {
                // An empty field means 0 here, so a cleared input box resets the auto-release time
                // instead of failing to parse. PrefGracePeriod below follows the same rule.
                if (Value.Equals(""))
                {
                    Value = "0";
                }
                var PrefAutoReleaseDepositTime = Int32.Parse(Value);
                _CustomPreferences.PrefAutoReleaseDepositTime = PrefAutoReleaseDepositTime;
            }

            if (Key.Equals("PrefFastReturn"))
            {
                _CustomPreferences.PrefFastReturn = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefGetShowAbsent"))
            {
                _CustomPreferences.PrefGetShowAbsent = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefFastGetShowAbsent"))
            {
                _CustomPreferences.PrefFastGetShowAbsent = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefFobIdentification"))
            {
                _CustomPreferences.PrefFobIdentification = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefShortcutGet"))
            {
                _CustomPreferences.PrefShortcutGet = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefShortcutSingle"))
            {
                _CustomPreferences.PrefShortcutSingle = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefEmailNotification"))
            {
                _CustomPreferences.PrefEmailNotification = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefFobComment"))
            {
                _CustomPreferences.PrefFobComment = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefFobCommentOnDemand"))
            {
                _CustomPreferences.PrefFobCommentOnDemand = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefFobCommentFixed1"))
            {
                _CustomPreferences.PrefFobCommentFixed1 = Value;
            }

            if (Key.Equals("PrefFobCommentFixed2"))
            {
                _CustomPreferences.PrefFobCommentFixed2 = Value;
            }

            if (Key.Equals("PrefFobCommentFixed3"))
            {
                _CustomPreferences.PrefFobCommentFixed3 = Value;
            }

            if (Key.Equals("PrefHideReservation"))
            {
                _CustomPreferences.PrefHideReservation = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefLockDuringReservation"))
            {
                _CustomPreferences.PrefLockDuringReservation = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefMaxReservationTime"))
            {
                _CustomPreferences.MaxReservationTime = Int32.Parse(Value);
            }

            if (Key.Equals("PrefGracePeriod"))
            {
                if (Value.Equals(""))
                {
                    Value = "0";
                }
                var PrefGracePeriod = Int32.Parse(Value);
                _CustomPreferences.PrefGracePeriod = PrefGracePeriod;
            }

            if (Key.Equals("PrefBHPAnyReader"))
            {
                _CustomPreferences.PrefBHPAnyReader = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefFastBHP"))
            {
                _CustomPreferences.PrefFastBHP = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefInstantQR"))
            {
                _CustomPreferences.PrefInstantQR = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefInstantGroup"))
            {
                _CustomPreferences.PrefInstantGroup = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefAutoOpen"))
            {
                _CustomPreferences.PrefAutoOpen = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefInstantCardNeeded"))
            {
                _CustomPreferences.PrefInstantCardNeeded = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefInstantCardNeededStoreOnly"))
            {
                _CustomPreferences.PrefInstantCardNeededStoreOnly = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefInstantShowPIN"))
            {
                _CustomPreferences.PrefInstantShowPIN = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefInstantMulti"))
            {
                _CustomPreferences.PrefInstantMulti = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefPostPeriod"))
            {
                _CustomPreferences.PrefPostPeriod = Int32.Parse(Value);
            }

            if (Key.Equals("PrefInstantMultiStore"))
            {
                _CustomPreferences.PrefInstantMultiStore = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefInstantFastStore"))
            {
                _CustomPreferences.PrefInstantFastStore = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefStoreLock"))
            {
                _CustomPreferences.PrefStoreLock = Convert.ToBoolean(Value);
            }

            // Cabinet lock time and polarity are stored as strings. UpdateControllerStates
            // recognises "0" to "3" for the lock time, and "0" or "1" with any other value treated
            // as "0" for the polarity.
            if (Key.Equals("PrefCabinetLockTime"))
            {
                _CustomPreferences.PrefCabinetLockTime = Value;
            }

            if (Key.Equals("PrefCabinetLockPolar"))
            {
                _CustomPreferences.PrefCabinetLockPolar = Value;
            }

            if (Key.Equals("PrefCustomWallpaper"))
            {
                _CustomPreferences.CustomWallpaper = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefTextLoginColor"))
            {
                _CustomPreferences.LoginTextColor = Value;
            }

            if (Key.Equals("PrefVoice"))
            {
                _CustomPreferences.PrefVoice = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefAutoReport"))
            {
                _CustomPreferences.PrefAutoReport = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefAutoReport2"))
            {
                _CustomPreferences.PrefAutoReport2 = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefAutoReportTime"))
            {
                _CustomPreferences.PrefAutoReportTime = Int32.Parse(Value);
            }

            if (Key.Equals("PrefRACS5Enable"))
            {
                _CustomPreferences.PrefRACS5Enable = Convert.ToBoolean(Value);
            }

            // GetConfigs reports this same preference under the key PrefRACSserveraddress, but an
            // update must send PrefRACSid to reach this branch.
            if (Key.Equals("PrefRACSid"))
            {
                _CustomPreferences.PrefRACSid = Value;
            }

            if (Key.Equals("PrefRACS5Port"))
            {
                _CustomPreferences.PrefRACS5Port = Int32.Parse(Value);
            }

            if (Key.Equals("PrefRACSlogin"))
            {
                _CustomPreferences.PrefRACSlogin = Value;
            }

            if (Key.Equals("PrefRACS5Password"))
            {
                _CustomPreferences.PrefRACS5Password = Value;
            }

            if (Key.Equals("PrefRACS5tls"))
            {
                _CustomPreferences.PrefRACS5tls = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefOwner"))
            {
                _CustomPreferences.PrefOwner = Value;
            }

            if (Key.Equals("PrefwwwEnable"))
            {
                _CustomPreferences.PrefwwwEnable = Convert.ToBoolean(Value);
            }

            // Changing the web port, login or password sets WebServiceReconnect on the controller
            // state, so the web-service connection is rebuilt with the new values.
            if (Key.Equals("PrefwwwPort"))
            {
                _CustomPreferences.PrefwwwPort = Int32.Parse(Value);
                ControllerStates.Instance.WebServiceReconnect = true;
            }

            if (Key.Equals("Prefwwwlogin"))
            {
                _CustomPreferences.PrefWWWlogin = Value;
                ControllerStates.Instance.WebServiceReconnect = true;
            }

            if (Key.Equals("PrefwwwPassword"))
            {
                _CustomPreferences.PrefWWWpass = Value;
                ControllerStates.Instance.WebServiceReconnect = true;
            }
                
            // Normalises the web logout timeout before parsing. Null or empty becomes 0, and "0"
            // or "00" become 0. Otherwise leading zeros are trimmed: "007" becomes "7" and then 7,
            // while "000" trims to "" and becomes 0. Non-numeric text such as "5m" still throws in
            // Int32.Parse.
            if (Key.Equals("PrefWWWLogout"))
            {           
                if (string.IsNullOrEmpty(Value))
                {
                    _CustomPreferences.PrefWWWLogout = 0; 
                }
                else
                {
                    if (Value.Equals("0") || Value.Equals("00"))
                    {
                        _CustomPreferences.PrefWWWLogout = 0;
                    }
                    else
                    {
                        String str = Value.TrimStart(new Char[] { '0' });                               
                        _CustomPreferences.PrefWWWLogout = string.IsNullOrEmpty(str) ? 0 : Int32.Parse(str);
                    }             
                }
                // The runtime timeout mirrors the stored value straight away. A timeout of 0 also
                // clears the WWWlogout flag, so a zero timeout leaves no web logout pending.
                ControllerStates.Instance.WWWtimeout = _CustomPreferences.PrefWWWLogout;
                if (ControllerStates.Instance.WWWtimeout == 0)
                {
                    ControllerStates.Instance.WWWlogout = false;
                }
            }

            if (Key.Equals("PrefEmailAddress"))
            {
                _CustomPreferences.PrefEmailAddress = Value; 
            }

            if (Key.Equals("PrefEmailLogin"))
            {
                _CustomPreferences.PrefEmailLogin = Value; 
            }

            if (Key.Equals("PrefEmailPass"))
            {
                _CustomPreferences.PrefEmailPass = Value; 
            }

            if (Key.Equals("PrefEmailPort"))
            {
                // The e-mail settings are stored here, and UpdateControllerStates copies the host,
                // port, login, password, SSL flag and addresses into ControllerStates on the same
                // request.
                _CustomPreferences.PrefEmailPort = int.Parse(Value);
            }

            if (Key.Equals("PrefEmailHost"))
            {
                _CustomPreferences.PrefEmailHost = Value;        
            }

            if (Key.Equals("PrefEmailSSL"))
            {
                _CustomPreferences.PrefEmailSSL = Convert.ToBoolean(Value);
            }

            if (Key.Equals("PrefEmailAddressTo1"))
            {
                _CustomPreferences.PrefEmailAddressTo1 = Value;
            }

            if (Key.Equals("PrefEmailAddressTo2"))
            {
                _CustomPreferences.PrefEmailAddressTo2 = Value; 
            }

            if (Key.Equals("PrefsendAlarmMessages"))
            {
                _CustomPreferences.sendAlarmMessages = Convert.ToBoolean(Value);  
            }
        }

        /// <summary>
        /// Builds the key/value pairs returned by GetConfigurations. Dictionary.Add throws on a
        /// duplicate key, so each key may appear only once. Mode-specific keys are added in exactly
        /// one of the two exclusive branches below, depending on PersonalDeposit.
        /// </summary>
        private Dictionary<string, object> GetConfigs()
        {
            Dictionary<string, object> values = new Dictionary<string, object>();

            // Secret values are reported as empty strings rather than their stored values: the
            // admin password here, and the server password, web password and e-mail password
            // further down. The page therefore cannot show the current secret.
            values.Add("PrefAdminPass", "");
            values.Add("PrefAutoLogOff", _CustomPreferences.PrefAutoLogOff);
            values.Add("PrefLogOffTimeout", _CustomPreferences.LogOffTimeout);
            // PrefLogOutDelay and the fob, reservation and shortcut group below are sent only when
            // not in personal deposit mode. The box, instant and grace-period group is sent only
            // in personal deposit mode.
            if (!ControllerStates.Instance.PersonalDeposit)
            {
                values.Add("PrefLogOutDelay", _CustomPreferences.PrefLogOutDelay);
            }
            values.Add("PrefAutoClose", _CustomPreferences.PrefAutoClose);
            values.Add("PrefAlertTime", _CustomPreferences.PrefAlertTime);
            values.Add("PrefPreAlertTime", _CustomPreferences.PrefPreAlertTime);
            values.Add("PrefFireAlarmEnable", _CustomPreferences.FireAlarmEnable);
            values.Add("PrefOfficeDoorOnly", _CustomPreferences.PrefOfficeDoorOnly);
            values.Add("PrefSelectiveCabinetOpening", _CustomPreferences.PrefSelectiveCabinetOpening);
            values.Add("PrefRelogin", _CustomPreferences.PrefRelogin);
            values.Add("PrefCamera", _CustomPreferences.Camera);
            if (!ControllerStates.Instance.PersonalDeposit)
            {
                values.Add("PrefFastReturn", _CustomPreferences.PrefFastReturn);
                values.Add("PrefGetShowAbsent", _CustomPreferences.PrefGetShowAbsent);
                values.Add("PrefFastGetShowAbsent", _CustomPreferences.PrefFastGetShowAbsent);
                values.Add("PrefFobIdentification", _CustomPreferences.PrefFobIdentification);
                values.Add("PrefShortcutGet", _CustomPreferences.PrefShortcutGet);
                values.Add("PrefShortcutSingle", _CustomPreferences.PrefShortcutSingle);
                values.Add("PrefEmailNotification", _CustomPreferences.PrefEmailNotification);
                values.Add("PrefFobComment", _CustomPreferences.PrefFobComment);
                values.Add("PrefFobCommentOnDemand", _CustomPreferences.PrefFobCommentOnDemand);
                values.Add("PrefFobCommentFixed1", _CustomPreferences.PrefFobCommentFixed1);
                values.Add("PrefFobCommentFixed2", _CustomPreferences.PrefFobCommentFixed2);
                values.Add("PrefFobCommentFixed3", _CustomPreferences.PrefFobCommentFixed3);
                values.Add("PrefHideReservation", _CustomPreferences.PrefHideReservation);
                values.Add("PrefLockDuringReservation", _CustomPreferences.PrefLockDuringReservation);
                values.Add("PrefMaxReservationTime", _CustomPreferences.MaxReservationTime);
            }
            else if (ControllerStates.Instance.PersonalDeposit)
            {
                // The auto-release settings are sent only when RCC512mode is 0 or 4; in any other
                // mode they are absent from the response.
                if (_CustomPreferences.RCC512mode == 0 || _CustomPreferences.RCC512mode == 4)
                {
                    values.Add("PrefAutoReleaseDeposit", _CustomPreferences.PrefAutoReleaseDeposit);
                    values.Add("PrefAutoReleaseDepositTime", _CustomPreferences.PrefAutoReleaseDepositTime);
                }
                values.Add("PrefGracePeriod", _CustomPreferences.PrefGracePeriod);
                values.Add("PrefBHPAnyReader", _CustomPreferences.PrefBHPAnyReader);
                values.Add("PrefFastBHP", _CustomPreferences.PrefFastBHP);
                values.Add("PrefInstantQR", _CustomPreferences.PrefInstantQR);
                values.Add("PrefInstantGroup", _CustomPreferences.PrefInstantGroup);
                values.Add("PrefAutoOpen", _CustomPreferences.PrefAutoOpen);
                values.Add("PrefInstantCardNeeded", _CustomPreferences.PrefInstantCardNeeded);
                values.Add("PrefInstantCardNeededStoreOnly", _CustomPreferences.PrefInstantCardNeededStoreOnly);
                values.Add("PrefInstantShowPIN", _CustomPreferences.PrefInstantShowPIN);
                values.Add("PrefInstantMulti", _CustomPreferences.PrefInstantMulti);
                values.Add("PrefPostPeriod", _CustomPreferences.PrefPostPeriod);
                values.Add("PrefInstantMultiStore", _CustomPreferences.PrefInstantMultiStore);
                values.Add("PrefInstantFastStore", _CustomPreferences.PrefInstantFastStore);
                values.Add("PrefStoreLock", _CustomPreferences.PrefStoreLock);
                values.Add("PrefCabinetLockTime", _CustomPreferences.PrefCabinetLockTime);
                values.Add("PrefCabinetLockPolar", _CustomPreferences.PrefCabinetLockPolar);
            }
            // Everything from here on is sent in both modes.
            values.Add("PrefAutoReport", _CustomPreferences.PrefAutoReport);
            values.Add("PrefAutoReport2", _CustomPreferences.PrefAutoReport2);
            values.Add("PrefAutoReportTime", _CustomPreferences.PrefAutoReportTime);
            values.Add("PrefCustomWallpaper", _CustomPreferences.CustomWallpaper);
            values.Add("PrefTextLoginColor", _CustomPreferences.LoginTextColor); 
            values.Add("PrefVoice", _CustomPreferences.PrefVoice);
            values.Add("PrefRACS5Enable", _CustomPreferences.PrefRACS5Enable);
            values.Add("PrefRACSserveraddress", _CustomPreferences.PrefRACSid);
            values.Add("PrefRACS5Port", _CustomPreferences.PrefRACS5Port);
            values.Add("PrefRACSlogin", _CustomPreferences.PrefRACSlogin);
            values.Add("PrefRACS5Password", "");
            values.Add("PrefRACS5tls", _CustomPreferences.PrefRACS5tls);
            // Serial number and device MAC are reported but have no branch in UpdateConfiguration,
            // so they cannot be changed through this API.
            values.Add("PrefSerialNumber", _CustomPreferences.PrefSerialNumber);
            values.Add("PrefOwner", _CustomPreferences.PrefOwner);
            values.Add("PrefDeviceMac", _CustomPreferences.DeviceMAC);
            values.Add("PrefwwwEnable", _CustomPreferences.PrefwwwEnable);
            values.Add("PrefwwwPort", _CustomPreferences.PrefwwwPort);
            values.Add("Prefwwwlogin", _CustomPreferences.PrefWWWlogin);
            values.Add("PrefwwwPassword", "");
            values.Add("PrefWWWLogout", _CustomPreferences.PrefWWWLogout);
            values.Add("PrefEmailAddress", _CustomPreferences.PrefEmailAddress);
            values.Add("PrefEmailLogin", _CustomPreferences.PrefEmailLogin);
            values.Add("PrefEmailPass", "");
            values.Add("PrefEmailPort", _CustomPreferences.PrefEmailPort);
            values.Add("PrefEmailHost", _CustomPreferences.PrefEmailHost);
            values.Add("PrefEmailSSL", _CustomPreferences.PrefEmailSSL);
            values.Add("PrefEmailAddressTo1", _CustomPreferences.PrefEmailAddressTo1);
            values.Add("PrefEmailAddressTo2", _CustomPreferences.PrefEmailAddressTo2);
            values.Add("PrefsendAlarmMessages", _CustomPreferences.sendAlarmMessages);
            return values;
        }

        /// <summary>
        /// Pushes the stored preferences into the runtime singletons after a write. The parameters
        /// are the values captured before the write: the server id, port, login, password, TLS flag
        /// and cabinet lock polarity. The method is public but reads _CustomPreferences, so that
        /// field must already be set.
        /// </summary>
        public void UpdateControllerStates(string server, int port, string login, string pass, bool tls, string PrefCabinetLockPolar0)
        {
            // If any of the five connection settings differs from its pre-write value,
            // MQTTreconnect is raised so the connection is rebuilt. For example, changing only
            // PrefRACS5Port from 1883 to 8883 triggers it, while an update to PrefAlertTime leaves
            // all five equal and does not.
            if (!server.Equals(_CustomPreferences.PrefRACSid) ||
                port != _CustomPreferences.PrefRACS5Port ||
                !login.Equals(_CustomPreferences.PrefRACSlogin) ||
                !pass.Equals(_CustomPreferences.PrefRACS5Password) ||
                tls != _CustomPreferences.PrefRACS5tls)
            {
                ControllerStates.Instance.MQTTreconnect = true;
            }
            // These values are copied on every update regardless of which key changed, so the
            // runtime state always matches storage after this method returns.
            ControllerStates.Instance.FireAlarmEnable = _CustomPreferences.FireAlarmEnable;
            ControllerStates.Instance.OfficeModeDoorOnly = _CustomPreferences.PrefOfficeDoorOnly;
            ControllerStates.Instance.Camera = _CustomPreferences.Camera;
            ControllerStates.Instance._SelectiveCabinetOpening = _CustomPreferences.PrefSelectiveCabinetOpening;
            ControllerStates.Instance.prefRelogin = _CustomPreferences.PrefRelogin;
            ControllerStates.Instance.FobIdentification = _CustomPreferences.PrefFobIdentification;
            ControllerStates.Instance._sendAlarmMessages = _CustomPreferences.sendAlarmMessages;
            ControllerStates.Instance._customPreferencesPrefEmailHost = _CustomPreferences.PrefEmailHost;
            ControllerStates.Instance._customPreferencesPrefEmailPort = _CustomPreferences.PrefEmailPort;
            ControllerStates.Instance._customPreferencesPrefEmailLogin = _CustomPreferences.PrefEmailLogin;
            ControllerStates.Instance._customPreferencesPrefEmailPass = _CustomPreferences.PrefEmailPass;
            ControllerStates.Instance._customPreferencesPrefEmailSSL = _CustomPreferences.PrefEmailSSL;
            ControllerStates.Instance._customPreferencesPrefEmailAddress = _CustomPreferences.PrefEmailAddress;
            ControllerStates.Instance._customPreferencesPrefEmailAddressTo1 = _CustomPreferences.PrefEmailAddressTo1;
            ControllerStates.Instance._customPreferencesPrefEmailAddressTo2 = _CustomPreferences.PrefEmailAddressTo2;
            ControllerStates.Instance._customPreferencesPrefOwner = _CustomPreferences.PrefOwner;
            BoxControllerStates.Instance.PrefInstantFastStore = _CustomPreferences.PrefInstantFastStore;
            BoxControllerStates.Instance.PrefStoreLock = _CustomPreferences.PrefStoreLock;
            ControllerStates.Instance.FastReturnMode = _CustomPreferences.PrefFastReturn;
            // Voice follows the preference only when the app's language1 string resource equals
            // "pl". For any other language it is forced off, even when PrefVoice is stored as
            // true.
            if (LoginActivity.apcontext.GetString(Resource.String.language1).Equals("pl"))
            {
                ControllerStates.Instance.Voice = _CustomPreferences.PrefVoice;
            }
            else
            {
                ControllerStates.Instance.Voice = false;
            }
            // Box-specific state is refreshed only in personal deposit mode.
            if (ControllerStates.Instance.PersonalDeposit)
            {
                BoxControllerStates.Instance.GracePeriod = _CustomPreferences.PrefGracePeriod;
                // The polarity is reapplied only when it changed. Without this check, every
                // unrelated update would reset the door flags below.
                if (!_CustomPreferences.PrefCabinetLockPolar.Equals(PrefCabinetLockPolar0))
                {
                    // Polarity "1" swaps the close and open state markers. "0" and any
                    // unrecognised value both give close = "AL" and open = "NO".
                    if (_CustomPreferences.PrefCabinetLockPolar.Equals("0"))
                    {
                        BoxControllerStates.Instance.stateClose = "AL";
                        BoxControllerStates.Instance.stateOpen = "NO";
                    }
                    else if (_CustomPreferences.PrefCabinetLockPolar.Equals("1"))
                    {
                        BoxControllerStates.Instance.stateClose = "NO";
                        BoxControllerStates.Instance.stateOpen = "AL";
                    }
                    else
                    {
                        BoxControllerStates.Instance.stateClose = "AL";
                        BoxControllerStates.Instance.stateOpen = "NO";
                    }
                    // After a polarity change, the DoorOpen flag of each box in the list is set to
                    // false.
                    foreach (DepoBox _Box in BoxControllerStates.Instance._DepoBox)
                    {
                        _Box.DoorOpen = false;
                    }
                }
                BoxControllerStates.Instance.PrefInstantCardNeededStoreOnly = _CustomPreferences.PrefInstantCardNeededStoreOnly;
                BoxControllerStates.Instance.PrefInstantShowPIN = _CustomPreferences.PrefInstantShowPIN;
                BoxControllerStates.Instance.PostExpire = _CustomPreferences.PrefPostPeriod;
                // PoolNegative is copied only in personal deposit mode, like the rest of this
                // block.
                if (ControllerStates.Instance.PersonalDeposit)
                {
                    BoxControllerStates.Instance.PoolNegative = _CustomPreferences.PrefPoolNegative;
                }
                // Lock time "0" to "3" selects the deposit-open command whose last field is 01 to
                // 04. {0} is a composite-format placeholder for a later string.Format call. Any
                // other value leaves Const485.DepositOpen as it was.
                if (_CustomPreferences.PrefCabinetLockTime.Equals("0"))
                {
                    Const485.DepositOpen = "{0}:SV:PT=FF-01-01";
                }
                else if (_CustomPreferences.PrefCabinetLockTime.Equals("1"))
                {
                    Const485.DepositOpen = "{0}:SV:PT=FF-01-02";
                }
                else if (_CustomPreferences.PrefCabinetLockTime.Equals("2"))
                {
                    Const485.DepositOpen = "{0}:SV:PT=FF-01-03";
                }
                else if (_CustomPreferences.PrefCabinetLockTime.Equals("3"))
                {
                    Const485.DepositOpen = "{0}:SV:PT=FF-01-04";
                }
            }
            // With auto-report on, the report hour is copied. With the second report also on, a
            // second hour 12 hours away is derived: 15 gives 3, and 7 gives 19.
            ControllerStates.Instance.AutoReport = _CustomPreferences.PrefAutoReport;
            if (ControllerStates.Instance.AutoReport)
            {
                ControllerStates.Instance.AutoReportTime = _CustomPreferences.PrefAutoReportTime;
                ControllerStates.Instance.AutoReport2 = _CustomPreferences.PrefAutoReport2;
                if (ControllerStates.Instance.AutoReport2)
                {
                    if (ControllerStates.Instance.AutoReportTime >= 12)
                    {
                        ControllerStates.Instance.AutoReportTime2 = _CustomPreferences.PrefAutoReportTime - 12;
                    }
                    else
                    {
                        ControllerStates.Instance.AutoReportTime2 = _CustomPreferences.PrefAutoReportTime + 12;
                    }
                    // A derived hour outside 0–23 is replaced by 30. For example, a stored 40
                    // gives 28, which becomes 30.
                    if (ControllerStates.Instance.AutoReportTime2 < 0 || ControllerStates.Instance.AutoReportTime2 > 23)
                    {
                        ControllerStates.Instance.AutoReportTime2 = 30;
                    }
                }
            }
            else
            {
                // With auto-report off, both hours are set to 30, the same value used above for a
                // second hour outside 0–23.
                ControllerStates.Instance.AutoReportTime = 30;
                ControllerStates.Instance.AutoReportTime2 = 30;
            }
            // The presence of /data/prfs/rkdphoto.dat mirrors the camera setting: it is created
            // empty when the camera is on and deleted when it is off. Existing files are left as
            // they are in both cases.
            if (_CustomPreferences.Camera)
            {
                var fileprfs = System.IO.Path.Combine("/data/prfs", "rkdphoto.dat");
                if (!System.IO.File.Exists(fileprfs))
                {
                    // File.Create returns an open FileStream; disposing it at once releases the
                    // handle and leaves an empty file behind.
                    System.IO.File.Create(fileprfs).Dispose(); // Create the file.
                }
            }
            else
            {
                var fileprfs = System.IO.Path.Combine("/data/prfs", "rkdphoto.dat");
                if (System.IO.File.Exists(fileprfs))
                {
                    System.IO.File.Delete(fileprfs); // Delete the file.
                }
            }

        }

        /// <summary>
        /// Delegates entirely to HTTPservice.toggleOfficeMode with the caller's address. Unlike the
        /// other POST handlers, it makes no address or token check itself before delegating.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/ToggleOfficeModeConfiguration")]
        public async Task<bool> ToggleOfficeMode()
        {
            HTTPservice myTask = new HTTPservice();
            await myTask.toggleOfficeMode(this, ipAddress);
            return true;
        }

        /// <summary>
        /// Shape of one entry in the serialized configuration list. With Newtonsoft's default
        /// settings the property names become the JSON field names ConfigKey and ConfigValue, and
        /// ConfigValue keeps the preference's own type: bool, int or string.
        /// </summary>
        public class Config
        {
            public string ConfigKey { get; set; }

            public object ConfigValue { get; set; }
        }
    }
}
