/*
 * Serves a key-status web page and its data over EmbedIO, gating each request on the caller's IP
 * address as captured when the controller is built. The GET route returns either the key-status
 * page or the login page depending on HTTPservice.shouldNavigateToHTML, and updates the shared
 * LoginActivity login flag and time to match. The POST data route also requires matching tokens,
 * then gathers slots, fobs, users, reservations and preferences from ControllerStates, the
 * database and HTTPservice into one JSON reply. Office-mode toggling is handed to HTTPservice
 * along with the same IP.
 */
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
    public class WebKeyStatusController : WebApiController
    {
        private IPAddress ipAddress;
        public WebKeyStatusController(IHttpContext context) : base(context)
        {           
            // The address is read once per controller instance and is used for every IP check in
            // its handlers.
            this.ipAddress = context.Request.RemoteEndPoint.Address;
        }
        
        [WebApiHandler(HttpVerbs.Get, "/keyStatus/*")]
        public async Task<bool> NavigateToReservations(WebServer server, HttpListenerContext context)
        {
            // Passing this check refreshes the shared login time and flag. Failing it clears the
            // flag and stores the caller's IP in LoginActivity before the login page is served.
            if (HTTPservice.shouldNavigateToHTML(ipAddress)) { 
                LoginActivity.webServerLoginTime = DateTime.Now;
                LoginActivity.webServerLogin = true;
                HTTPservice httpService = new HTTPservice();
                await httpService.navigateTo(this, "keyStatus.html", "keyStatus.js");
                return true;
            }
            else
            {
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                HTTPservice httpService = new HTTPservice();
                await httpService.navigateTo(this, "login.html", "login.js");
                return true;
            }
        }
        [WebApiHandler(HttpVerbs.Post, "/GetKeyStatus")]
        public async Task<bool> GetKeyStatus()
        {
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                // Here the IP check has passed but the tokens differ, so only the unauthorized
                // message is sent and the login state is left unchanged.
                if (!HTTPservice.compareTokens(this)) 
                {
                    await HTTPservice.setUnauthMessage(this);
                    return true;
                }

                LoginActivity.webServerLoginTime = DateTime.Now;
                LoginActivity.webServerLogin = true;
                // Each collection is serialized into its own JSON string, so the reply carries
                // these as string fields that the client must parse a second time.
                var jsonAllSlots = ControllerStates.Instance._slots;
                var jsonSlotsStatus = Newtonsoft.Json.JsonConvert.SerializeObject(jsonAllSlots);
                List<RACSAccessDoorKeyFob> lstFobs = LoginActivity._database.DBGetAccessDoorKeyFobs();
                var jsonFobsList = Newtonsoft.Json.JsonConvert.SerializeObject(lstFobs);
                var jsonUserStatus = Newtonsoft.Json.JsonConvert.SerializeObject(ControllerStates.Instance._KeyUser);

                var lstUsers = new List<RACSCredential>(); 
                var lstFullCreds = LoginActivity._database.DBGetCredentials();
                var lstLiveCreds = LoginActivity._database.DBGetCredentialsNoDel();

                // Walks the full credential list and looks up each ID in the second list. Where
                // there is no match, FirstOrDefault adds null, so lstUsers keeps the length and
                // order of lstFullCreds.
                foreach (var credential in lstFullCreds)
                {
                    var liveCredential = lstLiveCreds.FirstOrDefault(c => c.ID == credential.ID);
                    lstUsers.Add(liveCredential);
                }

                var jsonUsersList = Newtonsoft.Json.JsonConvert.SerializeObject(lstUsers);
                List<Fobs> lstSlotsForFob = new List<Fobs>(); 
                var lstReservations = new List<RACSReservationKey>(); 
                foreach (var fob in lstFobs)
                {
                    foreach (var item in jsonAllSlots)
                    {
                        // The length check leaves at least one character for the substring below:
                        // for a 16-character CDI, Substring(13, 16 - 2 - 13) takes 1 character.
                        // CDIs ending in "/Z" are skipped.
                        if (item.CDI.Length > 15 && !item.CDI.EndsWith("/Z"))
                        {
                            // Drops the first 13 and the last 2 characters and strips leading
                            // zeros so the value can be compared to FobValue as an exact string. A
                            // 20-character CDI yields the 5 characters at positions 13 to 17.
                            var chipnumber = item.CDI.Substring(13, item.CDI.Length -2 - 13).TrimStart('0');
                            if (chipnumber.Equals(fob.FobValue))
                            {
                                // A fob that matches several slots adds one entry per slot.
                                lstSlotsForFob.Add(new Fobs(item.Id, item.HumanId, fob.Name, fob.ID, fob.ZoneId,
                                    fob.FobStatus, fob.Accompaniment, fob.AuthMode, fob.Comment, fob.Group,
                                                            fob.ExternalAuth));
                            }
                        }
                    }
                    // Each returned ID costs a separate database read, and a reservation is added
                    // once for every fob it is listed under.
                    var reservationIdList = FobReserved(fob.ID);
                    if (reservationIdList.Count > 0)
                    {
                        for(var w = 0; w < reservationIdList.Count; w++) { 
                            var reservation = LoginActivity._database.DBGetReservation(reservationIdList[w]);
                            lstReservations.Add(reservation);
                        }
                    }
                }
                var jsonReservationStatus = Newtonsoft.Json.JsonConvert.SerializeObject(lstReservations);
                var jsonSpecialSlotStatus = Newtonsoft.Json.JsonConvert.SerializeObject(lstSlotsForFob);

                var serviceFileExists = HTTPservice.checkServiceFile();

                var officeMode = HTTPservice._customPreferences.PrefOfficeMode;

                // The JSON keys under Selection come from the variable and member names, so
                // renaming any of them changes what the client receives.
                await this.JsonResponseAsync(new
                {
                    Selection = new
                    {
                        jsonSlotsStatus,
                        jsonFobsList,
                        jsonUserStatus,
                        jsonUsersList,
                        jsonSpecialSlotStatus,
                        jsonReservationStatus,
                        serviceFileExists,                        
                        ControllerStates.Instance.LoginState,
                        officeMode,
                        ControllerStates.Instance.PersonalDeposit
                    }
                });
                return true;
            }
            else
            {
                // API callers get an error object rather than the login page. As in the GET route,
                // the login flag is cleared and the IP is recorded.
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                await this.JsonResponseAsync(new
                {
                    Selection = new
                    {
                        Error = "LOGOUT"
                    }
                }); ;
                return true;
            }
        }

        [WebApiHandler(HttpVerbs.Post, "/ToggleOfficeModeKeyStatus")]
        public async Task<bool> ToggleOfficeMode()
        {
            HTTPservice httpService = new HTTPservice();
            // This handler makes no IP or token check of its own before the call and passes the
            // captured client IP on.
            await httpService.toggleOfficeMode(this, ipAddress);
            return true;
        }

        private List<long> FobReserved(long FobId)
        {
            var lstReservationIds = new List<long>(); 
            // dt keeps its seconds and bounds the end of a range, while the truncated copy plus
            // two days bounds the start. At 10:30:45 on the 1st, a reservation from 10:30 on the
            // 3rd is listed and one from 10:31 on the 3rd is not. One ending at 10:30 on the 1st
            // is also dropped, because its end is before 10:30:45.
            var dt = DateTime.Now;
            // truncate to the minute
            var dtControl = DateTime.ParseExact(dt.ToString("yyyy.MM.dd HH:mm"), "yyyy.MM.dd HH:mm", System.Globalization.CultureInfo.CurrentCulture);

            // Allow 2 days in advance
            dtControl = dtControl.AddDays(2);
            var lstReservationKeys = LoginActivity._database.DBGetReservationsByFobId(FobId);
            foreach (var reservation in lstReservationKeys)
            {
                DateTime from = DateTime.ParseExact(reservation.RangeFrom, "yyyy.MM.dd HH:mm", System.Globalization.CultureInfo.CurrentCulture);
                DateTime to = DateTime.ParseExact(reservation.RangeTo, "yyyy.MM.dd HH:mm", System.Globalization.CultureInfo.CurrentCulture);

                // Any reservation starting within the next two days and not yet ended is listed,
                // including ones already under way. ParseExact throws if a stored range
                // does not match the pattern.
                if (from <= dtControl && to > dt)
                {
                    lstReservationIds.Add(reservation.ID);
                }
            }

            return lstReservationIds;
        }

        /// <summary>
        /// Sends no-cache headers on every response from this controller, so the browser fetches
        /// key status again rather than reusing a stored copy.
        /// </summary>
        public override void SetDefaultHeaders()
        {
            this.NoCache();
        }
    }

}
