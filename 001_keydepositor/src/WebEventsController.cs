/*
 * Serves the events page and its JSON and export endpoints for the embedded web server. Every
 * handler first asks HTTPservice.shouldNavigateToHTML whether the caller's address may proceed. On
 * success it refreshes the shared LoginActivity login time and flag. On failure it clears the
 * flag, records the client address and answers with the login page or a LOGOUT message. The data
 * endpoints also require HTTPservice.compareTokens to pass. GetEvents turns a date range of events
 * into CustomEvent rows with resolved names and photo markup, and ExportEventsReport sends events
 * from that range to the PDF or Excel generator.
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
    public class WebEventsController : WebApiController
    {
        /// <summary>
        /// Remote address of the caller, captured once per controller instance; it is passed to
        /// every session check and to the office-mode toggle.
        /// </summary>
        IPAddress ipAddress;

        public WebEventsController(IHttpContext context)
        : base(context)
        {
            ipAddress = context.Request.RemoteEndPoint.Address;
        }

        /// <summary>
        /// Serves events.html with events.js when the address passes the session check, otherwise
        /// login.html with login.js; either way the request is reported as handled.
        /// </summary>
        [WebApiHandler(HttpVerbs.Get, "/events/*")]
        public async Task<bool> NavigateToEvents(WebServer server, HttpListenerContext context)
        {
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                // A passing check refreshes the shared login timestamp and flag; every gated
                // handler in these controllers does this in the same way.
                LoginActivity.webServerLoginTime = DateTime.Now;
                LoginActivity.webServerLogin = true;
                HTTPservice httpService = new HTTPservice();
                await httpService.navigateTo(this, "events.html", "events.js");
                return true;
            }
            else
            {
                // A failing check clears the shared login flag and remembers which client address
                // was turned away.
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                HTTPservice httpService = new HTTPservice();
                await httpService.navigateTo(this, "login.html", "login.js");
                return true;
            }
        }

        [WebApiHandler(HttpVerbs.Post, "/GetEvents")]
        public async Task<bool> GetEvents()
        {
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                // For data endpoints the address check is not enough: the request's token must
                // also match, otherwise an unauthorised message is written and processing stops
                // here.
                if (!HTTPservice.compareTokens(this))
                {
                    await HTTPservice.setUnauthMessage(this);
                    return true;
                }

                LoginActivity.webServerLoginTime = DateTime.Now;
                LoginActivity.webServerLogin = true;

                //Get data from Form
                var dictData = this.RequestFormDataDictionary();

                // Form fields are read by position, not by name. The first is taken as the start
                // date and the second as the end date, so the page must post them in that order;
                // with fewer than two fields ElementAt throws.
                var key0 = dictData.Keys.ElementAt(0);
                var key1 = dictData.Keys.ElementAt(1);
                string startDate = (string)dictData[key0];
                string endDate = (string)dictData[key1];

                // The list is handed to displayBoxNameInLocale right after the query, so the loop
                // below sees its adjusted entries.
                List<RACSEvent> rawList = RACSEventDataBase.Instance.EDBGetAllEvents(startDate, endDate, false);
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

                    // Each optional column stays an empty string unless its source is present: a
                    // non-empty Locale, a positive credential id with a matching credential, a
                    // positive fob id with a matching fob, or a non-empty Value.
                    if (item.Locale.Length > 0)
                    {
                        //it's xx_Description format
                        evntLocale = HTTPservice.getEventLocale(item);
                    }
                    if (item.Credential > 0)
                    {
                        if(LoginActivity._database.DBGetCredential(item.Credential) != null )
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

                    if (item.Photo)
                    {
                        string dateString = HTTPservice.dateToString(item.Date);
                        // Turns the event time string into a photo file name by dropping dashes
                        // and colons and replacing spaces with underscores, so text shaped like
                        // 'A-B C:D' becomes 'AB_CD'. That name with .jpg is then looked up under
                        // /sdcard/Photo.
                        dateString = dateString.Replace("-", "");
                        dateString = dateString.Replace(":", "");
                        dateString = dateString.Replace(" ", "_");
                        string filePath = Path.Combine("/sdcard/Photo", dateString + ".jpg");
                        // A missing photo file leaves the image markup empty, but the camera icon
                        // is still built for every event flagged with a photo.
                        if (File.Exists(filePath))
                        {
                            byte[] photodataBytes = File.ReadAllBytes(filePath);
                            imgBase64 = Convert.ToBase64String(photodataBytes);
                            evntImage = "<img id=\"eventImageID\" src=\"data:image/png;base64," + imgBase64 + "\" class=\"eventImageModalContent\">";
                        }

                        // The icon is read from the HTML folder for the current htmlVersion and
                        // embedded inline as a base64 data URI, once for each photo event.
                        string vers = HTTPservice.htmlVersion.ToString();
                        byte[] iconBytesArray = File.ReadAllBytes(HTTPservice.htmlPathFromExtras + vers + "/images/v846.png");
                        cameraIcon = "<img id=\"cameraIconID\" src=\"data:image/png;base64," + Convert.ToBase64String(iconBytesArray) + "\" class=\"cameraIcon\">";
                    }

                    // Display columns carry formatted text and ready-made HTML, while Type, Date,
                    // Credential, FobID and Photo keep the raw values alongside them.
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

                // The limit is checked after all rows are built. With 2001 events the rows are
                // discarded and only LARGE_DATA is sent, while 2000 rows still go out in full.
                if(custom.Count > 2000)
                {
                    await this.JsonResponseAsync(new DataResponse<string>("LARGE_DATA"));
                }
                else
                {
                    var evnOut = JsonConvert.SerializeObject(custom);
                    bool OM = HTTPservice._customPreferences.PrefOfficeMode;
                    // The success reply is a five-value tuple: the serialised rows, the
                    // checkServiceFile result, the controller login state, the office mode
                    // preference and the PersonalDeposit state.
                    await this.JsonResponseAsync(new DataResponse<(string, bool, bool, bool, bool)>((evnOut, HTTPservice.checkServiceFile(), ControllerStates.Instance.LoginState, OM, ControllerStates.Instance.PersonalDeposit)));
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

        [WebApiHandler(HttpVerbs.Post, "/ExportEventsReport")]
        public async Task<bool> ExportEventsReport()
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

                var key0 = dictData.Keys.ElementAt(0);
                var key1 = dictData.Keys.ElementAt(1);
                var key2 = dictData.Keys.ElementAt(2);
                var key3 = dictData.Keys.ElementAt(3);
                var key4 = dictData.Keys.ElementAt(4);

                // Five form fields are read by position: report type, file type, a JSON list of
                // rows, start date and end date.
                long rt = Convert.ToInt64((string)dictData[key0]); //report type
                long ft = Convert.ToInt64((string)dictData[key1]); //file type
                string data = (string)dictData[key2];
                string startDate = (string)dictData[key3];
                string endDate = (string)dictData[key4];

                var l = JsonConvert.DeserializeObject<List<CustomEvent>>(data);
                // The report is generated from events queried again for the posted date range,
                // adjusted by displayBoxNameInLocale like the page data.
                List<RACSEvent> rawList = RACSEventDataBase.Instance.EDBGetAllEvents(startDate, endDate, false);
                HTTPservice.displayBoxNameInLocale(rawList);


                // Report type 1 selects PDF and 2 selects Excel. File type 3 sets the download
                // flag and 99 sets the print flag. Any other combination writes no response here,
                // yet the method still returns true.
                if (rt == 1)//pdf
                {
                    if (ft == 3)//download
                    {
                        // This full-range PDF passes an empty string and 1, whereas the per-key
                        // export passes the fob name and 2.
                        await HTTPservice.generatePDF(false, true, rawList, "", 1, this, "Key");
                    }
                    else if (ft == 99)//print
                    {
                        await HTTPservice.generatePDF(true, false, rawList, "", 1, this, "Key");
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
        /// Lets the page poll its session. It answers LOGIN or LOGOUT and updates the shared login
        /// state like the other handlers, without a token check.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/CheckLoginStateEvents")]
        public async Task<bool> CheckLoginStateEvents()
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
        /// Hands the request and the caller's address to HTTPservice.toggleOfficeMode; this method
        /// itself does no session or token check.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/ToggleOfficeModeEvents")]
        public async Task<bool> ToggleOfficeMode()
        {
            var http = new HTTPservice();
            await http.toggleOfficeMode(this, ipAddress);
            return true;
        }

        /// <summary>
        /// Flat, JSON-serialisable row sent to the events page, combining resolved names and HTML
        /// snippets with the raw event fields.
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
