/*
 * Serves the user list and stores posted users, guarded by the same session rule as the other
 * controllers: an active login, under two minutes since the last accepted request, and a caller
 * address equal to the logged-in client's. A passing request refreshes the shared timestamp; a
 * failing one clears the login flag and gets LOGOUT. GET serializes DBGetUsers unchanged, and POST
 * hands each deserialized RACSUser to an add-or-edit call.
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
    public class UserController : WebApiController
    {
        /// <summary>
        /// Caller's address, set from the request's remote endpoint.
        /// </summary>
        IPAddress ip;

        public UserController(IHttpContext context)
        : base(context)
        {
            ip = context.Request.RemoteEndPoint.Address;
        }

        [WebApiHandler(Unosquare.Labs.EmbedIO.Constants.HttpVerbs.Get, "/api/users/*")]
        public bool GetHello(int nr)
        {
            double timeDiff = (DateTime.Now - LoginActivity._serverLoginTime).TotalMinutes;
            if (LoginActivity._serverlogin && timeDiff < 2.0 && ip.Equals(LoginActivity._serverClientIp))
            {
                LoginActivity._serverLoginTime = DateTime.Now;
                string data = JsonConvert.SerializeObject(LoginActivity._database.DBGetUsers());
                this.JsonResponse(data);
            }
            else
            {
                // From here every later request fails until the login flag is set again elsewhere.
                LoginActivity._serverlogin = false;
                this.JsonResponse(new { Content = "LOGOUT" });

            }
            return true;

        }


        [WebApiHandlerAttribute(Unosquare.Labs.EmbedIO.Constants.HttpVerbs.Post, "/api/users/")]
        public bool PostData(IHttpContext context)
        {
            double timeDiff = (DateTime.Now - LoginActivity._serverLoginTime).TotalMinutes;
            if (LoginActivity._serverlogin && timeDiff < 2.0 && ip.Equals(LoginActivity._serverClientIp))
            {
                LoginActivity._serverLoginTime = DateTime.Now;
                var keys = this.RequestFormDataDictionary().Keys.ToArray();
                if (keys.Length > 0)
                {

                    // Users arrive as a JSON array in the first form key.
                    List<RACSUser> outusers = JsonConvert.DeserializeObject<List<RACSUser>>(keys[0]);
                    List<long> ids = new List<long>();
                    foreach (var fob in outusers)
                    {
                        // Each user object goes to the database whole, with no field mapping.
                        LoginActivity._database.DBAddEditUser(fob);
                        ids.Add(fob.ID);
                    }
                    string res = " { \"Received\":" + outusers.Count + ",\"Accepted\":" + ids.Count + "}";
                    this.JsonResponse(res);
                }
                else
                {
                    // An empty form stores nothing and reports zero for both counts.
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
