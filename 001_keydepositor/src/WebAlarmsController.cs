/*
 * Serves the alarms page and the AJAX calls behind it. A GET under /alarms/ returns the alarms
 * page or the login page, and the POST handlers list alarm events, mark them confirmed or toggle
 * office mode. Every data handler first asks HTTPservice whether the caller's address may see HTML
 * pages, then checks the page token, and only then refreshes the static login state kept in
 * LoginActivity. Events from AlarmDataBase are turned into flat CustomAlarm records with a display
 * source, a description and a highlight color. Those records are sent as JSON together with the
 * service mode, the login status and the office mode flag. A caller that fails the address check
 * is recorded as the web client address and answered with a LOGOUT operation.
 */
using System.Linq;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Constants;
using Unosquare.Labs.EmbedIO.Modules;
using System;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Collections.Generic;
using keydepositor.Adapters;
using keydepositor.Config;

namespace keydepositor
{
    public class WebAlarmsController : WebApiController
    {
        /// <summary>
        /// The caller's remote address, captured once in the constructor; every handler uses it for
        /// the access check and to record who was sent to login.
        /// </summary>
        IPAddress ipAddress;

        public WebAlarmsController(IHttpContext context) : base(context)
        {
            ipAddress = context.Request.RemoteEndPoint.Address;
        }

        [WebApiHandler(HttpVerbs.Get, "/alarms/*")]
        public async Task<bool> NavigateToAlarms(WebServer server, HttpListenerContext context)
        {
            // A caller that passes gets a fresh login timestamp and flag before the page is
            // served. A caller that fails has the flag cleared and its address remembered, and is
            // served the login page under the same URL rather than redirected.
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                LoginActivity.webServerLoginTime = DateTime.Now;
                LoginActivity.webServerLogin = true;
                HTTPservice function = new HTTPservice();
                await function.navigateTo(this, "alarms.html", "alarms.js");
                return true;
            }
            else
            {
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                HTTPservice function = new HTTPservice();
                await function.navigateTo(this, "login.html", "login.js");
                return true;
            }
        }

        /// <summary>
        /// A flat record that is serialized to the browser and deserialized back from it by
        /// ConfirmAlarm and ConfirmAll, so its property names form the JSON contract with the page
        /// script.
        /// </summary>
        public class CustomAlarm
        {
            public long AlarmID { get; set; }
            public string AlarmTime { get; set; }
            public string AlarmSource { get; set; }
            public int AlarmCode { get; set; }
            public string AlarmDescription { get; set; }
            public int AlarmStatus { get; set; }
            public bool AlarmConfirmed { get; set; }
            public string AlarmTimeEnd { get; set; }
            public long AlarmCredential { get; set; }
            public string AlarmColor { get; set; }
        }

