/*
 * Serves access rules with the IDs of the rights attached to each one, and stores posted rules the
 * same way, under the session gate shared by these controllers. The gate passes only for an active
 * login, under two minutes since the previous accepted request, and the logged-in client's
 * address. Passing refreshes the timestamp; failing clears the login and returns LOGOUT. GET pairs
 * every RACSRules row with its right IDs as RulesWithRight, and POST saves each rule before
 * writing its rule-to-right links.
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
    public class RuleController : WebApiController
    {
        /// <summary>
        /// Remote address, read once when the controller is constructed.
        /// </summary>
        IPAddress ip;

        public RuleController(IHttpContext context)
        : base(context)
        {
            ip = context.Request.RemoteEndPoint.Address;
        }

        [WebApiHandler(Unosquare.Labs.EmbedIO.Constants.HttpVerbs.Get, "/api/rules/*")]
        public bool GetRules(int nr)
        {
            double timeDiff = (DateTime.Now - LoginActivity._serverLoginTime).TotalMinutes;
            if (LoginActivity._serverlogin && timeDiff < 2.0 && ip.Equals(LoginActivity._serverClientIp))
            {
                LoginActivity._serverLoginTime = DateTime.Now;
                List<RACSRules> all = LoginActivity._database.DBGetRules();
                List<RulesWithRight> allRules = new List<RulesWithRight>();
                foreach (RACSRules rule in all)
                {
                    // Right IDs are fetched per rule, one query each.
                    List<long> ids = LoginActivity._database.DBGetRightsIdsByRules(rule.ID);
                    // Positive, Schedule and Location come straight from the stored rule; the
                    // trailing false is fixed.
                    allRules.Add(new RulesWithRight(rule.ID, rule.Name, rule.Positive, rule.Schedule, rule.Location, ids, false));
                }
                string data = JsonConvert.SerializeObject(allRules);
                this.JsonResponse(data);
            }
            else
            {
                LoginActivity._serverlogin = false;
                this.JsonResponse(new { Content = "LOGOUT" });

            }
            return true;

        }

        [WebApiHandlerAttribute(Unosquare.Labs.EmbedIO.Constants.HttpVerbs.Post, "/api/rules/")]
        public bool PostData(IHttpContext context)
        {
            double timeDiff = (DateTime.Now - LoginActivity._serverLoginTime).TotalMinutes;
            if (LoginActivity._serverlogin && timeDiff < 2.0 && ip.Equals(LoginActivity._serverClientIp))
            {
                LoginActivity._serverLoginTime = DateTime.Now;
                var keys = this.RequestFormDataDictionary().Keys.ToArray();
                if (keys.Length > 0)
                {

                    List<RulesWithRight> outRules = JsonConvert.DeserializeObject<List<RulesWithRight>>(keys[0]);
                    List<long> ids = new List<long>();
                    foreach (var rule in outRules)
                    {
                        // Only ID, Name, Positive, Schedule and Location are taken from the posted
                        // rule; the last argument is always false.
                        LoginActivity._database.DBAddEditRule(new RACSRules(rule.ID, rule.Name, rule.Positive, rule.Schedule, rule.Location, false));
                        foreach (var right in rule.Rights)
                        {
                            // The right ID comes first and the rule ID second, the reverse of the
                            // link calls in the credential and right controllers.
                            LoginActivity._database.DBAddEditRight2Rule(right, rule.ID);
                        }
                        ids.Add(rule.ID);
                    }
                    // For example, two posted rules give Received 2 and Accepted 2, since ids
                    // grows once per rule.
                    string res = " { \"Received\":" + outRules.Count + ",\"Accepted\":" + ids.Count + "}";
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
