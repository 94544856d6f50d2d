/*
 * Serves an EmbedIO web API with three controllers: a configuration API that reads and writes the
 * preference fields of LoginActivity._customPreferences, and a browser login and start-page flow.
 * Every controller records the caller's IP address when it is constructed and checks it against
 * shared static session state. The configuration handlers use LoginActivity._serverlogin,
 * _serverLoginTime and _serverClientIp as a session that runs out after two idle minutes. The
 * browser handlers use LoginActivity.webServerLogin, webServerLoginTime and webServerClientIp,
 * plus the HTTPservice gate and token checks. A client normally loads the login page, posts
 * credentials to /LogIn, and then works against /start and its POST endpoints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Constants;
using Unosquare.Labs.EmbedIO.Modules;

namespace keydepositor
{
    /// <summary>
    /// Exposes the preference set as JSON under /api/config/ for a GET, and accepts a list of
    /// name/value commands on a POST. Both verbs go through the same session gate, and a failed
    /// gate clears LoginActivity._serverlogin.
    /// </summary>
    public class ConfigController : WebApiController
    {
        /// <summary>
        /// Remote address of the request that built this controller instance, compared with
        /// LoginActivity._serverClientIp in both handlers.
        /// </summary>
        private IPAddress ipAddress;

        public ConfigController(IHttpContext context)
            : base(context)
        {
            ipAddress = context.Request.RemoteEndPoint.Address;
        }

        /// <summary>
        /// Returns every preference as a JSON array of one-key objects, built by string
        /// concatenation in a fixed order, but only while the config session is live.
        /// </summary>
        [WebApiHandler(HttpVerbs.Get, "/api/config/*")]
        public bool GetHello(WebServer server, Unosquare.Net.HttpListenerContext context)
        {
            // Despite its name, this variable holds elapsed minutes, because it reads
            // TotalMinutes. The test below therefore allows two minutes since the last accepted
            // call.
            double diffInSeconds = (DateTime.Now - LoginActivity._serverLoginTime).TotalMinutes;
            // The gate needs all three conditions: the session flag set, less than two minutes
            // since the last accepted request, and the same caller IP as the one stored. For
            // example, a call 90 seconds after the last one from the stored IP passes, while a
            // call after 2.5 minutes or from another address falls through to the logout branch.
            if (LoginActivity._serverlogin && diffInSeconds < 2 && ipAddress.Equals(LoginActivity._serverClientIp))
            {
                // Resets the idle clock on every accepted request, so the two-minute window slides
                // forward and does not count from login.
                LoginActivity._serverLoginTime = DateTime.Now;
                this.GetSession();
                this.RequestHeader("/");
                // The array is assembled by hand and not serialised, so the text that JsonResponse
                // sends is exactly this concatenated string.
                string strJSONCommands = "[";

                strJSONCommands = strJSONCommands + "{\"PrefAdminPass\":\"" + LoginActivity._customPreferences.AdminPassword + "\"},";
                strJSONCommands = strJSONCommands + "{\"PrefAutoLogOff\":" + LoginActivity._customPreferences.PrefAutoLogOff.ToString() + "},";
                strJSONCommands = strJSONCommands + "{\"PrefLogOffTimeout\":" + LoginActivity._customPreferences.LogOffTimeout + "},";
                strJSONCommands = strJSONCommands + "{\"PrefAutoClose\":" + LoginActivity._customPreferences.PrefAutoClose.ToString() + "},";
                strJSONCommands = strJSONCommands + "{\"PrefFastReturn\":" + LoginActivity._customPreferences.PrefFastReturn.ToString() + "},";
                strJSONCommands = strJSONCommands + "{\"PrefLockBeforeReservation\":" + LoginActivity._customPreferences.PrefLockBeforeReservation.ToString() + "},";
                strJSONCommands = strJSONCommands + "{\"PrefLockBeforeReservationTime\":" + LoginActivity._customPreferences.PrefLockBeforeReservationTime + "},";
                strJSONCommands = strJSONCommands + "{\"PrefLockDuringReservation\":" + LoginActivity._customPreferences.PrefLockDuringReservation.ToString() + "},";
                strJSONCommands = strJSONCommands + "{\"PrefMaxReservationTime\":" + LoginActivity._customPreferences.MaxReservationTime + "},";
                strJSONCommands = strJSONCommands + "{\"PrefCustomWallpaper\":" + LoginActivity._customPreferences.CustomWallpaper.ToString() + "},";
                strJSONCommands = strJSONCommands + "{\"PrefOwner\":\"" + LoginActivity._customPreferences.PrefOwner + "\"},";
                strJSONCommands = strJSONCommands + "{\"PrefTextLoginColor\":\"" + LoginActivity._customPreferences.LoginTextColor + "\"},";
                strJSONCommands = strJSONCommands + "{\"PrefEmailAddress\":\"" + LoginActivity._customPreferences.PrefEmailAddress + "\"},";
                strJSONCommands = strJSONCommands + "{\"PrefEmailLogin\":\"" + LoginActivity._customPreferences.PrefEmailLogin + "\"},";
                strJSONCommands = strJSONCommands + "{\"PrefEmailPass\":\"" + LoginActivity._customPreferences.PrefEmailPass + "\"},";
                strJSONCommands = strJSONCommands + "{\"PrefEmailPort\":" + LoginActivity._customPreferences.PrefEmailPort + "},";
                strJSONCommands = strJSONCommands + "{\"PrefEmailHost\":\"" + LoginActivity._customPreferences.PrefEmailHost + "\"},";
                strJSONCommands = strJSONCommands + "{\"PrefEmailSSL\":" + LoginActivity._customPreferences.PrefEmailSSL.ToString() + "},";
                strJSONCommands = strJSONCommands + "{\"PrefEmailAddressTo1\":\"" + LoginActivity._customPreferences.PrefEmailAddressTo1 + "\"},";
                strJSONCommands = strJSONCommands + "{\"PrefEmailAddressTo2\":\"" + LoginActivity._customPreferences.PrefEmailAddressTo2 + "\"}";
                strJSONCommands = strJSONCommands + "{\"PrefRACS5Enable\":" + LoginActivity._customPreferences.PrefRACS5Enable.ToString() + "}";
                strJSONCommands = strJSONCommands + "{\"PrefRACS5Port\":" + LoginActivity._customPreferences.PrefRACS5Port + "}";
                strJSONCommands = strJSONCommands + "{\"PrefRACS5Password\":\"" + LoginActivity._customPreferences.PrefRACS5Password + "}\"";
                strJSONCommands = strJSONCommands + "{\"PrefSerialNumber\":\"" + LoginActivity._customPreferences.PrefSerialNumber + "\"}";
                strJSONCommands = strJSONCommands + "{\"PrefRACSid\":\"" + LoginActivity._customPreferences.PrefRACSid + "\"}";

                strJSONCommands = strJSONCommands + "]";

                // Passes the built string as the response body, in place of an object for the
                // serializer to convert.
                this.JsonResponse(strJSONCommands);
                return true;
            }
            else
            {
                // Any request that fails the gate ends the config session for everyone, including
                // the stored client, who must log in again before the next call succeeds.
                LoginActivity._serverlogin = false;
                this.JsonResponse(new { message = "LOGOUT" });
                return true;
            }
        }

        /// <summary>
        /// Applies a batch of preference changes sent as a JSON list of commands. Each command
        /// names a preference in Argument1, matched case-insensitively, and carries its new value
        /// as text in Argument2.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/api/config/")]
        public bool GetHello()
        {
            double diffInSeconds = (DateTime.Now - LoginActivity._serverLoginTime).TotalMinutes;
            if (LoginActivity._serverlogin && diffInSeconds < 2 && ipAddress.Equals(LoginActivity._serverClientIp))
            {
                LoginActivity._serverLoginTime = DateTime.Now;

                // The JSON payload arrives as the name of the first form field, not as a value, so
                // only the first key is read and any other fields are ignored.
                String[] keys = this.RequestFormDataDictionary().Keys.ToArray();
                if (keys.Length > 0)
                {
                    String jSON = keys[0];

                    // Each element must map to JsonCommand. Commands are applied in list order, so
                    // if a preference appears twice the later value wins and both are counted as
                    // accepted.
                    List<JsonCommand> jsonCommands = JsonConvert.DeserializeObject<List<JsonCommand>>(jSON);
                    // Only the count of this list reaches the response. The numbers added to it
                    // just tag which branch accepted a command.
                    List<long> receivedCommands = new List<long>();

                    //for each jsoncommand
                    foreach (JsonCommand comm in jsonCommands)
                    {
                        // Boolean preferences become true only when Argument2 equals "true" in any
                        // letter case. Every other text, such as "1" or "yes", stores false and is
                        // still counted as accepted.
                        if (comm.Argument1.Equals("PrefAutoLogOff", StringComparison.OrdinalIgnoreCase))
                        {
                            bool status = false;
                            if (comm.Argument2.ToLower().Equals("true")) status = true;
                            LoginActivity._customPreferences.PrefAutoLogOff = status;
                            receivedCommands.Add(1);
                        }
                        else if (comm.Argument1.Equals("PrefLogOffTimeout", StringComparison.OrdinalIgnoreCase))
                        {
                            int output;
                            // Integer preferences change only when Argument2 parses as an Int32. A
                            // value such as "abc" or "3000000000" leaves the old setting and is
                            // not counted.
                            if (Int32.TryParse(comm.Argument2, out output))
                            {
                                LoginActivity._customPreferences.LogOffTimeout = output;
                                receivedCommands.Add(2);
                            }
                        }
                        else if (comm.Argument1.Equals("PrefAutoClose", StringComparison.OrdinalIgnoreCase))
                        {
                            bool status = false;
                            if (comm.Argument2.ToLower().Equals("true")) status = true;
                            LoginActivity._customPreferences.PrefAutoClose = status;
                            receivedCommands.Add(3);
                        }
                        else if (comm.Argument1.Equals("PrefFastReturn", StringComparison.OrdinalIgnoreCase))
                        {
                            bool status = false;
                            if (comm.Argument2.ToLower().Equals("true")) status = true;
                            LoginActivity._customPreferences.PrefFastReturn = status;
                            receivedCommands.Add(4);
                        }
                        else if (comm.Argument1.Equals("PrefLockBeforeReservation", StringComparison.OrdinalIgnoreCase))
                        {
                            bool status = false;
                            if (comm.Argument2.ToLower().Equals("true")) status = true;
                            LoginActivity._customPreferences.PrefLockBeforeReservation = status;
                            receivedCommands.Add(5);
                        }
                        else if (comm.Argument1.Equals("PrefLockBeforeReservationTime", StringComparison.OrdinalIgnoreCase))
                        {
                            int output;
                            if (Int32.TryParse(comm.Argument2, out output))
                            {
                                LoginActivity._customPreferences.PrefLockBeforeReservationTime = output;
                                receivedCommands.Add(6);
                            }
                        }
                        else if (comm.Argument1.Equals("PrefLockDuringReservation", StringComparison.OrdinalIgnoreCase))
                        {
                            bool status = false;
                            if (comm.Argument2.ToLower().Equals("true")) status = true;
                            LoginActivity._customPreferences.PrefLockDuringReservation = status;
                            receivedCommands.Add(7);
                        }
                        else if (comm.Argument1.Equals("PrefMaxReservationTime", StringComparison.OrdinalIgnoreCase))
                        {
                            int output;
                            if (Int32.TryParse(comm.Argument2, out output))
                            {
                                LoginActivity._customPreferences.MaxReservationTime = output;
                                receivedCommands.Add(8);
                            }
                        }
                        else if (comm.Argument1.Equals("PrefCustomWallpaper", StringComparison.OrdinalIgnoreCase))
                        {
                            bool status = false;
                            if (comm.Argument2.ToLower().Equals("true")) status = true;
                            LoginActivity._customPreferences.CustomWallpaper = status;
                            receivedCommands.Add(9);
                        }
                        else if (comm.Argument1.Equals("PrefOwner", StringComparison.OrdinalIgnoreCase))
                        {
                            // String preferences take Argument2 as sent, with no check, and are
                            // always counted.
                            LoginActivity._customPreferences.PrefOwner = comm.Argument2;
                            receivedCommands.Add(10);
                        }
                        else if (comm.Argument1.Equals("PrefTextLoginColor", StringComparison.OrdinalIgnoreCase))
                        {
                            //Light, Dark, Orange
                            if (comm.Argument2.ToLower().Equals("light"))
                            {
                                // Only light, dark or orange in any case is accepted, and the
                                // value is stored in the capitalisation shown. Any other colour
                                // leaves the setting unchanged and is not counted.
                                LoginActivity._customPreferences.LoginTextColor = "Light";
                                receivedCommands.Add(11);
                            }
                            else if (comm.Argument2.ToLower().Equals("dark"))
                            {
                                LoginActivity._customPreferences.LoginTextColor = "Dark";
                                receivedCommands.Add(11);
                            }
                            else if (comm.Argument2.ToLower().Equals("orange"))
                            {
                                LoginActivity._customPreferences.LoginTextColor = "Orange";
                                receivedCommands.Add(11);
                            }

                        }
                        else if (comm.Argument1.Equals("PrefEmailAddress", StringComparison.OrdinalIgnoreCase))
                        {

                            LoginActivity._customPreferences.PrefEmailAddress = comm.Argument2;
                            receivedCommands.Add(12);

                        }
                        else if (comm.Argument1.Equals("PrefEmailLogin", StringComparison.OrdinalIgnoreCase))
                        {
                            LoginActivity._customPreferences.PrefEmailLogin = comm.Argument2;
                            receivedCommands.Add(13);
                        }
                        else if (comm.Argument1.Equals("PrefEmailPass", StringComparison.OrdinalIgnoreCase))
                        {
                            LoginActivity._customPreferences.PrefEmailPass = comm.Argument2;
                            receivedCommands.Add(14);
                        }
                        else if (comm.Argument1.Equals("PrefEmailPort", StringComparison.OrdinalIgnoreCase))
                        {
                            int output;
                            if (Int32.TryParse(comm.Argument2, out output))
                            {
                                LoginActivity._customPreferences.PrefEmailPort = output;
                                receivedCommands.Add(15);
                            }

                        }
                        else if (comm.Argument1.Equals("PrefEmailHost", StringComparison.OrdinalIgnoreCase))
                        {
                            LoginActivity._customPreferences.PrefEmailHost = comm.Argument2;
                            receivedCommands.Add(16);

                        }
                        else if (comm.Argument1.Equals("PrefEmailSSL", StringComparison.OrdinalIgnoreCase))
                        {

                            bool status = false;
                            if (comm.Argument2.ToLower().Equals("true")) status = true;
                            LoginActivity._customPreferences.PrefEmailSSL = status;
                            receivedCommands.Add(17);
                        }
                        else if (comm.Argument1.Equals("PrefEmailAddressTo1", StringComparison.OrdinalIgnoreCase))
                        {
                            LoginActivity._customPreferences.PrefEmailAddressTo1 = comm.Argument2;
                            receivedCommands.Add(18);

                        }
                        else if (comm.Argument1.Equals("PrefEmailAddressTo2", StringComparison.OrdinalIgnoreCase))
                        {
                            LoginActivity._customPreferences.PrefEmailAddressTo2 = comm.Argument2;
                            receivedCommands.Add(19);

                        }
                        else if (comm.Argument1.Equals("PrefRACS5Enable", StringComparison.OrdinalIgnoreCase))
                        {

                            bool status = false;
                            if (comm.Argument2.ToLower().Equals("true")) status = true;
                            LoginActivity._customPreferences.PrefRACS5Enable = status;
                            receivedCommands.Add(20);
                        }
                        else if (comm.Argument1.Equals("PrefRACS5Port", StringComparison.OrdinalIgnoreCase))
                        {

                            int output;
                            if (Int32.TryParse(comm.Argument2, out output))
                            {
                                LoginActivity._customPreferences.PrefRACS5Port = output;
                                receivedCommands.Add(21);
                            }
                        }
                        else if (comm.Argument1.Equals("PrefRACS5Password", StringComparison.OrdinalIgnoreCase))
                        {
                            LoginActivity._customPreferences.PrefRACS5Password = comm.Argument2;
                            receivedCommands.Add(22);
                        }
                        else if (comm.Argument1.Equals("PrefRACSid", StringComparison.OrdinalIgnoreCase))
                        {
                            LoginActivity._customPreferences.PrefRACSid = comm.Argument2;
                            receivedCommands.Add(23);
                        }
                    }

                    // Received counts every command in the list, including unknown names. Accepted
                    // counts only the commands that changed a setting. For example, three commands
                    // where one has a non-numeric port give Received 3 and Accepted 2.
                    String jsonResponse = " { \"Received\":" + jsonCommands.Count + ",\"Accepted\":" + receivedCommands.Count + "}";
                    this.JsonResponse(jsonResponse);

                }
                else
                {
                    // An empty form body still counts as an accepted call: the session time has
                    // already been refreshed, and the reply reports zero commands.
                    String jsonResponse = " { \"Received\":0,\"Accepted\":0}";
                    this.JsonResponse(jsonResponse);
                }


                return true;
            }
            else
            {
                // Same logout path as the GET handler. The client sees a message field set to
                // LOGOUT.
                LoginActivity._serverlogin = false;
                this.JsonResponse(new { message = "LOGOUT" });
                return true;
            }
        }

        /// <summary>
        /// Sends no-cache headers on every response from this controller, so browsers refetch the
        /// configuration each time.
        /// </summary>
        public override void SetDefaultHeaders()
        {
            this.NoCache();
        }
    }

    /// <summary>
    /// Handles the browser login page, credential submission and the office-mode toggle from the
    /// logout page, using the webServer* session fields on LoginActivity.
    /// </summary>
    public class WebLoginController : WebApiController
    {
        private IPAddress ipAddress;

        public WebLoginController(IHttpContext context) : base(context)
        {
            ipAddress = context.Request.RemoteEndPoint.Address;
        }

        /// <summary>
        /// Any GET to the root path drops the web session, binds it to the caller's IP and serves
        /// the login page with its script.
        /// </summary>
        [WebApiHandler(HttpVerbs.Get, "//*")]
        public async Task<bool> NavigateToLogIn(WebServer server, System.Net.HttpListenerContext context)
        {
            LoginActivity.webServerLogin = false;
            LoginActivity.webServerClientIp = ipAddress;
            // The CSRF token held by HTTPservice is cleared before the page is built, so a token
            // issued for an earlier page no longer matches.
            HTTPservice.PrefCsrfToken = "";
            HTTPservice httpservice = new HTTPservice();
            await httpservice.navigateTo(this, "login.html", "login.js");
            return true;
        }

        /// <summary>
        /// Checks posted credentials against PrefWWWlogin and PrefWWWpass, and replies with a JSON
        /// object whose text field the login script shows.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/LogIn")]
        public async Task<bool> LogIn()
        {
            Dictionary<string, object> dict = this.RequestFormDataDictionary();

            // Username and password are taken by position, as the first and second form fields,
            // whatever their names. A body with fewer than two fields makes ElementAt throw.
            string username_key = dict.Keys.ElementAt(0);
            string username = (string)dict[username_key];

            string userpass_key = dict.Keys.ElementAt(1);
            string userpass = (string)dict[userpass_key];


            // When this HTTPservice check is true for the caller, the login is refused with the
            // unknown-error message and the credentials are never compared.
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                LoginActivity.webServerClientIp = ipAddress;
                String message = StringLocal.GetStringFromResourcesMap("login_alert_message_unknown_error");
                await this.JsonResponseAsync(new { type = "error", message = "error", text = message });

            }
            else
            {
                // The session is cleared before the comparison, so every branch except a full
                // success leaves the caller logged out.
                LoginActivity.webServerLogin = false;

                // Exact, case-sensitive string comparison with the stored web credentials.
                if (username.Equals(LoginActivity._customPreferences.PrefWWWlogin) && userpass.Equals(LoginActivity._customPreferences.PrefWWWpass)) //sucessfull login
                {
                    // Correct credentials still need a matching request token from
                    // HTTPservice.compareTokens. Without one, the unauthorised message is sent and
                    // the session stays cleared.
                    if (!HTTPservice.compareTokens(this))
                    {
                        await HTTPservice.setUnauthMessage(this);
                    }
                    else
                    {
                        // The login time is set together with the flag, which starts the window
                        // that the start-page handlers later refresh.
                        LoginActivity.webServerLoginTime = DateTime.Now;
                        LoginActivity.webServerLogin = true;
                        await this.JsonResponseAsync(new { type = username, message = userpass, text = "Logged In" });

                        LoginActivity.webServerClientIp = ipAddress;
                    }
                }
                else if (username.Equals("") || userpass.Equals(""))
                {

                    // The empty-field check runs only after the credentials fail to match, so it
                    // chooses the message and never blocks a correct login.
                    String message = StringLocal.GetStringFromResourcesMap("login_alert_message_empty_field");
                    await this.JsonResponseAsync(new { type = username, message = userpass, text = message });
                    LoginActivity.webServerClientIp = ipAddress;
                }
                else
                {
                    // Any other mismatch gets the wrong-credentials message. The caller's IP is
                    // still recorded as the web client.
                    String message = StringLocal.GetStringFromResourcesMap("login_alert_message_wrong_credentials");
                    await this.JsonResponseAsync(new { type = "wrong", message = "wrong", text = message });
                    LoginActivity.webServerClientIp = ipAddress;

                }
            }

            return true;
        }



        /// <summary>
        /// Office-mode toggling from the login/logout page. HTTPservice.toggleOfficeMode does all
        /// the work, using this controller and the caller's IP.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/ToggleOfficeModeLogout")]
        public async Task<bool> ToggleOfficeMode()
        {
            HTTPservice httpservice = new HTTPservice();
            await httpservice.toggleOfficeMode(this, ipAddress);
            return true;
        }

        public override void SetDefaultHeaders()
        {
            this.NoCache();
        }
    }

    /// <summary>
    /// Serves the start page and its status polling for a browser session that has passed the login
    /// flow.
    /// </summary>
    public class WebStartController : WebApiController
    {
        private IPAddress ipAddress;

        public WebStartController(IHttpContext context) : base(context)
        {
            ipAddress = context.Request.RemoteEndPoint.Address;
        }

        /// <summary>
        /// Serves the start page when the HTTPservice check passes, and otherwise resets the web
        /// session and serves the login page in its place.
        /// </summary>
        [WebApiHandler(HttpVerbs.Get, "/start/*")]
        public async Task<bool> NavigateToStart(WebServer server, System.Net.HttpListenerContext context)
        {
            // Passing the check also refreshes the login time and sets the flag, so each visit to
            // the start page keeps the web session alive.
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                LoginActivity.webServerLoginTime = DateTime.Now;
                LoginActivity.webServerLogin = true;
                HTTPservice httpservice = new HTTPservice();
                await httpservice.navigateTo(this, "start.html", "start.js");
                return true;
            }
            else
            {
                // Same reset as the root GET handler: the flag is cleared and the caller's IP
                // recorded before the login page is sent.
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                HTTPservice httpservice = new HTTPservice();
                await httpservice.navigateTo(this, "login.html", "login.js");
                return true;
            }
        }

        /// <summary>
        /// Same delegation as the login controller's toggle, reached from the start page under its
        /// own route.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/ToggleOfficeModeStart")]
        public async Task<bool> ToggleOfficeMode()
        {
            HTTPservice httpservice = new HTTPservice();
            await httpservice.toggleOfficeMode(this, ipAddress);
            return true;
        }
        /// <summary>
        /// Status endpoint for the start page. It reports the service-file check, controller login
        /// state, office mode and personal-deposit state in one nested object.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/CheckServiceFile")]
        public async Task<bool> CheckServiceFile()
        {

            // Two checks must pass: the HTTPservice gate for this IP, then the request token.
            // Failing the token check sends the unauthorised message but does not clear the
            // session.
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                if (!HTTPservice.compareTokens(this))
                {
                    await HTTPservice.setUnauthMessage(this);
                }
                else
                {
                    LoginActivity.webServerLoginTime = DateTime.Now;
                    LoginActivity.webServerLogin = true;
                    // Office mode is read from HTTPservice's own _customPreferences field, not
                    // from LoginActivity's.
                    Boolean officeMode = HTTPservice._customPreferences.PrefOfficeMode;
                    // IsEmpRACS and isClean4Employee come from the ControllerStates singleton at
                    // the time of the request, so each poll reflects the current controller state.
                    await this.JsonResponseAsync(new
                    {
                        status =
                        new
                        {
                            service = HTTPservice.checkServiceFile(),
                            IsEmpRACS = ControllerStates.Instance.LoginState,
                            office = officeMode,
                            isClean4Employee = ControllerStates.Instance.PersonalDeposit
                        }
                    });
                }
            }
            else
            {
                // A failed gate logs the web session out. The reply puts LOGOUT in a status field,
                // unlike the message field used by the config API.
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                await this.JsonResponseAsync(new
                {
                    status = "LOGOUT"
                });
            }
            // Every path returns true, so EmbedIO treats the request as handled whichever response
            // was written.
            return true;
        }
    }
}