        [WebApiHandler(HttpVerbs.Post, "/GetAlarms")]
        public async Task<bool> GetAlarms()
        {
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                //check if js file token=password hash
                if (!HTTPservice.compareTokens(this))
                {
                    // The token check runs before the login time is refreshed, so a rejected
                    // request leaves webServerLoginTime and webServerLogin untouched.
                    await HTTPservice.setUnauthMessage(this);
                    return true;
                }
                LoginActivity.webServerLoginTime = DateTime.Now;
                LoginActivity.webServerLogin = true;

                //get dictionary with variables sent from JS
                var dict = this.HttpContext.RequestFormDataDictionary();
                // Fields are read by position, not by name: first the search text, then the date
                // filter, then the include-processed flag. With fewer than three fields, ElementAt
                // throws.
                var key1 = dict.Keys.ElementAt(0);
                var key2 = dict.Keys.ElementAt(1);
                var key3 = dict.Keys.ElementAt(2);
                //parse the objects from string to original ones
                var alarmSearch = (string)dict[key1];
                var yearMonthDay = (string)dict[key2];
                // Convert.ToBoolean accepts only "true" or "false" in any letter case; any other
                // text throws FormatException.
                bool includeProcessed = Convert.ToBoolean((string)dict[key3]);

                //insert to a special list of defined parameters
                List<CustomAlarm> myAlarms = new List<CustomAlarm>(); //class to send to js
                List<AlarmEvent> events = AlarmDataBase.Instance.GetAllEvents(alarmSearch, yearMonthDay, includeProcessed);
                foreach (AlarmEvent ae in events)
                {
                    //lets create a special list of events adding a backgroud color to highlight
                    CustomAlarm aCustom = new CustomAlarm();
                    aCustom.AlarmID = ae.ID;
                    aCustom.AlarmTime = ae.Time;
                    // An empty source leaves AlarmSource null, so it serializes as null.
                    if (ae.Source.Length > 0)
                    { //non-zero output is only for deposit station alarm sources
                        if (ae.Source.StartsWith("90") || ae.Source.Equals("911"))
                        { //if we have 900-909 or 911 then show cabinet number
                            aCustom.AlarmSource = HTTPservice.GetCabinetName2(ae.Source)+"\n";
                        }
                        else
                        {
                            // In personal deposit mode the source is parsed as a number and used
                            // as the index into the box names, so source "3" shows boxNames[3].
                            // Non-numeric text throws in short.Parse. A new RACSDataBase is
                            // created and the names reloaded for every such event.
                            if (ControllerStates.Instance.PersonalDeposit)
                            {
                                RACSDataBase raise = new RACSDataBase(LoginActivity.apcontext);
                                var boxNames = raise.DBGetBoxNames();
                                var boxName = boxNames[short.Parse(ae.Source)];
                                aCustom.AlarmSource = boxName+"\n";
                            }
                            else
                            {
                                aCustom.AlarmSource = HTTPservice.GetSlotName(ae.Source)+"\n";
                            }
                        }
                    }
                    aCustom.AlarmCode = ae.Code;
                    aCustom.AlarmDescription = EventName.getEventDesc(ae.Code,LoginActivity. apcontext);
                    aCustom.AlarmStatus = ae.Status;
                    aCustom.AlarmConfirmed = ae.Confirmed;
                    aCustom.AlarmTimeEnd = ae.TimeEnd;
                    aCustom.AlarmCredential = ae.Credential;
                    // An unconfirmed alarm gets one color when Status is 1 and another color for
                    // every other status. A confirmed alarm always gets a third color, whatever
                    // its status.
                    if (!ae.Confirmed)
                    {
                        if (ae.Status == 1)
                            aCustom.AlarmColor = "#A50B0B";
                        else
                            if (ae.Status == 2)
                            aCustom.AlarmColor = "#D66100";
                        else
                            aCustom.AlarmColor = "#D66100";

                    }
                    else
                        aCustom.AlarmColor = "#D8D8D8";
                    myAlarms.Add(aCustom);
                }
                // The list is serialized to a string first and then sent as one property of the
                // outer JSON, so the client receives a JSON string that it must parse a second
                // time.
                string jsonConvertedAlarms = JsonConvert.SerializeObject(myAlarms);
                //get actual office mode state - write to browser if office mode is enabled or not to toggle buttons
                bool officeMode = HTTPservice._customPreferences.PrefOfficeMode;
                await HttpContext.JsonResponseAsync(new { stringJSON = jsonConvertedAlarms, serviceMode = HTTPservice.checkServiceFile(), statusText = ControllerStates.Instance.LoginState, officeMode = officeMode });
            }
            else
            {
                //if not logged in, send to login.html instead
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                await HttpContext.JsonResponseAsync(new { operation = "LOGOUT" });
            }
            return true;

        }

        [WebApiHandler(HttpVerbs.Post, "/ConfirmAlarm")]
        public async Task<bool> ConfirmAlarm()
        {
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                //check if js file token=password hash
                if (!HTTPservice.compareTokens(this))
                {
                    await HTTPservice.setUnauthMessage(this);
                    return true;
                }
                LoginActivity.webServerLoginTime = DateTime.Now;
                LoginActivity.webServerLogin = true;

                //get dictionary with variables sent from JS
                var dict = this.HttpContext.RequestFormDataDictionary();
                var key1 = dict.Keys.ElementAt(0);

                //parse the objects from string to original ones
                var sentAlarmPassive = (string)dict[key1];
                // The whole alarm arrives as JSON, but only its AlarmID is used to clear it. A
                // malformed body makes DeserializeObject throw before anything is cleared.
                var incomingAlarm = JsonConvert.DeserializeObject<CustomAlarm>(sentAlarmPassive);
                AlarmDataBase.Instance.ClearAlarm(incomingAlarm.AlarmID);

                //I have to answer with a return value to get an AJAX callback function to make the localstorage reload
                incomingAlarm.AlarmConfirmed = true;
                await HttpContext.JsonResponseAsync(new { operation = "CONFIRMED" });
            }
            else
            {
                //if not logged in, send to login.html instead
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                await HttpContext.JsonResponseAsync(new { operation = "LOGOUT" });
            }
            return true;

        }

        [WebApiHandler(HttpVerbs.Post, "/ConfirmAll")]
        public async Task<bool> ConfirmAll()
        {
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                //check if js file token=password hash
                if (!HTTPservice.compareTokens(this))
                {
                    await HTTPservice.setUnauthMessage(this);
                    return true;
                }
                LoginActivity.webServerLoginTime = DateTime.Now;
                LoginActivity.webServerLogin = true;

                //get dictionary with variables sent from JS
                var dict = this.HttpContext.RequestFormDataDictionary();
                var key1 = dict.Keys.ElementAt(0);

                //parse the objects from string to original ones
                var sentAlarmPassive = (string)dict[key1];
                // This works like ConfirmAlarm but takes a JSON array, clearing each alarm by ID
                // in order. An empty array clears nothing and still answers CONFIRMED, and a
                // failure part-way leaves the earlier alarms already cleared.
                var incomingAlarms = JsonConvert.DeserializeObject<List<CustomAlarm>>(sentAlarmPassive);

                foreach (CustomAlarm incomingAlarm in incomingAlarms)
                {
                    AlarmDataBase.Instance.ClearAlarm(incomingAlarm.AlarmID);
                    //I have to answer with a return value to get an AJAX callback function
                    incomingAlarm.AlarmConfirmed = true;
                }

                await HttpContext.JsonResponseAsync(new { operation = "CONFIRMED" });

            }
            else
            {
                //if not logged in, send to login.html instead
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                await HttpContext.JsonResponseAsync(new { operation = "LOGOUT" });
            }
            return true;

        }

        [WebApiHandler(HttpVerbs.Post, "/ToggleOfficeModeAlarms")]
        public async Task<bool> ToggleOfficeMode()
        {
            HTTPservice function = new HTTPservice();
            // The toggle is handed to HTTPservice along with the caller's address; this handler
            // does no address or token check of its own.
            await function.toggleOfficeMode(this, ipAddress);
            return true;
        }

        /// <summary>
        /// Runs for every response of this controller, so browsers refetch both pages and JSON
        /// instead of caching them.
        /// </summary>
        public override void SetDefaultHeaders()
        {
            HttpContext.NoCache();
        }
    }
}
