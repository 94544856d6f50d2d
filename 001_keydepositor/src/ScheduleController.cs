/*
 * Serves schedules with their full time ranges and replaces them from posted data, inside the
 * shared login session held in LoginActivity. Requests pass only while a login is active, within
 * two minutes of the previous accepted request, and from the logged-in client's address. Success
 * refreshes the timestamp; failure clears the login and answers LOGOUT. Unlike the other
 * controllers, GET embeds whole RACSScheduleRange objects rather than IDs, and POST deletes a
 * schedule's stored ranges before adding the posted ones, so the posted list becomes the complete
 * set.
 */
using System;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Modules;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace keydepositor
{
    public class ScheduleController : WebApiController
    {
        /// <summary>
        /// Caller address, captured at construction.
        /// </summary>
        IPAddress ip;

        public ScheduleController(IHttpContext context)
        : base(context)
        {
            ip = context.Request.RemoteEndPoint.Address;
        }

        [WebApiHandler(Unosquare.Labs.EmbedIO.Constants.HttpVerbs.Get, "/api/schedules/*")]
        public bool GetHello(int nr)
        {
            double timeDiff = (DateTime.Now - LoginActivity._serverLoginTime).TotalMinutes;
            if (LoginActivity._serverlogin && timeDiff < 2.0 && ip.Equals(LoginActivity._serverClientIp))
            {
                LoginActivity._serverLoginTime = DateTime.Now;
                List<RACSSchedule> allSchedules = LoginActivity._database.DBGetSchedules();
                List<ScheduleWithRanges> allRanges = new List<ScheduleWithRanges>();
                foreach (RACSSchedule schedule in allSchedules)
                {
                    List<RACSScheduleRange> ranges = new List<RACSScheduleRange>();
                    // Range IDs for the schedule are fetched first, then each range is loaded by
                    // ID, so a schedule with r ranges costs r+1 calls.
                    List<long> ids = LoginActivity._database.DBgetScheduleRangeByScheduleId(schedule.ID);
                    foreach (var id in ids)
                    {
                        ranges.Add(LoginActivity._database.DBgetScheduleRange(id));
                    }
                    // Name and Always come from the stored schedule; the empty strings and false
                    // are fixed.
                    allRanges.Add(new ScheduleWithRanges(schedule.ID, schedule.Name, schedule.Always, ranges, "", "", false));
                }
                string data = JsonConvert.SerializeObject(allRanges);
                this.JsonResponse(data);
            }
            else
            {
                LoginActivity._serverlogin = false;
                this.JsonResponse(new { Content = "LOGOUT" });

            }
            return true;

        }

        [WebApiHandlerAttribute(Unosquare.Labs.EmbedIO.Constants.HttpVerbs.Post, "/api/schedules/")]
        public bool PostData(IHttpContext context, string id)
        {
            double timeDiff = (DateTime.Now - LoginActivity._serverLoginTime).TotalMinutes;
            if (LoginActivity._serverlogin && timeDiff < 2.0 && ip.Equals(LoginActivity._serverClientIp))
            {
                LoginActivity._serverLoginTime = DateTime.Now;
                var keys = this.RequestFormDataDictionary().Keys.ToArray();
                if (keys.Length > 0)
                {

                    List<ScheduleWithRanges> outSchedule = JsonConvert.DeserializeObject<List<ScheduleWithRanges>>(keys[0]);
                    List<long> ids = new List<long>();
                    foreach (var schedule in outSchedule)
                    {
                        // The schedule row is saved before its ranges are touched.
                        LoginActivity._database.DBAddEditSchedule(new RACSSchedule(schedule.ID, schedule.Name, schedule.Always, "", "", false));
                        // Removing every stored range first makes the post a replacement: a
                        // schedule posted with an empty range list ends up with no ranges.
                        LoginActivity._database.DBDelScheduleRangebyScheduleID(schedule.ID);
                        foreach (var range in schedule.Ranges)
                        {
                            // Each range is added as deserialized, without this loop setting any
                            // of its fields.
                            LoginActivity._database.DBAddScheduleRange(range);
                        }
                        ids.Add(schedule.ID);
                    }
                    // The counts report schedules, not ranges.
                    string res = " { \"Received\":" + outSchedule.Count + ",\"Accepted\":" + ids.Count + "}";
                    this.JsonResponse(res);
                }
                else
                {
                    string res = " { \"Received\":0,\"Accepted\":0}";

                    this.JsonResponse(res);
                }
            }
            else
            {
                LoginActivity._serverlogin = false;
                this.JsonResponse(new { Content = "LOGOUT" });
            }
            return true;

        }
        public override void SetDefaultHeaders()
        {
            this.NoCache();
        }
    }

}
