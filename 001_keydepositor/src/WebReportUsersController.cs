/*
 * Serves the user report pages of the embedded EmbedIO web server. A GET route returns the report
 * or login page. POST routes return the user list sorted by name, one user's events in a date
 * range, a PDF or Excel export of those events, a login probe and an office-mode toggle. A user's
 * events are collected credential by credential and merged into one date-sorted list. That list
 * then becomes CustomEvent records or goes to HTTPservice's export generators. Each handler except
 * the toggle checks the caller's address with HTTPservice.shouldNavigateToHTML and updates the
 * static LoginActivity login flag, time and client address; the data handlers also require
 * compareTokens to pass.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Unosquare.Labs.EmbedIO.Constants;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Modules;
using Newtonsoft.Json;

namespace keydepositor
{
    /// <summary>
    /// Each instance is built from the request context, so ipAddress is the address of the caller
    /// it is currently answering.
    /// </summary>
    public class WebReportUsersController : WebApiController
    {
        private IPAddress ipAddress;

        public WebReportUsersController(IHttpContext context)
            : base(context)
        {
            // Only this address goes to shouldNavigateToHTML. On denial it is copied into
            // LoginActivity.webServerClientIp.
            ipAddress = context.Request.RemoteEndPoint.Address;
        }

        /// <summary>
        /// Matches any path under /reportUser/. Both branches return true; they differ only in
        /// which page and script pair navigateTo serves.
        /// </summary>
        [WebApiHandler(HttpVerbs.Get, "/reportUser/*")]
        public async Task<bool> NavigateToUsersReport(WebServer server, HttpListenerContext context)
        {
            // A pass refreshes the static login time and flag shared with every other controller
            // here.
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                LoginActivity.webServerLoginTime = DateTime.Now;
                LoginActivity.webServerLogin = true;
                HTTPservice httpService = new HTTPservice();
                await httpService.navigateTo(this, "reportUser.html", "reportUser.js");
                return true;
            }
            else
            {
                // A denied caller clears the shared flag and has its address stored before getting
                // the login page.
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                HTTPservice httpService = new HTTPservice();
                await httpService.navigateTo(this, "login.html", "login.js");
                return true;
            }
        }

        /// <summary>
        /// Per-event display record with the same properties as the box report's record. The string
        /// properties hold formatted text and HTML img elements, and the last group repeats the raw
        /// event values.
        /// </summary>
        public  class CustomEvent
        {
            public long EventID { get; set; }
            public string EventType { get; set; }
            public string EventDate { get; set; }
            public String EventLocale { get; set; }
            public string EventCredentialName { get; set; }
            public string EventKeyFobName { get; set; }
            public string EventValue { get; set; }
            public string EventImage { get; set; }
            public string CameraIcon { get; set; }
            public int Type { get; set; }
            public DateTime Date { get; set; }
            public long Credential { get; set; } // kullanıcı id'si
            public long FobID { get; set; } // anahtarın id'si
            public Boolean Photo { get; set; } // true ise fotoğraf var, false ise fotoğraf yok
        }

        /// <summary>
        /// Returns every user with four status flags, or a size marker.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/GetUsersInReport")]
        public async Task<bool> GetUsersInReport()
        {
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

                        // The user objects are serialized as the database layer returns them, with
                        // all their public properties; no smaller record is built.
                        var users = LoginActivity._database.DBGetUsers();
                        users = users.OrderBy(x => x.Name).ToList(); // Burada users ordered edildi

                        // Sorting runs before this check, so a list of 2001 users is sorted and
                        // then replaced by the LARGE_DATA marker. The status flags are sent only
                        // together with the list.
                        if (users.Count > 2000) // yani 2 binden fazla ise
                        {
                            await this.JsonResponseAsync(new APIResponse<String>("LARGE_DATA"));
                        }
                        else
                        {
                            string json = JsonConvert.SerializeObject(users); // Burada ordered edilmiş users kullanıldı

                            bool isOfficeMode = HTTPservice._customPreferences.PrefOfficeMode;

                            // Positional values: user JSON, checkServiceFile(), controller login
                            // state, office-mode preference, personal-deposit state. Tuple names
                            // do not survive to runtime, so the order is the contract.
                            await this.JsonResponseAsync(new APIResponse<(string, bool, bool, bool, bool)>((
                                json,
                                HTTPservice.checkServiceFile(),
                                ControllerStates.Instance.LoginState,
                                isOfficeMode,
                                ControllerStates.Instance.PersonalDeposit)));
                        }
                    }
                }
                else
                {
                    LoginActivity.webServerLogin = false;
                    LoginActivity.webServerClientIp = ipAddress;
                    await this.JsonResponseAsync(new APIResponse<String>("LOGOUT"));
                }

                return true;
        }

        /// <summary>
        /// Returns one user's events between two dates as display records. Three fields are read by
        /// key position: user id, start date, end date. ElementAt throws if fewer are posted.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/GetEventsByUserID")]
        public async Task<bool> GetEventsByUserID()
        {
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

                        var data = this.RequestFormDataDictionary();
                        var firstElement = data.Keys.ElementAt(0);
                        var secondElement = data.Keys.ElementAt(1);
                        var thirdElement = data.Keys.ElementAt(2);
                        var userID = Convert.ToInt64((string)data[firstElement]);
                        var startDate = (string)data[secondElement];
                        var endDate = (string)data[thirdElement];

                        // A user can hold several credentials. Each is queried with the same date
                        // range, and the batches are appended in credential order. A user without
                        // credentials yields an empty list, which serializes to an empty JSON
                        // array.
                        var credentialIDS = LoginActivity._database.DBGetCredentialByuserId(userID);

                        List<RACSEvent> events = new List<RACSEvent>();
                        foreach (var credentialID in credentialIDS)
                        {
                            foreach (var myEvent in RACSEventDataBase.Instance.EDBGetAllEventsByCredentialId(credentialID, false, startDate, endDate))
                            {
                                events.Add(myEvent);
                            }
                        }

                        // Sorting after the merge interleaves the batches. An 08:00 event of the
                        // second credential ends up before a 09:00 event of the first. Equal times
                        // keep credential order because OrderBy is stable.
                        events = events.OrderBy(x => x.Date).ToList();

                        // Applied to the merged list once, before any event's Locale is read in
                        // the loop.
                        HTTPservice.displayBoxNameInLocale(events);

                        List<CustomEvent> customEvents = new List<CustomEvent>();

                        foreach (RACSEvent myEvent in events)
                        {
                            // Day-first display text; the record also keeps the raw Date.
                            string stringDate = myEvent.Date.ToString("dd.MM.yyyy HH:mm:ss");
                            string eventLocale = "";
                            string eventCredentialName = "";
                            string eventKeyFobName = "";
                            string eventImage = "";
                            string eventValue = "";
                            string cameraIcon = "";

                            // Each lookup below fills its string only when the source is present,
                            // so absent data stays an empty string, not null.
                            if (myEvent.Locale.Length > 0)
                            {
                                eventLocale = HTTPservice.getEventLocale(myEvent);
                            }

                            // A credential name appears only for a positive id that still resolves
                            // to a record. Fobs below follow the same rule.
                            if (myEvent.Credential > 0 && LoginActivity._database.DBGetCredential(myEvent.Credential) != null)
                            {
                                eventCredentialName = LoginActivity._database.DBGetCredential(myEvent.Credential).Name;
                            }

                            if(myEvent.FobId > 0)
                            {
                                RACSAccessDoorKeyFob myKeyFob = LoginActivity._database.DBGetAccessDoorKeyFob(myEvent.FobId);
                                if (myKeyFob != null)
                                {
                                    eventKeyFobName = myKeyFob.Name;
                                }
                            }
                            
                            if (myEvent.Value.Length > 0)
                            {
                                eventValue = myEvent.Value;
                            }


                            // Checked even when empty. A match swaps the whole value for the
                            // literal "bad character".
                            if (HTTPservice.ContainsWrongCharacter(eventValue))
                            {
                                eventValue = "bad character";
                            }

                            // The file name comes from the event time with dashes and colons
                            // removed and the space turned into an underscore. If dateToString
                            // yields "yyyy-MM-dd HH:mm:ss", the path is
                            // /sdcard/Photo/yyyyMMdd_HHmmss.jpg.
                            if (myEvent.Photo)
                            {
                                string s = HTTPservice.dateToString(myEvent.Date);
                                s = s.Replace("-", "");
                                s = s.Replace(":", "");
                                s = s.Replace(" ", "_");

                                string filePath = Path.Combine("/sdcard/Photo", $"{s}.jpg");
                                // A missing photo file only leaves EventImage empty; the camera
                                // icon is still attached.
                                if (File.Exists(filePath))
                                {
                                    var bmp = System.Convert.ToBase64String(System.IO.File.ReadAllBytes(filePath));
                                    eventImage = "<img id=\"eventImageID\" src=\"data:image/png;base64," + bmp + "\" class=\"eventImageModalContent\">";
                                    
                                }

                                // Read from the current htmlVersion's folder for every photo
                                // event. If the icon file is absent, ReadAllBytes throws and the
                                // request ends.
                                string ver = HTTPservice.htmlVersion.ToString();
                                var bmp2 = System.Convert.ToBase64String(System.IO.File.ReadAllBytes(HTTPservice.htmlPathFromExtras + ver + "/images/v846.png"));
                                cameraIcon = "<img id=\"cameraIconID\" src=\"data:image/png;base64," + bmp2 + "\" class=\"cameraIcon\">";
                            }


                            CustomEvent tmp = new CustomEvent();
                            tmp.EventID = myEvent.ID;
                            // Display text for the numeric type, resolved with the application
                            // context; Type keeps the number.
                            tmp.EventType = keydepositor.Adapters.EventName.getEventDesc(myEvent.Type, LoginActivity.apcontext);
                            tmp.EventDate = stringDate;
                            tmp.EventLocale = eventLocale;
                            tmp.EventCredentialName = eventCredentialName;
                            tmp.EventKeyFobName = eventKeyFobName;
                            tmp.EventValue = eventValue;
                            tmp.EventImage = eventImage;
                            tmp.CameraIcon = cameraIcon;
                            tmp.Type = myEvent.Type;
                            tmp.Date = myEvent.Date;
                            tmp.Credential = myEvent.Credential;
                            tmp.FobID = myEvent.FobId;
                            tmp.Photo = myEvent.Photo;
                            customEvents.Add(tmp);
                        }   

                        // The size is checked only after every record has been built. 2000 records
                        // are sent, 2001 give the LARGE_DATA marker.
                        if (customEvents.Count > 2000) // yani 2 binden fazla ise
                        {
                            await this.JsonResponseAsync(new APIResponse<String>("LARGE_DATA"));
                        }
                        else
                        {
                            string json = JsonConvert.SerializeObject(customEvents);
                            await this.JsonResponseAsync(new APIResponse<String>(json));
                        }
                    }
                }
                else
                {
                    LoginActivity.webServerLogin = false;
                    LoginActivity.webServerClientIp = ipAddress;
                    await this.JsonResponseAsync(new APIResponse<String>("LOGOUT"));
                }

                return true;
        }

        /// <summary>
        /// Exports one user's events as PDF or Excel through HTTPservice, which writes the
        /// response. Five positional fields: user id, file type, mode number, start date, end date.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/ExportUsersEventsReport")]
        public async Task<bool> ExportUsersEventsReport()
        {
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

                        var data = this.RequestFormDataDictionary();
                        var firstElement = data.Keys.ElementAt(0);
                        var secondElement = data.Keys.ElementAt(1);
                        var thirdElement = data.Keys.ElementAt(2);
                        var fourthElement = data.Keys.ElementAt(3);
                        var fifthElement = data.Keys.ElementAt(4);

                        var userID = Convert.ToInt64((string)data[firstElement]);
                        var fileType = Convert.ToInt64((string)data[secondElement]);
                        var withFiles = Convert.ToInt64((string)data[thirdElement]);
                        var startDate = (string)data[fourthElement];
                        var endDate = (string)data[fifthElement];

                        // Events are gathered per credential and merged exactly as in
                        // GetEventsByUserID, then sorted by date so exported rows run in time
                        // order.
                        var credentialIDS = LoginActivity._database.DBGetCredentialByuserId(userID);

                        List<RACSEvent> events = new List<RACSEvent>();
                        foreach (var credentialID in credentialIDS)
                        {
                            foreach (var myEvent in RACSEventDataBase.Instance.EDBGetAllEventsByCredentialId(credentialID, false, startDate, endDate))
                            {
                                events.Add(myEvent);
                            }
                        }

                        events = events.OrderBy(x => x.Date).ToList();

                        HTTPservice.displayBoxNameInLocale(events);

                        // fileType 1 goes to generatePDF and 2 to generateExcel. withFiles 3
                        // passes (false, true) and 99 passes (true, false). Other values call
                        // neither generator. The 3 and "User" arguments are what the box export
                        // passes as 4 and "Box".
                        if (fileType == 1)
                        {
                            if (withFiles == 3)
                            {
                                await HTTPservice.generatePDF(false, true, events, "", 3, this, "User");
                            }
                            else if (withFiles == 99)
                            {
                                await HTTPservice.generatePDF(true, false, events, "", 3, this, "User");
                            }
                        }
                        else if (fileType == 2)
                        {
                            if (withFiles == 3)
                            {
                                await HTTPservice.generateExcel(false, true, events, this, "User");
                            }
                            else if (withFiles == 99)
                            {
                                await HTTPservice.generateExcel(true, false, events, this, "User");
                            }
                        }
                    }
                }
                else
                {
                    LoginActivity.webServerLogin = false;
                    LoginActivity.webServerClientIp = ipAddress;
                    await this.JsonResponseAsync(new APIResponse<String>("LOGOUT"));
                }

                return true;
        }

        /// <summary>
        /// Answers LOGIN or LOGOUT from the address check alone, with no token check. A pass also
        /// refreshes the shared login time.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/CheckLoginStateUserEvents")]
        public async Task<bool> CheckLoginStateUserEvents()
        {
                if (HTTPservice.shouldNavigateToHTML(ipAddress))
                {
                    LoginActivity.webServerLoginTime = DateTime.Now;
                    LoginActivity.webServerLogin = true;

                    await this.JsonResponseAsync(new APIResponse<String>("LOGIN"));
                }
                else
                {
                    LoginActivity.webServerLogin = false;
                    LoginActivity.webServerClientIp = ipAddress;
                    await this.JsonResponseAsync(new APIResponse<String>("LOGOUT"));
                }

                return true;
        }

        /// <summary>
        /// Everything is delegated to HTTPservice.toggleOfficeMode with this controller and the
        /// caller's address. This route is separate from the box report's, which calls the same
        /// helper.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/ToggleOfficeModeReportUser")]
        public async Task<Boolean> ToggleOfficeMode()
        {
            HTTPservice httpService = new HTTPservice();
            await httpService.toggleOfficeMode(this, ipAddress);
            return true;
        }
    }
}
