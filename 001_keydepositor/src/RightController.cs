/*
 * Serves rights together with the IDs of the functions each one grants, and saves that same shape
 * when it is posted back, all behind the shared LoginActivity session. A request is served only
 * while a login is active, under two minutes have passed since the last accepted request, and the
 * caller's address matches the logged-in client. Otherwise the login flag is cleared and LOGOUT is
 * returned. GET builds one RightWithFunction per stored right, and POST splits each one back into
 * a right record plus right-to-function links.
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
    public class RightController : WebApiController
    {
        /// <summary>
        /// Caller address, compared with LoginActivity._serverClientIp.
        /// </summary>
        IPAddress ip;

        public RightController(IHttpContext context)
        : base(context)
        {
            ip = context.Request.RemoteEndPoint.Address;
        }

        [WebApiHandler(Unosquare.Labs.EmbedIO.Constants.HttpVerbs.Get, "/api/rights/*")]
        public bool GetHello(int nr)
        {
            double timeDiff = (DateTime.Now - LoginActivity._serverLoginTime).TotalMinutes;
            if (LoginActivity._serverlogin && timeDiff < 2.0 && ip.Equals(LoginActivity._serverClientIp))
            {
                LoginActivity._serverLoginTime = DateTime.Now;
                List<RACSRights> all = LoginActivity._database.DBGetRights();
                List<RightWithFunction> allrights = new List<RightWithFunction>();
                foreach (RACSRights right in all)
                {
                    // One database call per right fetches its function IDs, so a list of n rights
                    // takes n+1 queries.
                    List<long> ids = LoginActivity._database.DBGetFunctionsIdsByRights(right.ID);
                    // The All flag is copied from the stored right; the two empty strings and
                    // false are fixed.
                    allrights.Add(new RightWithFunction(right.ID, right.Name, right.Enable, ids, "", "", false, right.All));
                }
                string data = JsonConvert.SerializeObject(allrights);
                this.JsonResponse(data);
            }
            else
            {
                LoginActivity._serverlogin = false;
                this.JsonResponse(new { Content = "LOGOUT" });

            }
            return true;

        }

        [WebApiHandlerAttribute(Unosquare.Labs.EmbedIO.Constants.HttpVerbs.Post, "/api/rights/")]
        public bool PostData(IHttpContext context)
        {
            double timeDiff = (DateTime.Now - LoginActivity._serverLoginTime).TotalMinutes;
            if (LoginActivity._serverlogin && timeDiff < 2.0 && ip.Equals(LoginActivity._serverClientIp))
            {
                LoginActivity._serverLoginTime = DateTime.Now;
                var keys = this.RequestFormDataDictionary().Keys.ToArray();
                if (keys.Length > 0)
                {

                    List<RightWithFunction> outrights = JsonConvert.DeserializeObject<List<RightWithFunction>>(keys[0]);
                    List<long> ids = new List<long>();
                    foreach (var right in outrights)
                    {
                        // Only ID, Name and Enable come from the posted item. The last two
                        // constructor arguments are both fixed at false rather than read from the
                        // posted right.
                        LoginActivity._database.DBAddEditRight(new RACSRights(right.ID, right.Name, right.Enable, "", "", false, false));
                        foreach (var function in right.Functions)
                        {
                            // The right is saved first, then one link per function ID, with the
                            // right's ID as the first argument.
                            LoginActivity._database.DBAddEditRight2Function(right.ID, function);
                        }
                        ids.Add(right.ID);
                    }
                    // Accepted always matches Received here, because every pass of the loop adds
                    // one ID.
                    string res = " { \"Received\":" + outrights.Count + ",\"Accepted\":" + ids.Count + "}";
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
