/*
 * Serves the credential list over HTTP and stores credentials posted back, both only inside the
 * shared login session kept in LoginActivity's static fields. Every handler first checks three
 * things: a login is active, under two minutes have passed since the last accepted request, and
 * the caller's address matches the logged-in client. Passing refreshes the timestamp; failing
 * clears the login flag and answers LOGOUT. GET joins each credential with the IDs of its rights
 * before serializing, and POST does the reverse, saving each credential and then its
 * credential-to-right links.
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
    public class CredentialController : WebApiController
    {
        /// <summary>
        /// Remote address of the caller, captured when the controller is built from the request
        /// context and compared with the logged-in client's address.
        /// </summary>
        IPAddress ip;

        public CredentialController(IHttpContext context)
        : base(context)
        {
            ip = context.Request.RemoteEndPoint.Address;
        }

        [WebApiHandler(Unosquare.Labs.EmbedIO.Constants.HttpVerbs.Get, "/api/credentials/*")]
        public bool GetHello(int nr)
        {
            // Minutes since the last accepted request. For example, 119 seconds gives about 1.98
            // and passes the check below, while 120 seconds gives 2.0 and fails it.
            double timeDiff = (DateTime.Now - LoginActivity._serverLoginTime).TotalMinutes;
            if (LoginActivity._serverlogin && timeDiff < 2.0 && ip.Equals(LoginActivity._serverClientIp))
            {
                // Refreshing the timestamp makes the two-minute limit slide, so it counts from the
                // last accepted request instead of from login.
                LoginActivity._serverLoginTime = DateTime.Now;
                List<RACSCredential> all = LoginActivity._database.DBGetCredentials();
                List<CredentialWithRight> allRules = new List<CredentialWithRight>();
                foreach (RACSCredential rule in all)
                {
                    List<long> ids = LoginActivity._database.DBGetRightsIdsByCredential(rule.ID);
                    // Fields not read from the stored credential are filled with fixed values: two
                    // empty strings, false, -1 and 0.
                    allRules.Add(new CredentialWithRight(rule.ID, rule.UserID, rule.Deleted, rule.Name, rule.ThreadLevel, rule.Master, ids, "", "", false, -1, 0));
                }
                string data = JsonConvert.SerializeObject(allRules);
                this.JsonResponse(data);
            }
            else
            {
                // Any failed check, including a request from another address, ends the shared
                // login for the logged-in client too.
                LoginActivity._serverlogin = false;
                this.JsonResponse(new { Content = "LOGOUT" });

            }
            return true;

        }

        [WebApiHandlerAttribute(Unosquare.Labs.EmbedIO.Constants.HttpVerbs.Post, "/api/credentials/")]
        public bool PostData(IHttpContext context)
        {
            double timeDiff = (DateTime.Now - LoginActivity._serverLoginTime).TotalMinutes;
            if (LoginActivity._serverlogin && timeDiff < 2.0 && ip.Equals(LoginActivity._serverClientIp))
            {
                LoginActivity._serverLoginTime = DateTime.Now;
                // Only the first form key is parsed as the JSON array; any other keys are ignored.
                var keys = this.RequestFormDataDictionary().Keys.ToArray();
                if (keys.Length > 0)
                {

                    List<CredentialWithRight> outcredentials = JsonConvert.DeserializeObject<List<CredentialWithRight>>(keys[0]);
                    List<long> ids = new List<long>();
                    foreach (var credential in outcredentials)
                    {
                        // The credential is saved before its right links are added. Only ID,
                        // UserID, Deleted, Name, ThreadLevel and Master come from the posted item.
                        LoginActivity._database.DBAddEditCredential(new RACSCredential(credential.ID, credential.UserID, credential.Deleted, credential.Name, credential.ThreadLevel, credential.Master, "", "", false, -1, 0));
                        foreach (var right in credential.Rights)
                        {
                            // Each right ID in the posted list gives one credential-to-right call,
                            // with the credential's ID as the first argument.
                            LoginActivity._database.DBAddEditCredential2Right(credential.ID, right);
                        }
                        ids.Add(credential.ID);
                    }
                    // ids receives one entry per posted item, so Accepted equals Received whenever
                    // the loop completes. For example, three posted credentials give Received 3
                    // and Accepted 3.
                    string res = " { \"Received\":" + outcredentials.Count + ",\"Accepted\":" + ids.Count + "}";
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
            // Marks every response from this controller as not cacheable, so clients fetch the
            // list again instead of reusing an old copy.
            this.NoCache();
        }
    }
}
