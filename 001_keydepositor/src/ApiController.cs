/*
 * Serves a small JSON HTTP API on EmbedIO for reading and changing schedule ranges, reservations
 * and events, and for sending commands to cabinet doors and key slots. All the controllers share
 * one session held in static fields on LoginActivity: a logged-in flag, the last-activity time and
 * the client IP. LoginController opens that session and LogoutController closes it. Every data or
 * command handler first checks that the flag is set, that less than two minutes have passed since
 * the last call, and that the caller's address matches the stored IP. A passing call resets the
 * timer; a failing one clears the flag and answers LOGOUT.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Unosquare.Labs.EmbedIO.Modules;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Constants;
using System.Net;
using Newtonsoft.Json;

namespace keydepositor
{
    /// <summary>
    /// Gives the session-checked client read access to schedule ranges through GET and lets it add
    /// them in bulk through POST.
    /// </summary>
    public class ScheduleRangeController : WebApiController
    {
        /// <summary>
        /// Address of the caller, captured per request in the constructor and compared with
        /// LoginActivity._serverClientIp by every guarded handler.
        /// </summary>
        IPAddress cip;
        public ScheduleRangeController(IHttpContext context)
          : base(context)
        {
            cip = context.Request.RemoteEndPoint.Address;
        }

        /// <summary>
        /// Returns every schedule range from the database as serialized JSON; the nr argument plays
        /// no part in the result.
        /// </summary>
        [WebApiHandler(HttpVerbs.Get, "/api/scheduleranges/*")]
        public bool GetHello(int nr)
        {
            String res = "";
            // Minutes since the last accepted call, as a fraction, so 1.9 still passes the check
            // below and 2.0 does not.
            double timeout = (DateTime.Now - LoginActivity._serverLoginTime).TotalMinutes;
            // Every condition must hold at once. A request from any other address also lands in
            // the else branch and clears the shared flag, which ends the session for the client
            // that logged in.
            if (LoginActivity._serverlogin && ((timeout < 2) && (cip.Equals(LoginActivity._serverClientIp)) ))
            {
                // Sliding expiry: each accepted call restarts the two-minute window.
                LoginActivity._serverLoginTime = DateTime.Now;
                res = JsonConvert.SerializeObject(LoginActivity._database.DBgetScheduleRanges());
                this.JsonResponse(res);
                return true;
            }
            else
            {
                // Clearing the flag forces a fresh login before any guarded handler answers again.
                LoginActivity._serverlogin = false;
                this.JsonResponse(new { result = "LOGOUT" });
                return true;
            }
        }

        /// <summary>
        /// Expects a JSON array of schedule ranges sent as the first form-data key, not as a value.
        /// Each item is stored, and the reply reports the counts.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/api/scheduleranges/")]
        public bool PostData(IHttpContext context)
        {
            List<long> idList = new List<long>();
            String res = "";
            double timeout = (DateTime.Now - LoginActivity._serverLoginTime).TotalMinutes;
            if (LoginActivity._serverlogin && ( (timeout < 2) && (cip.Equals(LoginActivity._serverClientIp)) ))
            {
                LoginActivity._serverLoginTime = DateTime.Now;
                // The JSON body is read back as the key of the parsed form data, so only keys[0]
                // is used.
                var keys = this.RequestFormDataDictionary().Keys.ToArray();
                if (keys.Length > 0)
                {
                    // A body that is not a JSON array of this type makes JsonConvert throw here,
                    // before any item is stored.
                    List<RACSScheduleRange> BObj = JsonConvert.DeserializeObject<List<RACSScheduleRange>>(keys[0]);

                    foreach (RACSScheduleRange ob in BObj)
                    {
                        LoginActivity._database.DBAddScheduleRange(ob);
                        idList.Add(ob.ID);
                    }
                    // One ID is added per stored item, so Accepted equals Received; for example,
                    // three items give {"Received":3,"Accepted":3}.
                    res = " { \"Received\":" + BObj.Count + ",\"Accepted\":" + (idList.Count) + "}";
                    this.JsonResponse(res);
                }
                else
                {
                    // An empty form body is reported as zero received rather than as an error.
                    res = " { \"Received\":0,\"Accepted\":0}";
                    this.JsonResponse(res);
                }
                return true;
            }
            else
            {
                LoginActivity._serverlogin = false;
                this.JsonResponse(new { result = "LOGOUT" });
                return true;
            }
        }

        /// <summary>
        /// Sends no-cache headers so that clients always fetch live data instead of a stored copy
        /// of the session-dependent replies.
        /// </summary>
        public override void SetDefaultHeaders()
        {
            this.NoCache();
        }
    }

    /// <summary>
    /// Same session guard and bulk-add pattern as the schedule-range controller, applied to
    /// reservations.
    /// </summary>
    public class ReservationController : WebApiController
    {
        IPAddress cip;
        public ReservationController(IHttpContext context)
          : base(context)
        {
            cip = context.Request.RemoteEndPoint.Address;
        }

        /// <summary>
        /// Returns all reservations as JSON; nr has no effect on the result.
        /// </summary>
        [WebApiHandler(HttpVerbs.Get, "/api/reservations/*")]
        public bool GetHello(int nr)
        {
            String res = "";
            double timeout = (DateTime.Now - LoginActivity._serverLoginTime).TotalMinutes;
            if (LoginActivity._serverlogin && ((timeout < 2) && (cip.Equals(LoginActivity._serverClientIp))))
            {
                LoginActivity._serverLoginTime = DateTime.Now;

                res = JsonConvert.SerializeObject(LoginActivity._database.DBGetReservations());
                this.JsonResponse(res);
                return true;
            }
            else
            {
                LoginActivity._serverlogin = false;
                this.JsonResponse(new { result = "LOGOUT" });
                return true;
            }
        }

        /// <summary>
        /// Each posted reservation goes to DBAddReservation in order, and its ID is counted for the
        /// Accepted field.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/api/reservations/")]
        public bool PostData(IHttpContext context)
        {
            List<long> idList = new List<long>();
            String res = "";
            double timeout = (DateTime.Now - LoginActivity._serverLoginTime).TotalMinutes;
            if (LoginActivity._serverlogin && ( (timeout < 2) && (cip.Equals(LoginActivity._serverClientIp)) ))
            {
                LoginActivity._serverLoginTime = DateTime.Now;
                var keys = this.RequestFormDataDictionary().Keys.ToArray();
                if (keys.Length > 0)
                {
                    List<RACSReservationKey> BObj = JsonConvert.DeserializeObject<List<RACSReservationKey>>(keys[0]);

                    foreach (RACSReservationKey ob in BObj)
                    {
                        LoginActivity._database.DBAddReservation(ob);
                        idList.Add(ob.ID);
                    }
                    res = " { \"Received\":" + BObj.Count + ",\"Accepted\":" + (idList.Count) + "}";
                    this.JsonResponse(res);
                }
                else
                {
                    res = " { \"Received\":0,\"Accepted\":0}";
                    this.JsonResponse(res);
                }
                return true;
            }
            else
            {
                LoginActivity._serverlogin = false;
                this.JsonResponse(new { result = "LOGOUT" });
                return true;
            }
        }

        public override void SetDefaultHeaders()
        {
            this.NoCache();
        }
    }
    /// <summary>
    /// Returns the stored events for one calendar day, chosen by how many days back from today it
    /// lies.
    /// </summary>
    public class EventController : WebApiController
    {
        IPAddress cip;
        public EventController(IHttpContext context)
          : base(context)
        {
            cip = context.Request.RemoteEndPoint.Address;
        }

        /// <summary>
        /// Unlike the other guarded handlers, this one does not refresh _serverLoginTime, so
        /// reading events does not extend the session.
        /// </summary>
        [WebApiHandler(HttpVerbs.Get, "/api/events/{nr}")]
        public bool GetHello(int nr)
        {
            String res = "";
            double timeout = (DateTime.Now - LoginActivity._serverLoginTime).TotalMinutes;
            if (LoginActivity._serverlogin && ((timeout < 2) && (cip.Equals(LoginActivity._serverClientIp))))
            {
                DateTime df = DateTime.Now;
                // nr counts days back from today: 0 is today and 1 is yesterday; a negative nr
                // moves forward.
                df = df.AddDays(0-nr);

                // The same date is passed as both the start and the end in yyyy.MM.dd form. For
                // example, on 2 of a month with nr 1, both bounds are the 1st of that month.
                res = JsonConvert.SerializeObject(RACSEventDataBase.Instance.EDBGetAllEvents(df.ToString("yyyy.MM.dd"), df.ToString("yyyy.MM.dd"), true));

                this.JsonResponse(res);
                return true;
            }
            else
            {
                LoginActivity._serverlogin = false;
                this.JsonResponse(new { result = "LOGOUT" });
                return true;
            }
        }

        [WebApiHandler(HttpVerbs.Post, "/api/events/*")]
        public async Task<bool> PostData()
        {
            
            return true;
        }
        public override void SetDefaultHeaders()
        {
            this.NoCache();
        }
    }

    /// <summary>
    /// Opens the single shared session when the password in the URL path matches the stored
    /// preference.
    /// </summary>
    public class LoginController : WebApiController
    {
        IPAddress cip;
        public LoginController(IHttpContext context)
          : base(context)
        {
            cip = context.Request.RemoteEndPoint.Address;
        }

        [WebApiHandler(HttpVerbs.Get, "/api/login/{pass}")]
        public bool GetHello(string pass)
        {
            // A plain string comparison against the stored password; a correct password from any
            // address takes over the session and moves it to that address.
            if (pass.Equals(LoginActivity._customPreferences.PrefRACS5Password))
            {
                LoginActivity._serverLoginTime = DateTime.Now;
                LoginActivity._serverlogin = true;
                this.JsonResponse(new { result = "LOGIN" });
                LoginActivity._serverClientIp = cip;
                return true;
            }
            else
            {
                this.JsonResponse(new { result = "ERROR" });
                // A failed attempt still records the caller's IP while no session is active, but
                // it does not set the flag, so guarded calls stay rejected.
                if (!LoginActivity._serverlogin) LoginActivity._serverClientIp = cip;
                return true;
            }
        }

        public override void SetDefaultHeaders()
        {
            this.NoCache();
        }
    }
    /// <summary>
    /// Ends the shared session when a GET reaches /api/logout/.
    /// </summary>
    public class LogoutController : WebApiController
    {
        IPAddress cip;
        public LogoutController(IHttpContext context)
          : base(context)
        {
            cip = context.Request.RemoteEndPoint.Address;
        }

        [WebApiHandler(HttpVerbs.Get, "/api/logout/")]
        public bool GetHello(string pass)
        {
            // Runs with no session or address check, so any caller can clear the flag; the
            // caller's IP then becomes the stored address.
            LoginActivity._serverlogin = false;
            this.JsonResponse(new { result = "LOGOUT" });
            LoginActivity._serverClientIp = cip;
            return true;
        }

        public override void SetDefaultHeaders()
        {
            this.NoCache();
        }
    }
    /// <summary>
    /// Runs administrative commands selected by the lower-cased {type} segment: deleting records,
    /// looking up keys, opening or locking the cabinet, and releasing or locking key slots.
    /// </summary>
    public class CommandController : WebApiController
    {
        IPAddress cip;
        public CommandController(IHttpContext context)
          : base(context)
        {
            cip = context.Request.RemoteEndPoint.Address;
        }

        /// <summary>
        /// Each command's arguments arrive as a JSON array of JsonCommand objects in the first
        /// form-data key. The answer is either a Result code, a Received count, or the LOGOUT reply
        /// when the session check fails.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/api/command/{type}")]
        public bool GetHello(string type)
        {
            double timeout = (DateTime.Now - LoginActivity._serverLoginTime).TotalMinutes;
            if (LoginActivity._serverlogin && ((timeout < 2) && (cip.Equals(LoginActivity._serverClientIp))))
            {
                LoginActivity._serverLoginTime = DateTime.Now;

                if (type.ToLower().Equals("reboot"))
                {
                }
                else
                        if (type.ToLower().Equals("delete"))
                {
                    var keys = this.RequestFormDataDictionary().Keys.ToArray();
                    if (keys.Length > 0)
                    {
                        List<JsonCommand> BObj = JsonConvert.DeserializeObject<List<JsonCommand>>(keys[0]);

                        foreach (JsonCommand ob in BObj)
                        {
                            // Argument2 must be numeric; Int64.Parse throws on anything else,
                            // which stops the rest of the batch.
                            long id = Int64.Parse(ob.Argument2);
                            // Argument1 names the kind of record to delete; unknown kinds are
                            // skipped but still count toward Received.
                            if (ob.Argument1.ToLower().Equals("user"))
                            {
                                // After the user is removed, each credential assigned to it is
                                // reassigned to user 0.
                                LoginActivity._database.DBDelUser(id);
                                foreach (long lid in LoginActivity._database.DBGetCredentialByuserId(id))
                                {
                                    LoginActivity._database.DBCredentialAssignUser(lid, 0);
                                }
                            }
                            else if (ob.Argument1.ToLower().Equals("credential"))
                            {
                                // Detaches every factor from the credential, removes its right
                                // links and its user assignment, and only then deletes the
                                // credential itself.
                                List<long> idl = LoginActivity._database.DBGetAssignedFactorsids(id);
                                if (idl != null)
                                {
                                    foreach (long fid in idl)
                                    {
                                        LoginActivity._database.DBFactorAssignCredential(fid, 0);
                                    }
                                }
                                LoginActivity._database.DBDelCredential2RightByCredential(id);
                                LoginActivity._database.DBCredentialAssignUser(id, 0);
                                LoginActivity._database.DBDelCredential(id);
                            }
                            else if (ob.Argument1.ToLower().Equals("factor"))
                            {
                                // Deletes the factor, then sets its credential link to 0 and its
                                // value to an empty string.
                                LoginActivity._database.DBDelFactor(id);
                                LoginActivity._database.DBFactorAssignCredential(id, 0);
                                LoginActivity._database.DBFactorAssignValue(id, "");
                            }
                            else if (ob.Argument1.ToLower().Equals("fob"))
                            {
                                LoginActivity._database.DBDelAccessDoorKeyFob(id);
                                LoginActivity._database.DBDelAccessDoorKeyFob(id);
                                // Every rule whose Location equals the fob ID is deleted along
                                // with its right-to-rule links.
                                foreach (RACSRules rl in LoginActivity._database.DBGetRules())
                                {
                                    if (rl.Location == id)
                                    {
                                        LoginActivity._database.DBDelRule(rl.ID);
                                        LoginActivity._database.DBDelRight2RulebyRule(rl.ID);
                                    }
                                }
                            }
                            else if (ob.Argument1.ToLower().Equals("reservation"))
                            {
                                LoginActivity._database.DBDelReservation(id);
                            }
                            else if (ob.Argument1.ToLower().Equals("schedule"))
                            {
                                // Deletes the schedule and then every schedule range that carries
                                // its ID.
                                LoginActivity._database.DBDelSchedule(id);
                                LoginActivity._database.DBDelScheduleRangebyScheduleID(id);
                            }
                            else if (ob.Argument1.ToLower().Equals("right"))
                            {
                                // Removes the right's links to rules, credentials and functions
                                // before deleting the right itself.
                                LoginActivity._database.DBDelRight2RulebyRight(id);
                                LoginActivity._database.DBDelCredential2RightByRight(id);
                                LoginActivity._database.DBDelRight2FunctionByRight(id);
                                LoginActivity._database.DBDelRight(id);
                            }
                            else if (ob.Argument1.ToLower().Equals("rule"))
                            {
                                // Removes the rule's right links first, then the rule.
                                LoginActivity._database.DBDelRight2RulebyRule(id);
                                LoginActivity._database.DBDelRule(id);
                            }

                        }
                        // Reports how many commands were parsed, not how many deletions succeeded.
                        String res = " { \"Received\":" + BObj.Count + "}";
                        this.JsonResponse(res);
                    }
                    else
                    {
                        String res = " { \"Result\":\"ArgumentError\"}";
                        this.JsonResponse(res);
                    }
                }
                else
                        if (type.ToLower().Equals("get"))
                {
                    var keys = this.RequestFormDataDictionary().Keys.ToArray();
                    if (keys.Length > 0)
                    {
                        List<JsonCommand> BObj = JsonConvert.DeserializeObject<List<JsonCommand>>(keys[0]);

                        foreach (JsonCommand ob in BObj)
                        {
                            long id = Int64.Parse(ob.Argument2);
                            // Only the userkey kind is handled. It collects the KeyUser entries
                            // whose UserId matches, or replies E00 when there are none.
                            if (ob.Argument1.ToLower().Equals("userkey"))
                            {
                                List<KeyUser> idl = new List<KeyUser>();
                                foreach (KeyUser ku in ControllerStates.Instance._KeyUser)
                                {
                                    if (ku.UserId == id)
                                    {
                                        idl.Add(ku);
                                    }
                                }
                                if (idl.Count > 0)
                                {
                                    String jsonKess = JsonConvert.SerializeObject(idl);
                                    this.JsonResponse(jsonKess);
                                }
                                else
                                {
                                    this.JsonResponse(new { result = "E00" });
                                }
                                // Returns after the first userkey item, so any later items in the
                                // array are ignored.
                                return true;
                            }
                        }
                    }

                }
                else
                     if (type.ToLower().Equals("releasecabinet"))
                {
                    // Sets both office-mode flags, logs the change as an admin event with the
                    // current time, and then opens the door through SetDoor(true).
                    ControllerStates.Instance.OfficeModeStateLog = true;
                    ControllerStates.Instance.OfficeModeState = true;
                    RACSEventDataBase.Instance.EDBAddEvent((int)RACSEventDataBase.EventType.DEV_OFFICE_STATE_ON, ControllerStates.Instance.DTString(DateTime.Now), "", 0, "", (int)MainActivity.USER.ADMIN);
                    ControllerStates.Instance.SetDoor(true);
                    this.JsonResponse(new { result = "E00" });
                }
                else
                    if (type.ToLower().Equals("lockcabinet"))
                {
                    // Mirror of releasecabinet: office mode is turned off, logged, and the door is
                    // locked through SetDoor(false).
                    ControllerStates.Instance.OfficeModeStateLog = true;
                    ControllerStates.Instance.OfficeModeState = false;
                    RACSEventDataBase.Instance.EDBAddEvent((int)RACSEventDataBase.EventType.DEV_OFFICE_STATE_OFF, ControllerStates.Instance.DTString(DateTime.Now), "", 0, "", (int)MainActivity.USER.ADMIN);
                    ControllerStates.Instance.SetDoor(false);
                    this.JsonResponse(new { result = "E00" });
                }
                else
                    if (type.ToLower().StartsWith("releasekey"))
                {
                    var keys = this.RequestFormDataDictionary().Keys.ToArray();
                    if (keys.Length > 0)
                    {
                        List<JsonCommand> BObj = JsonConvert.DeserializeObject<List<JsonCommand>>(keys[0]);

                        // Keeps the first non-zero SetKey code. For codes 0, 2 and 1 it ends at 2,
                        // and the reply is {"Result":"E02"}.
                        int firstError = 0;
                        foreach (JsonCommand ob in BObj)
                        {
                            int r = SetKey(true, ob.Argument1);
                            if (firstError == 0) firstError = r;
                        }
                        String res = " { \"Result\":\"E" + firstError.ToString("D2") + "\"}";
                        this.JsonResponse(res);
                    }
                    else
                    {
                        String res = " { \"Result\":\"ArgumentError\"}";
                        this.JsonResponse(res);
                    }


                }
                else
                    if (type.ToLower().StartsWith("lockkey"))
                {
                    var keys = this.RequestFormDataDictionary().Keys.ToArray();
                    if (keys.Length > 0)
                    {
                        List<JsonCommand> BObj = JsonConvert.DeserializeObject<List<JsonCommand>>(keys[0]);

                        int firstError = 0;
                        foreach (JsonCommand ob in BObj)
                        {
                            int r = SetKey(false, ob.Argument1);
                            if (firstError == 0) firstError = r;
                        }
                        String res = " { \"Result\":\"E" + firstError.ToString("D2") + "\"}";
                        this.JsonResponse(res);
                    }
                    else
                    {
                        String res = " { \"Result\":\"ArgumentError\"}";
                        this.JsonResponse(res);
                    }

                }
                else
                {
                    // Any type that matches none of the branches is reported back without changing
                    // anything.
                    String res = " { \"Result\":\"UnknownCommand\"}";
                    this.JsonResponse(res);
                }
                return true;
            }
            else
            {
                LoginActivity._serverlogin = false;
                this.JsonResponse(new { result = "LOGOUT" });
                return true;
            }
        }

        /// <summary>
        /// Looks up the fob by ID and queues open or close frames for each key slot holding it. It
        /// returns 0 when at least one slot matched, 1 when the fob exists but no slot matched, 2
        /// when no fob has that ID, and 3 when the ID is negative.
        /// </summary>
        private int SetKey(bool state, string ids)
        {
            int res = -1;
            long id = -1;
            // A failed TryParse sets id to 0, so non-numeric input is looked up as ID 0 and never
            // yields code 3.
            Int64.TryParse(ids, out id);
            if (id > -1)
            {
                RACSAccessDoorKeyFob fobx = LoginActivity._database.DBGetAccessDoorKeyFob(id);
                if (fobx != null)
                {
                    foreach (KeySlot rp in ControllerStates.Instance._slots)
                    {
                        // A slot matches when its CDI is longer than 15 characters and does not
                        // end in "/Z". The text from index 13 through the third-to-last character,
                        // with leading zeros trimmed, must equal FobValue; for a 20-character CDI,
                        // that is characters 13 to 17.
                        if (rp.CDI.Length > 15 && !rp.CDI.EndsWith("/Z") && rp.CDI.Substring(13, rp.CDI.Length - 15).TrimStart('0').Equals(fobx.FobValue))
                        {
                            if (state)
                            {
                                // The open event is logged before the frames are queued, with the
                                // slot's HumanId as the event detail.
                                RACSEventDataBase.Instance.EDBAddEvent((int)RACSEventDataBase.EventType.CONFIG_KEY_SLOT_OPEN, ControllerStates.Instance.DTString(DateTime.Now), rp.HumanId.ToString(), 0, "", (int)MainActivity.USER.ADMIN);
                                // Each action queues two frames in order: the slot command, then
                                // the matching LED command.
                                EPSOcomm.ValnerioFrameObj fob = new EPSOcomm.ValnerioFrameObj(rp.Id, rp.HumanId, 0x01, 0, Const485.VALNERIO485SVEnum("KeySlotOpen"));
                                // When the bus has raised its list-busy flag, waits one fixed 30
                                // ms and does not re-check before locking the list.
                                if (KeySlotBus.Instance.mFrameToSendListLock) System.Threading.Thread.Sleep(30);
                                lock (KeySlotBus.Instance.mFrameToSendList) KeySlotBus.Instance.mFrameToSendList.Add(fob);
                                fob = new EPSOcomm.ValnerioFrameObj(rp.Id, rp.HumanId, 0x01, 0, Const485.VALNERIO485SVEnum("KeySlotLedDisarmOn"));
                                if (KeySlotBus.Instance.mFrameToSendListLock) System.Threading.Thread.Sleep(30);
                                lock (KeySlotBus.Instance.mFrameToSendList) KeySlotBus.Instance.mFrameToSendList.Add(fob);
                                // Signals KeySlotBus that frames are waiting, only after both
                                // frames are in the list.
                                KeySlotBus.Instance.mFrameToSend = true;
                            }
                            else
                            {
                                RACSEventDataBase.Instance.EDBAddEvent((int)RACSEventDataBase.EventType.CONFIG_KEY_SLOT_CLOSE, ControllerStates.Instance.DTString(DateTime.Now), rp.HumanId.ToString(), 0, "", (int)MainActivity.USER.ADMIN);
                                EPSOcomm.ValnerioFrameObj fob1 = new EPSOcomm.ValnerioFrameObj(rp.Id, rp.HumanId, 0x01, 0, Const485.VALNERIO485SVEnum("KeySlotClose"));
                                if (KeySlotBus.Instance.mFrameToSendListLock) System.Threading.Thread.Sleep(30);
                                lock (KeySlotBus.Instance.mFrameToSendList) KeySlotBus.Instance.mFrameToSendList.Add(fob1);
                                fob1 = new EPSOcomm.ValnerioFrameObj(rp.Id, rp.HumanId, 0x01, 0, Const485.VALNERIO485SVEnum("KeySlotLedDisarmOff"));
                                if (KeySlotBus.Instance.mFrameToSendListLock) System.Threading.Thread.Sleep(30);
                                lock (KeySlotBus.Instance.mFrameToSendList) KeySlotBus.Instance.mFrameToSendList.Add(fob1);
                                KeySlotBus.Instance.mFrameToSend = true;
                            }
                            // Set inside the loop, so several slots holding the same fob all
                            // receive frames, and the code stays 0.
                            res = 0;
                        }
                    }
                    // Still -1 here means the fob record exists but no slot's CDI matched its
                    // value.
                    if (res == -1)
                    {
                        res = 1;
                    }
                }
                else
                {
                    // The ID was valid, but DBGetAccessDoorKeyFob returned null.
                    res = 2;
                }
            }
            else
            {
                // Reached only for a parsed negative number.
                res = 3;
            }
            return res;
        }
    }
}
