/*
 * Exposes factors through the same session-guarded GET and POST pair used by the other
 * controllers. A request passes only while a login is active, under two minutes have passed since
 * the last accepted request, and the caller's address equals the logged-in client's. GET
 * serializes the database's factor list unchanged, and POST deserializes an array of RACSFactor
 * and hands each one to the database as is.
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
    public class FactorController : WebApiController
    {
        /// <summary>
        /// Caller's address from the request's remote endpoint, compared with
        /// LoginActivity._serverClientIp on every call.
        /// </summary>
        IPAddress ip;

        public FactorController(IHttpContext context)
        : base(context)
        {
            ip = context.Request.RemoteEndPoint.Address;
        }

        [WebApiHandler(Unosquare.Labs.EmbedIO.Constants.HttpVerbs.Get, "/api/factors/*")]
        public bool GetHello(int nr)
        {
            double timeDiff = (DateTime.Now - LoginActivity._serverLoginTime).TotalMinutes;
            if (LoginActivity._serverlogin && timeDiff < 2.0 && ip.Equals(LoginActivity._serverClientIp))
            {
                // Each accepted request restarts the two-minute window.
                LoginActivity._serverLoginTime = DateTime.Now;
                string data = JsonConvert.SerializeObject(LoginActivity._database.DBGetFactors());
                this.JsonResponse(data);
            }
            else
            {
                // Clearing the flag makes later requests fail while it stays false, even when they
                // come from the logged-in address.
                LoginActivity._serverlogin = false;
                this.JsonResponse(new { Content = "LOGOUT" });

            }
            return true;

        }

        [WebApiHandlerAttribute(Unosquare.Labs.EmbedIO.Constants.HttpVerbs.Post, "/api/factors/")]
        public bool PostData(IHttpContext context)
        {
            double timeDiff = (DateTime.Now - LoginActivity._serverLoginTime).TotalMinutes;
            if (LoginActivity._serverlogin && timeDiff < 2.0 && ip.Equals(LoginActivity._serverClientIp))
            {
                LoginActivity._serverLoginTime = DateTime.Now;

                var keys = this.RequestFormDataDictionary().Keys.ToArray();
                if (keys.Length > 0)
                {

                    // The first form key carries the JSON array; a body with no keys gets zero
                    // counts instead.
                    List<RACSFactor> outfactors = JsonConvert.DeserializeObject<List<RACSFactor>>(keys[0]);
                    List<long> ids = new List<long>();
                    foreach (var fob in outfactors)
                    {
                        // Each factor is passed to DBAddFactor whole, with no field mapping.
                        LoginActivity._database.DBAddFactor(fob);
                        ids.Add(fob.ID);
                    }
                    // Both counts come from lists that grow together, one entry per posted factor.
                    string res = " { \"Received\":" + outfactors.Count + ",\"Accepted\":" + ids.Count + "}";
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
