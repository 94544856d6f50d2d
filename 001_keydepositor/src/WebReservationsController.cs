/*
 * Serves the reservations page and the calls that list, add, edit and delete key fob reservations.
 * Each data handler uses the same gate as the other web controllers: an address check through
 * HTTPservice, then a page token check, then a refresh of the static LoginActivity login time and
 * flag. Reservations, users and fobs all come from LoginActivity._database. Listing joins each
 * reservation's user and fob IDs to names, while add and edit reject a time range that overlaps
 * another reservation for the same fob. AddReservation stores whatever ID the form sends, and
 * GetReservationsNewID can supply one more than the current maximum.
 */
using System.Collections.Generic;
using System.Linq;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Constants;
using Unosquare.Labs.EmbedIO.Modules;
using System;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace keydepositor
{
    public class WebReservationsController : WebApiController
    {
        /// <summary>
        /// The caller's remote address, read once in the constructor and used for the access check
        /// and for recording a caller sent back to login.
        /// </summary>
        IPAddress ipAddress;

        public WebReservationsController(IHttpContext context) : base(context)
        {
            ipAddress = context.Request.RemoteEndPoint.Address;
        }

        [WebApiHandler(HttpVerbs.Get, "/reservations/*")]
        public async Task<bool> NavigateToReservations(WebServer server, HttpListenerContext context)
        {
            // Passing refreshes the login time and flag and serves the reservations page. Failing
            // clears the flag, stores this address and serves the login page under the same URL.
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                LoginActivity.webServerLoginTime = DateTime.Now;
                LoginActivity.webServerLogin = true;
                HTTPservice function = new HTTPservice();
                await function.navigateTo(this, "reservations.html", "reservations.js");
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
        /// A reservation with user and fob names added for display; the IDs are kept next to the
        /// names.
        /// </summary>
        public class CustomReservation
        {
            public long ReservationID { get; set; }
            public string FobName { get; set; }
            public long FobID { get; set; }
            public string UserName { get; set; }
            public long UserID { get; set; }
            public string RangeFrom { get; set; }
            public string RangeTo { get; set; }
            public long Level { get; set; }
        }

        [WebApiHandler(HttpVerbs.Post, "/GetReservations")]
        //načíta všetky rezervácie
        public async Task<bool> GetReservations()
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

                // All three lists are loaded in full on each request. Names are then found by
                // linear scans, so each reservation costs one pass over the users and one over the
                // fobs.
                List<RACSUser> listOfUsers = LoginActivity._database.DBGetUsers(); //I have to have userID and userName to be able to ID the user!!!
                List<RACSAccessDoorKeyFob> listOfFobs = LoginActivity._database.DBGetAccessDoorKeyFobs();
                List<RACSReservationKey> myReservations = LoginActivity._database.DBGetReservations();

                //Lets get the username and fob name

                string userName = "";
                string fobName = "";
                //lets create a hotovy list of reservatins, which has textnames instead of id
                List<CustomReservation> myReservationsCustom = new List<CustomReservation>(); //class to send to js

                //RACSReservationKey is the Key class
                //RACSAccessDoorKeyFob is fobname class

                foreach (RACSReservationKey rr in myReservations)
                {
                    // A user or fob ID that matches no entry shows as the text none instead of
                    // failing, for example a reservation whose UserId is not in listOfUsers.
                    userName = getUserName(rr.UserId, listOfUsers);
                    fobName = getFobName(rr.FobId, listOfFobs);

                    CustomReservation holder = new CustomReservation();
                    holder.ReservationID = rr.ID;
                    holder.UserName = userName;
                    holder.UserID = rr.UserId;
                    holder.FobName = fobName;
                    holder.FobID = rr.FobId;
                    holder.RangeFrom = rr.RangeFrom;
                    holder.RangeTo = rr.RangeTo;
                    holder.Level = rr.Level;
                    myReservationsCustom.Add(holder);
                }

                //here we retrieve the setting of max. reservation time
                string maxReservationTime = HTTPservice._customPreferences.MaxReservationTime.ToString();

                // Only the reservations are sent as a pre-encoded JSON string. The fob and user
                // lists go into the outer object as they are and are serialized as nested objects.
                string jsonConvertedReservation = JsonConvert.SerializeObject(myReservationsCustom);
                //get actual office mode state - write to browser if office mode is enabled or not to toggle buttons
                bool officeMode = HTTPservice._customPreferences.PrefOfficeMode;

                //here we need to send userlist, fobname, fobid
                await HttpContext.JsonResponseAsync(new { stringJSON = jsonConvertedReservation, stringFOB = listOfFobs, stringJSONusers = listOfUsers, maxReservationTime = maxReservationTime, serviceMode = HTTPservice.checkServiceFile(), statusText = ControllerStates.Instance.LoginState, officeMode = officeMode });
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

        [WebApiHandler(HttpVerbs.Post, "/AddReservation")]
        //dostane dictionary ktory je 6-slotovy
        //prida rezervaciu
        public async Task<bool> AddReservation()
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
                // Six fields are read by position: reservation ID, fob ID, user ID, start time,
                // end time and a flag. Fewer than six makes ElementAt throw, and non-numeric IDs
                // make Convert.ToInt64 throw.
                var key1 = dict.Keys.ElementAt(0);
                var key2 = dict.Keys.ElementAt(1);
                var key3 = dict.Keys.ElementAt(2);
                var key4 = dict.Keys.ElementAt(3);
                var key5 = dict.Keys.ElementAt(4);
                var key6 = dict.Keys.ElementAt(5);

                //parse the objects from string to original ones
                long idFromJs = Convert.ToInt64((string)dict[key1]);
                long fobIdFromJs = Convert.ToInt64((string)dict[key2]);
                long userIdFromJs = Convert.ToInt64((string)dict[key3]);
                string dateFromJs = (string)dict[key4];
                string someTextFromJs = (string)dict[key5];
                bool someBoolFromJs = Convert.ToBoolean((string)dict[key6]);

                // The flag becomes 1 for true and 0 for false and is passed as the last
                // constructor argument.
                long someBoolToLong = 0;
                if (someBoolFromJs)
                {
                    someBoolToLong = 1;
                }

                //lets check, if someone already owns this fob at this time

                bool fobCollision = false;
                // With a null list there is nothing to compare against, so the reservation is
                // added without its times ever being parsed.
                List<RACSReservationKey> listOfReservationsById = LoginActivity._database.DBGetReservationsByFobId(fobIdFromJs);
                if (listOfReservationsById != null)
                {
                    // Every range must match the yyyy.MM.dd HH:mm pattern exactly, four-digit year
                    // first and 24-hour time last; any other shape throws FormatException.
                    DateTime dateTimeFromJs = DateTime.ParseExact(dateFromJs, "yyyy.MM.dd HH:mm", System.Globalization.CultureInfo.CurrentCulture);
                    DateTime dateTimeTo = DateTime.ParseExact(someTextFromJs, "yyyy.MM.dd HH:mm", System.Globalization.CultureInfo.CurrentCulture);
                    foreach (RACSReservationKey re in listOfReservationsById)
                    {
                        DateTime dateTimeFromRe = DateTime.ParseExact(re.RangeFrom, "yyyy.MM.dd HH:mm", System.Globalization.CultureInfo.CurrentCulture);
                        DateTime dateTimeToRe = DateTime.ParseExact(re.RangeTo, "yyyy.MM.dd HH:mm", System.Globalization.CultureInfo.CurrentCulture);
                        // Two ranges overlap when each starts no later than the other ends, and
                        // the test is inclusive. A stored 10:00 to 12:00 and a new 12:00 to 13:00
                        // on the same day collide, while a new 12:01 to 13:00 does not.
                        if (dateTimeFromRe <= dateTimeTo && dateTimeFromJs <= dateTimeToRe)
                        {
                            fobCollision = true;
                        }

                        if (dateTimeFromRe <= dateTimeTo && dateTimeTo <= dateTimeToRe)
                        {
                            fobCollision = true;
                        }
                    }
                }

                // If any overlap was found, nothing is written and the client is told EXISTS.
                if (!fobCollision)
                {
                    RACSReservationKey newUser = new RACSReservationKey(idFromJs, (int)userIdFromJs, dateFromJs, someTextFromJs, fobIdFromJs, (int)someBoolToLong);
                    LoginActivity._database.DBAddReservation(newUser);
                    await HttpContext.JsonResponseAsync(new { operation = "ADDED" });

                }
                else
                {
                    await HttpContext.JsonResponseAsync(new { operation = "EXISTS" });
                }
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


        [WebApiHandler(HttpVerbs.Post, "/EditReservation")]
        //dostane dictionary ktory je 6-slotovy
        //editne
        public async Task<bool> EditReservation()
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
                // The same six positional fields as AddReservation, with the first one identifying
                // the reservation being edited.
                var key1 = dict.Keys.ElementAt(0);
                var key2 = dict.Keys.ElementAt(1);
                var key3 = dict.Keys.ElementAt(2);
                var key4 = dict.Keys.ElementAt(3);
                var key5 = dict.Keys.ElementAt(4);
                var key6 = dict.Keys.ElementAt(5);

                //parse the objects from string to original ones
                long idFromJs = Convert.ToInt64((string)dict[key1]);
                long fobIdFromJs = Convert.ToInt64((string)dict[key2]);
                long userIdFromJs = Convert.ToInt64((string)dict[key3]);
                string dateFromJs = (string)dict[key4];
                string someTextFromJs = (string)dict[key5];
                bool someBoolFromJs = Convert.ToBoolean((string)dict[key6]);

                long someBoolToLong = 0;
                if (someBoolFromJs)
                {
                    someBoolToLong = 1;
                }

                //lets check, if someone already owns this fob at this time
                bool fobCollision = false;
                List<RACSReservationKey> listOfReservationsById = LoginActivity._database.DBGetReservationsByFobId(fobIdFromJs);
                if (listOfReservationsById != null)
                {
                    DateTime dateTimeFromJs = DateTime.ParseExact(dateFromJs, "yyyy.MM.dd HH:mm", System.Globalization.CultureInfo.CurrentCulture);
                    DateTime dateTimeTo = DateTime.ParseExact(someTextFromJs, "yyyy.MM.dd HH:mm", System.Globalization.CultureInfo.CurrentCulture);
                    // The reservation being edited is skipped by ID so that it never collides with
                    // its own stored range. Moving it from 10:00 to 12:00 to 11:00 to 13:00
                    // therefore succeeds when no other reservation for this fob overlaps.
                    foreach (RACSReservationKey re in listOfReservationsById.Where(r => r.ID != idFromJs))
                    {
                        DateTime dateTimeFromRe = DateTime.ParseExact(re.RangeFrom, "yyyy.MM.dd HH:mm", System.Globalization.CultureInfo.CurrentCulture);
                        DateTime dateTimeToRe = DateTime.ParseExact(re.RangeTo, "yyyy.MM.dd HH:mm", System.Globalization.CultureInfo.CurrentCulture);
                        // Unlike AddReservation, an overlap with a reservation held by the same
                        // user is allowed here; only another user's overlapping booking counts as
                        // a collision.
                        if (dateTimeFromRe <= dateTimeTo && dateTimeFromJs <= dateTimeToRe && (re.UserId!=userIdFromJs))
                        {
                            fobCollision = true;
                        }

                        if (dateTimeFromRe <= dateTimeTo && dateTimeTo <= dateTimeToRe && (re.UserId!=userIdFromJs))
                        {
                            fobCollision = true;
                        }
                    }
                }

                if (!fobCollision)
                {
                    RACSReservationKey newUser = new RACSReservationKey(idFromJs, (int)userIdFromJs, dateFromJs, someTextFromJs, fobIdFromJs, (int)someBoolToLong);
                    // The record passed on is built entirely from the form values, including the
                    // user and the fob.
                    LoginActivity._database.DBEditReservation(newUser);
                    await HttpContext.JsonResponseAsync(new { operation = "EDITED" });

                }
                else
                {
                    await HttpContext.JsonResponseAsync(new { operation = "EXISTS" });
                }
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

        [WebApiHandler(HttpVerbs.Post, "/DeleteReservation")]
        //dostane dictionary ktory je 1-slotovy
        //vymaze
        public async Task<bool> DeleteReservation()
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
                // Only the first field is read, as the reservation ID. The reply is DELETED
                // whenever DBDelReservation returns without throwing.
                var key1 = dict.Keys.ElementAt(0);


                //parse the objects from string to original ones
                long idFromJs = Convert.ToInt64((string)dict[key1]);
                LoginActivity._database.DBDelReservation(idFromJs);

                await HttpContext.JsonResponseAsync(new { operation = "DELETED" });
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

        [WebApiHandler(HttpVerbs.Post, "/GetReservationsNewID")]
        //načíta ID aj ďalšieho záznamu pre novy zapis
        public async Task<bool> GetReservationsNewID()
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

                // Returns one more than the maximum reported by DBGetReservationKeyMaxId, so 41
                // becomes 42. The value is only computed, not stored, so two calls made before any
                // add return the same number.
                long maxIdInUsers = LoginActivity._database.DBGetReservationKeyMaxId() + 1;
                await HttpContext.JsonResponseAsync(new { id = maxIdInUsers });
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

        [WebApiHandler(HttpVerbs.Post, "/ToggleOfficeModeReservations")]
        public async Task<bool> ToggleOfficeMode()
        {
            HTTPservice function = new HTTPservice();
            // The toggle is delegated with the caller's address; this handler makes no address or
            // token check itself.
            await function.toggleOfficeMode(this, ipAddress);
            return true;
        }
        /// <summary>
        /// A linear search that returns the name of the last user with a matching ID, or none when
        /// the list is null or nothing matches.
        /// </summary>
        private string getUserName(long id, List<RACSUser> listOfUsers)
        {
            string holder = "none";
            if (listOfUsers != null)
            {
                foreach (RACSUser user in listOfUsers)
                {
                    if (user.ID == id)
                    {
                        holder = user.Name;
                    }
                }
            }
            return holder;
        }

        /// <summary>
        /// The same lookup for fobs: the last match wins, and none is returned when the list is
        /// null or nothing matches.
        /// </summary>
        private string getFobName(long id, List<RACSAccessDoorKeyFob> listOfFobs)
        {
            string holder = "none";
            if (listOfFobs != null)
            {
                foreach (RACSAccessDoorKeyFob fob in listOfFobs)
                {
                    if (fob.ID == id)
                    {
                        holder = fob.Name;
                    }
                }
            }
            return holder;
        }


        /// <summary>
        /// Marks every response from this controller as not cacheable, so the page always receives
        /// current reservation data.
        /// </summary>
        public override void SetDefaultHeaders()
        {
            HttpContext.NoCache();
        }
    }
}
