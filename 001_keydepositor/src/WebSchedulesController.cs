/*
 * Serves the schedules page and a JSON API, through EmbedIO, for listing, adding, editing and
 * deleting schedules and their weekly time ranges, which are stored through
 * LoginActivity._database. Each handler except ToggleOfficeMode first asks
 * HTTPservice.shouldNavigateToHTML about the caller's address. The POST data handlers then compare
 * the request token with HTTPservice.compareTokens before touching data. On success a handler
 * refreshes the static session fields in LoginActivity (login flag and time). On failure it clears
 * the flag and records the caller's address, so these handlers read and write one session state
 * held in static fields. Range and schedule IDs arrive from the client, and GetScheduleRangeMaxID
 * returns the current stored maxima they can be derived from.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Constants;
using Unosquare.Labs.EmbedIO.Modules;
using System.Net;

namespace keydepositor
{

    /// <summary>
    /// Built from the request context, so each instance and its captured address belong to the
    /// single request being handled.
    /// </summary>
    public class WebSchedulesController : WebApiController
    {
        /// <summary>
        /// Remote address of the caller, taken in the constructor; it feeds the session check and
        /// is stored as webServerClientIp when the check fails.
        /// </summary>
        private IPAddress ipAddress;
        public WebSchedulesController(IHttpContext context) : base(context) { ipAddress = context.Request.RemoteEndPoint.Address; }

        /// <summary>
        /// Gated only by the address check, with no token comparison: it serves schedules.html with
        /// its script when the session allows, otherwise the login page. Both branches return true,
        /// so the request is reported as handled either way.
        /// </summary>
        [WebApiHandler(HttpVerbs.Get, "/schedules/*")]
        public async Task<Boolean> NavigateToSchedules(WebServer server, HttpListenerContext context)
        {
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                // Stamps the shared session with the time of this accepted request before serving
                // the page.
                LoginActivity.webServerLoginTime = DateTime.Now;
                LoginActivity.webServerLogin = true; 

                HTTPservice serv = new HTTPservice();
                await serv.navigateTo(this, "schedules.html", "schedules.js");

                return true;
            }
            else
            {
                // Marks the shared session as logged out and remembers which address asked, then
                // answers with the login page instead of the schedules page.
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                HTTPservice serv = new HTTPservice();
                await serv.navigateTo(this, "login.html", "login.js");
                return true;
            }
        }


        /// <summary>
        /// Builds one ScheduleWithRanges per stored schedule by first fetching that schedule's
        /// range IDs and then loading each range by ID. For N schedules holding M ranges in total,
        /// that is 1 + N + M database calls.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/GetSchedules")]
        public async Task<Boolean> GetSchedules()
        {
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                // On a token mismatch the unauthorised reply is sent and the session fields are
                // left unchanged.
                if (!HTTPservice.compareTokens(this))
                {
                    await HTTPservice.setUnauthMessage(this);
                }
                else
                {
                    LoginActivity.webServerLoginTime = DateTime.Now;
                    LoginActivity.webServerLogin = true;

                    List<RACSSchedule> schedules = LoginActivity._database.DBGetSchedules();
                    List<ScheduleWithRanges> schedules_with_ranges = new List<ScheduleWithRanges>();

                    foreach (var schedule in schedules)
                    {
                        List<RACSScheduleRange> schedule_ranges = new List<RACSScheduleRange>();
                        List<Int64> range_ids = LoginActivity._database.DBgetScheduleRangeByScheduleId(schedule.ID);
                        foreach (Int64 id in range_ids)
                        {
                            schedule_ranges.Add(LoginActivity._database.DBgetScheduleRange(id));
                        }
                        // Empty strings and false fill the last three constructor arguments, and
                        // the ranges are attached whatever the value of Always.
                        schedules_with_ranges.Add(new ScheduleWithRanges(schedule.ID, schedule.Name, schedule.Always, schedule_ranges, "","",false));
                    }

                    bool offlineMode = HTTPservice._customPreferences.PrefOfficeMode;
                    // Both branches serialize the same list. The list is first turned into a JSON
                    // string and then placed in result, so the client must parse result a second
                    // time. With RACS5 disabled, service carries checkServiceFile(); with it
                    // enabled, service is the constant true.
                    if (HTTPservice._customPreferences.PrefRACS5Enable == false)
                    {
                        var jsonString = JsonConvert.SerializeObject(schedules_with_ranges);
                        await this.JsonResponseAsync(new { result = jsonString, service = HTTPservice.checkServiceFile(), state = ControllerStates.Instance.LoginState, offlineMode = offlineMode });
                    }
                    else
                    {
                        var jsonString = JsonConvert.SerializeObject(schedules_with_ranges);
                        await this.JsonResponseAsync(new { result = jsonString, service = true, state = ControllerStates.Instance.LoginState, offlineMode = offlineMode });
                    }     
                }
            }
            else
            {
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                // Data endpoints answer with the text LOGOUT rather than a page, leaving the page
                // script to react.
                await this.JsonResponseAsync(new { result = "LOGOUT" });
            }
            return true;
        }

        /// <summary>
        /// Form fields are read by position, not by name: 0 schedule ID, 1 name, 2 the Always flag,
        /// and 3 a JSON array of ranges. This relies on the dictionary keeping the posted order.
        /// Fewer than four fields makes ElementAt throw.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/AddSchedule")]
        public async Task<Boolean> AddSchedule()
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

                    Dictionary<string, object> data = this.RequestFormDataDictionary();

                    String sc_id_key = data.Keys.ElementAt(0);
                    String sc_name_key = data.Keys.ElementAt(1);
                    String sc_always_key = data.Keys.ElementAt(2);
                    String sc_ranges_key = data.Keys.ElementAt(3);

                    Int64 sc_id = Convert.ToInt64((String)data[sc_id_key]);
                    String sc_name = (String)data[sc_name_key];
                    // Convert.ToBoolean accepts "true" or "false" in any letter case and throws
                    // FormatException on other text. Convert.ToInt64 above likewise throws on
                    // non-numeric text.
                    Boolean sc_always = Convert.ToBoolean((String)data[sc_always_key]);
                    var str_schedule_ranges = (String)data[sc_ranges_key];
                    List<RACSScheduleRange> sch_ranges = JsonConvert.DeserializeObject<List<RACSScheduleRange>>(str_schedule_ranges);

                    // The schedule row is written before any of its ranges.
                    RACSSchedule sch = new RACSSchedule(sc_id, sc_name, sc_always, "", "", false);
                    LoginActivity._database.DBAddSchedule(sch);

                    // Ranges are stored only when the schedule is not Always; otherwise the
                    // deserialized list is ignored. Each range keeps the ID and ScheduleID sent by
                    // the client. For example, {ID:7, ScheduleID:3} becomes DBAddScheduleRange(7,
                    // 3, …), whatever sc_id holds.
                    if (sc_always == false)
                    {
                        foreach (RACSScheduleRange scr in sch_ranges)
                        {
                            Int64 sr_id = scr.ID;
                            Int64 sr_schedule_id = scr.ScheduleID;
                            Boolean sr_d1 = scr.Day1;
                            Boolean sr_d2 = scr.Day2;
                            Boolean sr_d3 = scr.Day3;
                            Boolean sr_d4 = scr.Day4;
                            Boolean sr_d5 = scr.Day5;
                            Boolean sr_d6 = scr.Day6;
                            Boolean sr_d7 = scr.Day7;
                            String sr_start_time = scr.Time1;
                            String sr_end_time = scr.Time2;
                            LoginActivity._database.DBAddScheduleRange(sr_id, sr_schedule_id, sr_d1, sr_d2, sr_d3, sr_d4, sr_d5, sr_d6, sr_d7, sr_start_time, sr_end_time);
                        }
                    }
                    await this.JsonResponseAsync(new { result = "ADDED" });
                }
            }
            else
            {
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                await this.JsonResponseAsync(new { result = "LOGOUT" });
            }
            return true;
        }

        /// <summary>
        /// Only the first posted field is read, as the schedule ID. The schedule row is deleted,
        /// then every range stored under that ID.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/DeleteSchedule")]
        public async Task<Boolean> DeleteSchedule()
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

                    Dictionary<string, object> data = this.RequestFormDataDictionary();

                    String sc_id_key = data.Keys.ElementAt(0);
                    Int64 sc_id = Convert.ToInt64((String)data[sc_id_key]);

                    LoginActivity._database.DBDelSchedule(sc_id);
                    LoginActivity._database.DBDelScheduleRangebyScheduleID(sc_id);
                    await this.JsonResponseAsync(new { result = "REMOVED" });
                }
            }
            else
            {
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                await this.JsonResponseAsync(new { result = "LOGOUT" });
            }
            return true;
        }

        /// <summary>
        /// Reads five positional fields: the same four as AddSchedule, plus index 4, a JSON array
        /// of the ranges as the client held them before editing. The schedule row is updated first,
        /// then its ranges are reconciled in one of three ways.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/EditSchedule")]
        public async Task<Boolean> EditSchedule()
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

                    Dictionary<string, object> data = this.RequestFormDataDictionary();

                    String sc_id_key = data.Keys.ElementAt(0);
                    String sc_name_key = data.Keys.ElementAt(1);
                    String sc_always_key = data.Keys.ElementAt(2);
                    String sc_ranges_key = data.Keys.ElementAt(3);
                    String sc_old_ranges_key = data.Keys.ElementAt(4);

                    Int64 sc_id = Convert.ToInt64((String)data[sc_id_key]);
                    String sc_name = (String)data[sc_name_key];
                    Boolean sc_always = Convert.ToBoolean((String)data[sc_always_key]);
                    var str_schedule_ranges = (String)data[sc_ranges_key];
                    var str_schedule_old_ranges = (String)data[sc_old_ranges_key];
                    List<RACSScheduleRange> sch_ranges = JsonConvert.DeserializeObject<List<RACSScheduleRange>>(str_schedule_ranges);
                    List<RACSScheduleRange> sch_old_ranges = JsonConvert.DeserializeObject<List<RACSScheduleRange>>(str_schedule_old_ranges);

                    RACSSchedule sch = new RACSSchedule(sc_id, sc_name, sc_always, "", "", false);
                    LoginActivity._database.DBEditSchedule(sch);

                    // Always schedules keep no ranges. Each range in the new list is deleted by
                    // its own ID, then any left under sc_id are deleted by schedule ID.
                    if (sc_always == true)
                    {
                        foreach (RACSScheduleRange scr in sch_ranges)
                        {
                            Int64 sr_id = scr.ID;
                            LoginActivity._database.DBDelScheduleRange(sr_id);
                        }
                        LoginActivity._database.DBDelScheduleRangebyScheduleID(sc_id);
                    }
                    else
                    {
                        List<Int64> range_ids = LoginActivity._database.DBgetScheduleRangeByScheduleId(sc_id);
                        // With nothing yet stored for this schedule, every new range is simply
                        // inserted.
                        if (range_ids.Count == 0)
                        {
                            foreach (RACSScheduleRange scr in sch_ranges)
                            {
                                Int64 sr_id = scr.ID;
                                Int64 sr_schedule_id = scr.ScheduleID;
                                Boolean sr_d1 = scr.Day1;
                                Boolean sr_d2 = scr.Day2;
                                Boolean sr_d3 = scr.Day3;
                                Boolean sr_d4 = scr.Day4;
                                Boolean sr_d5 = scr.Day5;
                                Boolean sr_d6 = scr.Day6;
                                Boolean sr_d7 = scr.Day7;
                                String sr_start_time = scr.Time1;
                                String sr_end_time = scr.Time2;
                                LoginActivity._database.DBAddScheduleRange(sr_id, sr_schedule_id, sr_d1, sr_d2, sr_d3, sr_d4, sr_d5, sr_d6, sr_d7, sr_start_time, sr_end_time);
                            }
                        }
                        else if (range_ids.Count > 0)
                        {
                            //crosscheck sch_old_ranges with range_ids
                            foreach (Int64 ri in range_ids)
                            {
                                // Only old ranges whose ID is currently stored under this schedule
                                // are deleted. For example, stored [4,5] and old [4,5,9] deletes 4
                                // and 5, and 9 is skipped.
                                foreach (RACSScheduleRange scr in sch_old_ranges)
                                {
                                    if (ri == scr.ID)
                                    {
                                        LoginActivity._database.DBDelScheduleRange(scr.ID);
                                    }
                                }
                            }

                            // Each new range is then upserted by its ID. A range reusing an ID
                            // deleted just above is no longer found by rangeExists, so it is
                            // inserted again rather than edited.
                            foreach (RACSScheduleRange scr in sch_ranges)
                            {
                                Int64 sr_id = scr.ID;
                                Int64 sr_schedule_id = scr.ScheduleID;
                                Boolean sr_d1 = scr.Day1;
                                Boolean sr_d2 = scr.Day2;
                                Boolean sr_d3 = scr.Day3;
                                Boolean sr_d4 = scr.Day4;
                                Boolean sr_d5 = scr.Day5;
                                Boolean sr_d6 = scr.Day6;
                                Boolean sr_d7 = scr.Day7;
                                String sr_start_time = scr.Time1;
                                String sr_end_time = scr.Time2;
                                // The existence check is by range ID alone, not by schedule.
                                if (LoginActivity._database.rangeExists(sr_id))
                                {
                                    LoginActivity._database.DBEditScheduleRange(sr_id, sr_schedule_id, sr_d1, sr_d2, sr_d3, sr_d4, sr_d5, sr_d6, sr_d7, sr_start_time, sr_end_time);
                                }
                                else
                                {
                                    LoginActivity._database.DBAddScheduleRange(sr_id, sr_schedule_id, sr_d1, sr_d2, sr_d3, sr_d4, sr_d5, sr_d6, sr_d7, sr_start_time, sr_end_time);
                                }   
                            }
                        }
                    }
                    await this.JsonResponseAsync(new { result = "EDITED" });
                }
            }
            else
            {
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                await this.JsonResponseAsync(new { result = "LOGOUT" });
            }
            return true;
        }

        /// <summary>
        /// Returns the stored maxima in one reply. The range maximum is sent as is, narrowed to
        /// int, while the schedule maximum is raised by one. For example, stored maxima of 12 and 4
        /// give {scheduleRangeMaxId: 12, scheduleMaxIdPlusOne: 5}.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/GetScheduleRangeMaxID")]
        public async Task<Boolean> GetScheduleRangeMaxID()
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

                    int id = (int)LoginActivity._database.DBgetScheduleRangeMaxId();
                    Int64 max_sched_id = LoginActivity._database.DBGetScheduleMaxId() + 1;
                    
                    await this.JsonResponseAsync(new { result = new { scheduleRangeMaxId = id, scheduleMaxIdPlusOne = max_sched_id } });
                }
            }
            else
            {
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                await this.JsonResponseAsync(new { result = "LOGOUT" });
            }
            return true;
        }


        /// <summary>
        /// Performs no address or token check of its own. It hands this controller and the caller's
        /// address to HTTPservice.toggleOfficeMode and returns true once that call completes.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/ToggleOfficeModeSchedules")]
        public async Task<Boolean> ToggleOfficeMode()
        {
            HTTPservice serv = new HTTPservice();
            await serv.toggleOfficeMode(this, ipAddress);
            return true;
        }

    /// <summary>
    /// Every response from this controller carries no-cache headers, so the browser asks again for
    /// schedule data instead of reusing a stored reply.
    /// </summary>
    public override void SetDefaultHeaders()
        {
            this.NoCache();
        }

    }
}
