/*
 * Serves the key fob report page, which shows a list of all key fobs and the events of one fob
 * within a date range, and exports those events as PDF or Excel. Each handler gates on
 * HTTPservice.shouldNavigateToHTML with the caller's address. On success it refreshes the shared
 * LoginActivity login time and flag. On failure it clears the flag and records the client address.
 * The data and export endpoints also require HTTPservice.compareTokens. GetEventsByKeyID builds
 * CustomEvent rows the same way the events controller does, and also replaces values containing
 * disallowed characters. The export looks up the fob's name to pass to the PDF generator.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Constants;
using Unosquare.Labs.EmbedIO.Modules;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

using System.IO;

namespace keydepositor
{
    public class WebReportKeysFobsController: WebApiController
    {
        /// <summary>
        /// Caller's remote address, taken from the request when the controller is constructed and
        /// used by every session check and by the office-mode toggle.
        /// </summary>
        IPAddress ipAddress;

        public WebReportKeysFobsController(IHttpContext context)
        : base(context)
        {
            ipAddress = context.Request.RemoteEndPoint.Address;
        }

        /// <summary>
        /// Serves reportKey.html with reportKey.js to a client that passes the session check,
        /// otherwise the login page; both paths report the request as handled.
        /// </summary>
        [WebApiHandler(HttpVerbs.Get, "/reportKey/*")]
        public async Task<bool> NavigateToKeysFobsReport(WebServer server, HttpListenerContext context)
        {
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                // Success keeps the shared session alive by stamping the current time and setting
                // the login flag.
                LoginActivity.webServerLoginTime = DateTime.Now;
                LoginActivity.webServerLogin = true;
                HTTPservice httpService = new HTTPservice();
                await httpService.navigateTo(this, "reportKey.html", "reportKey.js");
                return true;
            }
            else {
                // Failure marks the shared session as logged out and stores this client's address.
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                HTTPservice httpService = new HTTPservice();
                await httpService.navigateTo(this, "login.html", "login.js");
                return true;
            }
        }

        [WebApiHandler(HttpVerbs.Post, "/GetKeysFobsInReport")]
        public async Task<bool> GetKeysFobsInReport()
        {
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                // The token must match as well as the address; on a mismatch an unauthorised
                // message is written and nothing else is done.
                if (!HTTPservice.compareTokens(this))
                {
                    await HTTPservice.setUnauthMessage(this);
                    return true;
                }

                LoginActivity.webServerLoginTime = DateTime.Now;
                LoginActivity.webServerLogin = true;

                // All key fobs are loaded and sorted by Name so the page receives them
                // alphabetically.
                List<RACSAccessDoorKeyFob> rawList = LoginActivity._database.DBGetAccessDoorKeyFobs();
                rawList = rawList.OrderBy(x => x.Name).ToList();

                // The size limit applies to the whole fob list: 2001 fobs produce only LARGE_DATA,
                // while 2000 are sent in full.
                if (rawList.Count > 2000)
                {
                    await this.JsonResponseAsync(new DataResponse<string>("LARGE_DATA"));
                }
                else
                {
                    var evnOut = JsonConvert.SerializeObject(rawList);
                    bool OM = HTTPservice._customPreferences.PrefOfficeMode;
                    // The tuple has the same shape as the events page reply, but its fifth value
                    // is the GeneralPurpose state rather than PersonalDeposit.
                    await this.JsonResponseAsync(new DataResponse<(string, bool, bool, bool, bool)>((evnOut, HTTPservice.checkServiceFile(), ControllerStates.Instance.LoginState, OM, ControllerStates.Instance.GeneralPurpose)));
                }
                return true;
            }
            else
            {
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                await this.JsonResponseAsync(new DataResponse<string>("LOGOUT"));

                return true;
            }
        }

        [WebApiHandler(HttpVerbs.Post, "/GetEventsByKeyID")]
        public async Task<bool> GetEventsByKeyID()
        {
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                if (!HTTPservice.compareTokens(this))
                {
                    await HTTPservice.setUnauthMessage(this);
                    return true;
                }

                LoginActivity.webServerLoginTime = DateTime.Now;
                LoginActivity.webServerLogin = true;

                //Get data from Form
                var dictData = this.RequestFormDataDictionary();

                // Three fields are taken by position: the fob id, the start date and the end date.
                // A non-numeric id makes Convert.ToInt64 throw, and missing fields make ElementAt
                // throw.
                var key0 = dictData.Keys.ElementAt(0);
                var key1 = dictData.Keys.ElementAt(1);
                var key2 = dictData.Keys.ElementAt(2);
                long keyID = Convert.ToInt64((string)dictData[key0]);
                string startDate = (string)dictData[key1];
                string endDate = (string)dictData[key2];

                // Events are filtered to the one fob id within the date range, then adjusted by
                // displayBoxNameInLocale before rows are built.
                List<RACSEvent> rawList = RACSEventDataBase.Instance.EDBGetAllEventsByKeyId(startDate, endDate, keyID, false);

                HTTPservice.displayBoxNameInLocale(rawList);

                List<CustomEvent> custom = new List<CustomEvent>();

                foreach (var item in rawList)
                {
                    var evntDate = item.Date.ToString("dd.MM.yyyy HH:mm:ss");
                    var evntLocale = "";
                    var evntCredential = "";
                    var evntFobName = "";
                    var evntValue = "";
                    var evntImage = "";
                    var cameraIcon = "";
                    string imgBase64;

                    // Columns default to empty strings and are filled only when the event has a
                    // non-empty Locale, a positive credential id with a matching credential, a
                    // positive fob id with a matching fob, or a non-empty Value.
                    if (item.Locale.Length > 0)
                    {
                        //it's xx_Description format
                        evntLocale = HTTPservice.getEventLocale(item);
                    }
                    if (item.Credential > 0)
                    {
                        if(LoginActivity._database.DBGetCredential(item.Credential )!= null)
                        {
                            evntCredential = LoginActivity._database.DBGetCredential(item.Credential).Name;
                        }
                    }
                    if (item.FobId > 0)
                    {
                        var readerFob = LoginActivity._database.DBGetAccessDoorKeyFob(item.FobId);
                        if (readerFob != null)
                        {
                            evntFobName = readerFob.Name;
                        }
                    }
                    if (item.Value.Length > 0)
                    {
                        evntValue = item.Value;
                    }
                    // The check runs after Value is copied, so an event whose value contains a
                    // disallowed character shows the text 'bad character' instead of its value; an
                    // empty value is checked too.
                    if (HTTPservice.ContainsWrongCharacter(evntValue))
                    {
                        evntValue = "bad character";
                    }

                    if (item.Photo)
                    {
                        // The photo file name comes from the event time string with dashes and
                        // colons removed and spaces turned into underscores, so 'A-B C:D' becomes
                        // 'AB_CD.jpg' under /sdcard/Photo.
                        string dateString = HTTPservice.dateToString(item.Date);
                        dateString = dateString.Replace("-", "");
                        dateString = dateString.Replace(":", "");
                        dateString = dateString.Replace(" ", "_");
                        string filePath = Path.Combine("/sdcard/Photo", dateString + ".jpg");
                        // If no file has that name, the image markup stays empty, but the camera
                        // icon below is still added for the photo event.
                        if (File.Exists(filePath))
                        {
                            byte[] photodataBytes = File.ReadAllBytes(filePath);
                            imgBase64 = Convert.ToBase64String(photodataBytes);
                            evntImage = "<img id=\"eventImageID\" src=\"data:image/png;base64," + imgBase64 + "\" class=\"eventImageModalContent\">";
                        }

                        // The icon file is read from the folder for the current htmlVersion for
                        // every photo event and inlined as a base64 data URI.
                        string vers = HTTPservice.htmlVersion.ToString();
                        byte[] iconBytesArray = File.ReadAllBytes(HTTPservice.htmlPathFromExtras + vers + "/images/v846.png");
                        cameraIcon = "<img id=\"cameraIconID\" src=\"data:image/png;base64," + Convert.ToBase64String(iconBytesArray) + "\" class=\"cameraIcon\">";
                    }

                    // Each row pairs display text and HTML snippets with the raw type, date,
                    // credential, fob id and photo flag of the event.
                    CustomEvent evn = new CustomEvent()
                    {
                        EventID = item.ID,
                        EventType = keydepositor.Adapters.EventName.getEventDesc(item.Type, LoginActivity.apcontext),
                        EventDate = evntDate,
                        EventLocale = evntLocale,
                        EventCredentialName = evntCredential,
                        EventKeyFobName = evntFobName,
                        EventValue = evntValue,
                        EventImage = evntImage,
                        CameraIcon = cameraIcon,
                        Type = item.Type,
                        Date = item.Date,
                        Credential = item.Credential,
                        FobID = item.FobId,
                        Photo = item.Photo
                    };
                    custom.Add(evn);

                }

                // Rows are all built before the limit is applied; above 2000 only LARGE_DATA is
                // returned.
                if (custom.Count > 2000)
                {
                    await this.JsonResponseAsync(new DataResponse<string>("LARGE_DATA"));
                }
                else
                {
                    var evnOut = JsonConvert.SerializeObject(custom);
                    // Unlike the events page, the reply carries only the serialised rows, wrapped
                    // in a one-element tuple.
                    await this.JsonResponseAsync(new DataResponse<ValueTuple<string>>(new ValueTuple<string>(evnOut)));
                }
                return true;
            }
            else
            {
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                await this.JsonResponseAsync(new DataResponse<string>("LOGOUT"));
                return true;
            }
        }


        [WebApiHandler(HttpVerbs.Post, "/ExportKeysEventsReport")]
        public async Task<bool> ExportKeysEventsReport()
        {

            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                if (!HTTPservice.compareTokens(this))
                {
                    await HTTPservice.setUnauthMessage(this);
                    return true;
                }

                LoginActivity.webServerLoginTime = DateTime.Now;
                LoginActivity.webServerLogin = true;

                //Get data from Form
                var dictData = this.RequestFormDataDictionary();

                // Five fields by position: fob id, report type, file type, start date and end
                // date; the order differs from ExportEventsReport, where report type comes first.
                var key0 = dictData.Keys.ElementAt(0);
                var key1 = dictData.Keys.ElementAt(1);
                var key2 = dictData.Keys.ElementAt(2);
                var key3 = dictData.Keys.ElementAt(3);
                var key4 = dictData.Keys.ElementAt(4);
                long keyID = Convert.ToInt64((string)dictData[key0]);
                long rt = Convert.ToInt64((string)dictData[key1]); //report type
                long ft = Convert.ToInt64((string)dictData[key2]); //file type
                string startDate = (string)dictData[key3];
                string endDate = (string)dictData[key4];

                // The export queries the fob's events afresh for the posted range rather than
                // relying on rows already shown in the page.
                List<RACSEvent> rawList = RACSEventDataBase.Instance.EDBGetAllEventsByKeyId(startDate, endDate, keyID, false);
                HTTPservice.displayBoxNameInLocale(rawList);

                // The id is expected to name an existing fob; its Name becomes the text passed to
                // the PDF generator.
                string data = LoginActivity._database.DBGetAccessDoorKeyFob(keyID).Name;

                // Report type 1 gives PDF and 2 gives Excel. File type 3 sets the download flag
                // and 99 the print flag. Other values write nothing, yet the method returns true.
                if (rt == 1)//pdf
                {
                    if (ft == 3)//download
                    {
                        // The per-key PDF passes the fob name and 2, where the full events export
                        // passes an empty string and 1. The Excel calls take neither.
                        await HTTPservice.generatePDF(false, true, rawList, data, 2, this, "Key");
                    }
                    else if (ft == 99)//print
                    {
                        await HTTPservice.generatePDF(true, false, rawList, data, 2, this, "Key");
                    }
                }
                else if (rt == 2)//excel
                {
                    if (ft == 3)//download
                    {
                        await HTTPservice.generateExcel(false, true, rawList, this, "Key");
                    }
                    else if (ft == 99)//print
                    {
                        await HTTPservice.generateExcel(true, false, rawList, this, "Key");
                    }

                }
                

                return true;
            }
            else
            {
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                await this.JsonResponseAsync(new DataResponse<string>("LOGOUT"));
                return true;
            }
        }

        /// <summary>
        /// Polling endpoint for the report page; it answers LOGIN or LOGOUT from the address check
        /// alone and updates the shared session state the same way as the other handlers.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/CheckLoginStateKeyFobEvents")]
        public async Task<bool> CheckLoginStateKeyFobEvents()
        {
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                LoginActivity.webServerLoginTime = DateTime.Now;
                LoginActivity.webServerLogin = true;
                await this.JsonResponseAsync(new DataResponse<string>("LOGIN"));
                return true;
            }
            else
            {
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                await this.JsonResponseAsync(new DataResponse<string>("LOGOUT"));
                return true;
            }
        }

        /// <summary>
        /// Forwards the request and the caller's address to HTTPservice.toggleOfficeMode; no check
        /// happens in this method.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/ToggleOfficeModeReportKey")]
        public async Task<bool> ToggleOfficeMode()
        {
            var http = new HTTPservice();
            await http.toggleOfficeMode(this, ipAddress);
            return true;
        }

        /// <summary>
        /// Flat row type serialised for the key report page. Its members match the events
        /// controller's nested CustomEvent, but it is a separate type.
        /// </summary>
        public class CustomEvent
        {
            public long EventID { get; set; }
            public string EventType { get; set; }
            public string EventDate { get; set; }
            public string EventLocale { get; set; }
            public string EventCredentialName { get; set; }
            public string EventKeyFobName { get; set; }
            public string EventValue { get; set; }
            public string EventImage { get; set; }
            public string CameraIcon { get; set; }
            public int Type { get; set; }
            public DateTime Date { get; set; }
            public long Credential { get; set; }
            public long FobID { get; set; }
            public Boolean Photo { get; set; }
        }

    }
}
