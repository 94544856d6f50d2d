/*
 * Serves and stores access-door key fobs under the shared login session held in LoginActivity's
 * static fields. Both handlers run the same gate: an active login, under two minutes since the
 * last accepted request, and a caller address equal to the logged-in one. Success slides the
 * window forward; failure clears the login and answers LOGOUT. GET returns the database's fob list
 * serialized as JSON, and POST saves each posted RACSAccessDoorKeyFob through an add-or-edit call
 * and reports how many it received.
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
    public class KeyFobController : WebApiController
    {
        /// <summary>
        /// Set once per request from the remote endpoint.
        /// </summary>
        IPAddress ip;

        public KeyFobController(IHttpContext context)
        : base(context)
        {
            ip = context.Request.RemoteEndPoint.Address;
        }


        [WebApiHandler(Unosquare.Labs.EmbedIO.Constants.HttpVerbs.Get, "/api/fobs/*")]
        public bool GetHello(int nr)
        {
            // A request exactly two minutes after the previous accepted one already fails, because
            // the comparison is strict.
            double timeDiff = (DateTime.Now - LoginActivity._serverLoginTime).TotalMinutes;
            if (LoginActivity._serverlogin && timeDiff < 2.0 && ip.Equals(LoginActivity._serverClientIp))
            {
                LoginActivity._serverLoginTime = DateTime.Now;
                string data = JsonConvert.SerializeObject(LoginActivity._database.DBGetAccessDoorKeyFobs());
                this.JsonResponse(data);
            }
            else
            {
                LoginActivity._serverlogin = false;
                this.JsonResponse(new { Content = "LOGOUT" });

            }
            return true;

        }

        [WebApiHandlerAttribute(Unosquare.Labs.EmbedIO.Constants.HttpVerbs.Post, "/api/fobs/")]
        public bool PostData(IHttpContext context)
        {
            double timeDiff = (DateTime.Now - LoginActivity._serverLoginTime).TotalMinutes;
            if (LoginActivity._serverlogin && timeDiff < 2.0 && ip.Equals(LoginActivity._serverClientIp))
            {
                LoginActivity._serverLoginTime = DateTime.Now;
                var keys = this.RequestFormDataDictionary().Keys.ToArray();
                if (keys.Length > 0)
                {

                    // The whole array comes from the first form key; extra keys are not read.
                    List<RACSAccessDoorKeyFob> inAccessDoorKeyFobs = JsonConvert.DeserializeObject<List<RACSAccessDoorKeyFob>>(keys[0]);
                    List<long> ids = new List<long>();
                    foreach (var fob in inAccessDoorKeyFobs)
                    {
                        // Objects are stored as deserialized, so every field the client sends
                        // reaches the add-or-edit call.
                        LoginActivity._database.DBAddEditAccessDoorKeyFob(fob);
                        ids.Add(fob.ID);
                    }
                    string res = " { \"Received\":" + inAccessDoorKeyFobs.Count + ",\"Accepted\":" + ids.Count + "}";
                    this.JsonResponse(res);
                }
                else
                {
                    // With no form keys nothing is stored and both counts are zero.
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
