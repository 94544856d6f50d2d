using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Constants;
using Unosquare.Labs.EmbedIO.Modules;

namespace keydepositor
{
    /// <summary>
    /// Web API for the users and their credentials. A user added here gets a credential with its own
    /// id, which carries the master flag and the rights. Every handler checks the client address and
    /// the session token as the other pages do.
    /// </summary>
    public class WebUsersController : WebApiController
    {
        IPAddress ipAddress;

        public WebUsersController(IHttpContext context) : base(context)
        {
            ipAddress = context.Request.RemoteEndPoint.Address;
        }

        /// <summary>
        /// Runs the action for a signed-in client with a valid token; otherwise answers as the other
        /// pages do (session expired, or LOGOUT with the client address recorded).
        /// </summary>
        public static async Task<bool> Checked(IHttpContext context, IPAddress ipAddress, Func<Task> action)
        {
            if (HTTPservice.shouldNavigateToHTML(ipAddress))
            {
                if (HTTPservice.compareTokens(context))
                {
                    LoginActivity.webServerLoginTime = DateTime.Now;
                    LoginActivity.webServerLogin = true;
                    await action();
                }
                else
                {
                    await HTTPservice.setUnauthMessage(context);
                }
            }
            else
            {
                LoginActivity.webServerLogin = false;
                LoginActivity.webServerClientIp = ipAddress;
                await context.JsonResponseAsync(new Response<string>("LOGOUT"));
            }

            return true;
        }

        /// <summary>The page for a signed-in client, the login page for anyone else.</summary>
        public static async Task<bool> Navigate(IHttpContext context, IPAddress ipAddress, string page)
        {
            bool signedIn = HTTPservice.shouldNavigateToHTML(ipAddress);
            LoginActivity.webServerLogin = signedIn;
            if (signedIn)
            {
                LoginActivity.webServerLoginTime = DateTime.Now;
            }
            else
            {
                LoginActivity.webServerClientIp = ipAddress;
            }

            await new HTTPservice().navigateTo(context, signedIn ? page + ".html" : "login.html", signedIn ? page + ".js" : "login.js");
            return true;
        }

        [WebApiHandler(HttpVerbs.Get, "/users/*")]
        public Task<bool> NavigateToUsers(WebServer server, HttpListenerContext context)
        {
            return Navigate(this, ipAddress, "users");
        }

        /// <summary>
        /// The users that are not deleted, each with the master flag and rights of its own
        /// credential and the names of all its credentials, as a JSON string.
        /// </summary>
        [WebApiHandler(HttpVerbs.Post, "/GetUsers")]
        public Task<bool> GetUsers()
        {
            return Checked(this, ipAddress, async () =>
            {
                var credentials = LoginActivity._database.DBGetCredentialsNoDel();
                var users = LoginActivity._database.DBGetUsers().Select(u =>
                {
                    var own = credentials.FirstOrDefault(c => c.ID == u.ID);
                    return new
                    {
                        u.ID, u.Name, u.Mail,
                        Master = own != null && own.Master,
                        Rights = own != null ? LoginActivity._database.DBGetRightsIdsByCredential(own.ID) : new List<long>(),
                        Credentials = credentials.Where(c => c.UserID == u.ID).Select(c => c.Name).ToList()
                    };
                });
                await this.JsonResponseAsync(new Response<string, bool>(JsonConvert.SerializeObject(users), HTTPservice.checkServiceFile()));
            });
        }

        /// <summary>Fields by position: id, name, mail, master, rights (a JSON list of right ids).</summary>
        [WebApiHandler(HttpVerbs.Post, "/AddUser")]
        public Task<bool> AddUser()
        {
            return Checked(this, ipAddress, () => SaveUser(true));
        }

        [WebApiHandler(HttpVerbs.Post, "/EditUser")]
        public Task<bool> EditUser()
        {
            return Checked(this, ipAddress, () => SaveUser(false));
        }

        async Task SaveUser(bool add)
        {
            var data = this.RequestFormDataDictionary();
            var id = Convert.ToInt64((string)data[data.Keys.ElementAt(0)]);
            var name = (string)data[data.Keys.ElementAt(1)];
            var mail = (string)data[data.Keys.ElementAt(2)];
            var master = Convert.ToBoolean((string)data[data.Keys.ElementAt(3)]);
            var rights = JsonConvert.DeserializeObject<List<long>>((string)data[data.Keys.ElementAt(4)] ?? "[]") ?? new List<long>();

            // Names are unique among the users that are not deleted.
            if (LoginActivity._database.DBGetUsers().Any(u => u.Name.Equals(name) && u.ID != id))
            {
                await this.JsonResponseAsync(new Response<string, string>("EXISTS", name));
                return;
            }

            if (add)
            {
                LoginActivity._database.DBAddUser(id, name, "False", "", false, -1, 0, 0, mail);
            }
            else
            {
                LoginActivity._database.DBEditUser(id, name, "False", "", false, -1, 0, 0, mail);
            }

            LoginActivity._database.DBAddEditCredential(new RACSCredential(id, id, false, name, 0, master, "", "", false, -1, 0));
            LoginActivity._database.DBDelCredential2RightByCredential(id);
            foreach (var right in rights)
            {
                LoginActivity._database.DBAddCredential2Right(id, right);
            }

            await this.JsonResponseAsync(new Response<string>(add ? "ADDED" : "EDITED"));
        }

        /// <summary>Marks the user and its credentials deleted and drops the credentials' rights.</summary>
        [WebApiHandler(HttpVerbs.Post, "/DeleteUser")]
        public Task<bool> DeleteUser()
        {
            return Checked(this, ipAddress, async () =>
            {
                var data = this.RequestFormDataDictionary();
                var id = Convert.ToInt64((string)data[data.Keys.ElementAt(0)]);
                foreach (var credential in LoginActivity._database.DBGetCredentialByuserId(id))
                {
                    LoginActivity._database.DBDelCredential(credential);
                    LoginActivity._database.DBDelCredential2RightByCredential(credential);
                }
                LoginActivity._database.DBDelUser(id);
                await this.JsonResponseAsync(new Response<string>("DELETED"));
            });
        }

        /// <summary>The next id free as a user id and as a credential id.</summary>
        [WebApiHandler(HttpVerbs.Post, "/GetUserNewID")]
        public Task<bool> GetUserNewID()
        {
            return Checked(this, ipAddress, () => this.JsonResponseAsync(new Response<long>(
                Math.Max(LoginActivity._database.DBGetUserMaxId(), LoginActivity._database.DBGetCredentialMaxId()) + 1)));
        }

        [WebApiHandler(HttpVerbs.Post, "/ToggleOfficeModeUsers")]
        public async Task<bool> ToggleOfficeMode()
        {
            await new HTTPservice().toggleOfficeMode(this, ipAddress);
            return true;
        }

        public override void SetDefaultHeaders()
        {
            this.NoCache();
        }
    }
}
