/*
 * Serves the box report pages of an embedded EmbedIO web server. A GET route returns the report
 * page or the login page. POST routes return the list of boxes, one box's events in a date range,
 * a PDF or Excel export of those events, a login probe and an office-mode toggle. Each handler
 * except the toggle first passes the caller's address to HTTPservice.shouldNavigateToHTML. On
 * success it refreshes the static LoginActivity.webServerLoginTime and sets webServerLogin; on
 * failure it clears the flag, records the caller's address and answers LOGOUT or the login page.
 * The three data handlers also need HTTPservice.compareTokens to pass before they read any data.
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
    /// The constructor receives the request context, so ipAddress always belongs to the caller of
    /// the request this instance is handling.
    /// </summary>
    public class WebReportBoxesController : WebApiController
    {
        private IPAddress ipAddress;

        public WebReportBoxesController(IHttpContext context)
            : base(context)
        {
            // shouldNavigateToHTML receives only this address. A rejected caller's address is
            // copied into the static LoginActivity.webServerClientIp.
            ipAddress = context.Request.RemoteEndPoint.Address;
        }

        /// <summary>
        /// The wildcard answers any path under /reportBox/. Both branches return true after
        /// navigateTo has written a page, so the caller can tell them apart only by which HTML and
        /// script pair comes back.
        /// </summary>
        [WebApiHandler(HttpVerbs.Get, "/reportBox/*")]
        public async Task<bool> NavigateToUsersReport(WebServer server, HttpListenerContext context)
        {
            // Passing marks the web login active and stamps it with the current time. These are
            // static fields that every controller in this document writes.
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                LoginActivity.webServerLoginTime = DateTime.Now;
                LoginActivity.webServerLogin = true;
                HTTPservice httpService = new HTTPservice();
                await httpService.navigateTo(this, "reportBox.html", "reportBox.js");
                return true;
            }
            else
            {
                // The shared flag is cleared and the caller's address is recorded before the login
                // page is served in place of the report.
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                HTTPservice httpService = new HTTPservice();
                await httpService.navigateTo(this, "login.html", "login.js");
                return true;
            }
        }

        /// <summary>
        /// One display record per event. The first group of properties holds ready-made strings:
        /// day-first date text, credential and key fob names, and HTML img elements. The last group
        /// repeats the raw event values. Newtonsoft writes Date in its default ISO 8601 form, not
        /// the dd.MM.yyyy form used by EventDate.
        /// </summary>
        public class CustomEvent
        {
            public long EventID { get; set;}
            public string EventType { get; set;}
            public string EventDate { get; set;}
            public string EventLocale { get; set;}
            public string EventCredentialName { get; set;}
            public string EventKeyFobName { get; set;}
            public string EventValue { get; set;}
            /// <summary>
            /// Holds a complete HTML img element with the photo embedded as a base64 data URI, or
            /// an empty string when the photo file is missing or the event has none.
            /// </summary>
            public string EventImage { get; set;}
            /// <summary>
            /// Same form as EventImage but carries the camera icon. It is filled for every event
            /// whose Photo flag is true, whether or not the photo file exists.
            /// </summary>
            public string CameraIcon { get; set;}
            public int Type { get; set;}
            public DateTime Date { get; set;}
            public long Credential { get; set;} // kullanıcı id'si
            public long FobID { get; set;} // anahtarın id'si
            public Boolean Photo { get; set;} // true ise fotoğraf var, false ise fotoğraf yok
        }

        /// <summary>
        /// Pairs a box id with its name for the box list response.
        /// </summary>
        public class CustomBox
        {
            public long BoxID { get; set; }
            public string BoxName { get; set; }
        }

        /// <summary>
        /// Returns the boxes as id/name pairs plus four status flags. The pairing is by index: the
        /// i-th id from DBGetBoxIds goes with the i-th name from DBGetBoxNames, so both queries
        /// must list boxes in the same order.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/GetBoxesInReport")]
        public async Task<bool> GetBoxesInReport()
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

                        var boxNames = LoginActivity._database.DBGetBoxNames();
                        var boxIds = LoginActivity._database.DBGetBoxIds();
                        List<CustomBox> boxes = new List<CustomBox>();

                        // The name list must hold exactly as many entries as the controller
                        // reports boxes. With a BoxCount of 8 and 7 stored names, for example, the
                        // client gets the BOX_NO_NAME marker instead of a list.
                        if (boxNames.Count == keydepositor.Controller.BoxControllerStates.Instance.BoxCount)
                        {
                            // The id list must also be the same length, or index i would not exist
                            // in both lists. A response is built here only in that case.
                            if (boxIds.Count == boxNames.Count)
                            {
                                for (int i = 0; i < boxIds.Count; i++)
                                {
                                    long boxId = boxIds[i];
                                    var boxName = boxNames[i];
                                    
                                    CustomBox box = new CustomBox();
                                    box.BoxID = boxId;
                                    box.BoxName = boxName;
                                    boxes.Add(box);
                                }

                                // The list is turned into a JSON string first. It then travels as
                                // a string element of the response, so the client has to parse it
                                // a second time.
                                string json = JsonConvert.SerializeObject(boxes);
                                bool isOfficeMode = HTTPservice._customPreferences.PrefOfficeMode;

                                // The five values are positional: box JSON, checkServiceFile(),
                                // controller login state, office-mode preference, personal-deposit
                                // state. Tuple element names do not exist at runtime, so only this
                                // order identifies them.
                                await this.JsonResponseAsync(new APIResponse<(string, bool, bool, bool, bool)>((
                                   json,
                                   HTTPservice.checkServiceFile(),
                                   ControllerStates.Instance.LoginState,
                                   isOfficeMode,
                                   ControllerStates.Instance.PersonalDeposit)));
                            }
                        }
                        else
                        {
                            await this.JsonResponseAsync(new APIResponse<String>("BOX_NO_NAME"));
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
        /// Returns one box's events between two dates as display records. Form fields are read by
        /// position, not by name: box id, start date, end date, in the order the form dictionary
        /// yields its keys.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/GetEventsByBoxID")]
        public async Task<bool> GetEventsByBoxID()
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
                        // ElementAt throws when fewer than three fields are posted. A non-numeric
                        // first field makes Convert.ToInt64 throw FormatException. Neither is
                        // caught in this handler.
                        var firstElement = data.Keys.ElementAt(0);
                        var secondElement = data.Keys.ElementAt(1);
                        var thirdElement = data.Keys.ElementAt(2);
                        var boxID = Convert.ToInt64((string)data[firstElement]);
                        var startDate = (string)data[secondElement];
                        var endDate = (string)data[thirdElement];

                        // The box id is raised by one before the query, so a posted 0 asks the
                        // event store for box 1. The events stay in the order the store returns
                        // them; only the export handler sorts them by date.
                        var events = RACSEventDataBase.Instance.EDBGetAllEventsByLocal(startDate, endDate, boxID + 1, false);

                        // Runs once on the whole list before the loop reads each event's Locale.
                        HTTPservice.displayBoxNameInLocale(events);

                        List<CustomEvent> customEvents = new List<CustomEvent>();

                        foreach (RACSEvent myEvent in events)
                        {
                            string stringDate = myEvent.Date.ToString("dd.MM.yyyy HH:mm:ss");
                            string eventLocale = "";
                            string eventCredentialName = "";
                            string eventKeyFobName = "";
                            string eventImage = "";
                            string eventValue = "";
                            string cameraIcon = "";

                            // Missing locale, credential, fob or value data leaves the matching
                            // string empty rather than null, so every record has the same fields.
                            if (myEvent.Locale.Length > 0)
                            {
                                eventLocale = HTTPservice.getEventLocale(myEvent);
                            }

                            // A name is shown only for a positive credential id that still
                            // resolves to a record. Key fobs follow the same rule just below.
                            if (myEvent.Credential > 0 && LoginActivity._database.DBGetCredential(myEvent.Credential) != null)
                            {
                                eventCredentialName = LoginActivity._database.DBGetCredential(myEvent.Credential).Name;
                            }
                            

                            if (myEvent.FobId > 0)
                            {
                                RACSAccessDoorKeyFob myKeyFob= LoginActivity._database.DBGetAccessDoorKeyFob(myEvent.FobId);
                                if(myKeyFob != null)
                                {
                                    eventKeyFobName = myKeyFob.Name;
                                }
                            }
                            
                            if (myEvent.Value.Length > 0)
                            {
                                eventValue = myEvent.Value;
                            }

                            // The check also runs when the value is empty. A match replaces the
                            // whole text with the literal "bad character" instead of removing
                            // characters.
                            if (HTTPservice.ContainsWrongCharacter(eventValue))
                            {
                                eventValue = "bad character";
                            }


                            // The photo file name is rebuilt from the event time. Dashes and
                            // colons are removed and the space becomes an underscore, so if
                            // dateToString yields "yyyy-MM-dd HH:mm:ss", the file read is
                            // /sdcard/Photo/yyyyMMdd_HHmmss.jpg.
                            if (myEvent.Photo)
                            {
                                string s = HTTPservice.dateToString(myEvent.Date);
                                s = s.Replace("-", "");
                                s = s.Replace(":", "");
                                s = s.Replace(" ", "_");

                                string filePath = Path.Combine("/sdcard/Photo", $"{s}.jpg");
                                if (File.Exists(filePath))
                                {
                                    var bmp = System.Convert.ToBase64String(System.IO.File.ReadAllBytes(filePath));
                                    eventImage = "<img id=\"eventImageID\" src=\"data:image/png;base64," + bmp + "\" class=\"eventImageModalContent\">";
                                    
                                }

                                // The icon is read from the HTML folder of the current htmlVersion
                                // once per photo event. File.ReadAllBytes throws if that file is
                                // absent, which ends the whole request.
                                string ver = HTTPservice.htmlVersion.ToString();
                                var bmp2 = System.Convert.ToBase64String(System.IO.File.ReadAllBytes(HTTPservice.htmlPathFromExtras + ver + "/images/v846.png"));
                                cameraIcon = "<img id=\"cameraIconID\" src=\"data:image/png;base64," + bmp2 + "\" class=\"cameraIcon\">";
                            }


                            CustomEvent tmp = new CustomEvent();
                            tmp.EventID = myEvent.ID;
                            // The event type number becomes display text with the help of the
                            // application context. The number itself is kept in Type.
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

                        // The size is checked only after every record, images included, has been
                        // built. Exactly 2000 records are still sent; 2001 return the LARGE_DATA
                        // marker.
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
        /// Builds a PDF or Excel export of one box's events and leaves writing the file to
        /// HTTPservice. Five positional form fields: box id, file type, a mode number, start date,
        /// end date.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/ExportBoxesEventsReport")]
        public async Task<bool> ExportBoxesEventsReport()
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

                        var boxID = Convert.ToInt64((string)data[firstElement]);
                        var fileType = Convert.ToInt64((string)data[secondElement]);
                        var withFiles = Convert.ToInt64((string)data[thirdElement]);
                        var startDate = (string)data[fourthElement];
                        var endDate = (string)data[fifthElement];

                        // The box id gets the same +1 shift as in the events query. The result is
                        // then sorted by Date, oldest first. OrderBy is stable, so events with
                        // equal times keep the store's order.
                        var events = RACSEventDataBase.Instance.EDBGetAllEventsByLocal(startDate, endDate, boxID + 1, false);
                        events = events.OrderBy(x => x.Date).ToList();

                        HTTPservice.displayBoxNameInLocale(events);

                        // fileType 1 calls generatePDF and 2 calls generateExcel. withFiles 3
                        // passes the flag pair (false, true) and 99 passes (true, false). Any
                        // other combination calls neither generator. This export passes 4 and
                        // "Box" where the user export passes 3 and "User".
                        if (fileType == 1)
                        {
                            if (withFiles == 3)
                            {
                                await HTTPservice.generatePDF(false, true, events, "", 4, this, "Box");
                            }
                            else if (withFiles == 99)
                            {
                                await HTTPservice.generatePDF(true, false, events, "", 4, this, "Box");
                            }
                        }
                        else if (fileType == 2)
                        {

                            if (withFiles == 3)
                            {
                                await HTTPservice.generateExcel(false, true, events, this, "Box");
                            }
                            else if (withFiles == 99)
                            {
                                await HTTPservice.generateExcel(true, false, events, this, "Box");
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
        /// Answers LOGIN or LOGOUT from the address check alone, with no token comparison. A
        /// passing call also refreshes the shared login time.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/CheckLoginStateBoxEvents")]
        public async Task<bool> CheckLoginStateBoxEvents()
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
        /// All checks and the response are left to HTTPservice.toggleOfficeMode, which receives
        /// this controller and the caller's address. The user report controller calls the same
        /// helper under its own route.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/ToggleOfficeModeReportBoxes")]
        public async Task<Boolean> ToggleOfficeMode()
        {
            HTTPservice httpService = new HTTPservice();
            await httpService.toggleOfficeMode(this, ipAddress);
            return true;
        }
    }
}
