/*
 * Serves the box-group page and a JSON API that lists, adds, edits and deletes box groups in
 * LoginActivity._database. Each API handler except the office-mode toggle runs its work inside
 * WebUsersController.Checked, passing the caller's IP address, which the constructor reads from
 * the request's remote end point. Add and edit share SaveBoxGroup. Replies carry a status word
 * such as ADDED, EDITED, EXISTS or DELETED.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Constants;
using Unosquare.Labs.EmbedIO.Modules;

namespace keydepositor
{
    /// <summary>Web API for the box groups: list, add, edit and delete. Checks as WebUsersController.</summary>
    public class WebBoxGroupsController : WebApiController
    {
        IPAddress ipAddress;

        public WebBoxGroupsController(IHttpContext context) : base(context)
        {
            ipAddress = context.Request.RemoteEndPoint.Address;
        }

        [WebApiHandler(HttpVerbs.Get, "/box_group/*")]
        public Task<bool> NavigateToBoxGroups(WebServer server, HttpListenerContext context)
        {
            return WebUsersController.Navigate(this, ipAddress, "box_group");
        }

        [WebApiHandler(HttpVerbs.Post, "/GetBoxGroups")]
        public Task<bool> GetBoxGroups()
        {
            // The group list is serialized to a JSON string before it is wrapped, so the reply's
            // first value is a string holding JSON, sent beside the HTTPservice.checkServiceFile()
            // flag.
            return WebUsersController.Checked(this, ipAddress, () => this.JsonResponseAsync(new Response<string, bool>(
                JsonConvert.SerializeObject(LoginActivity._database.DBGetBoxGroups()), HTTPservice.checkServiceFile())));
        }

        /// <summary>Fields by position: id, name.</summary>
        [WebApiHandler(HttpVerbs.Post, "/AddBoxGroup")]
        public Task<bool> AddBoxGroup()
        {
            return WebUsersController.Checked(this, ipAddress, () => SaveBoxGroup(true));
        }

        [WebApiHandler(HttpVerbs.Post, "/EditBoxGroup")]
        public Task<bool> EditBoxGroup()
        {
            return WebUsersController.Checked(this, ipAddress, () => SaveBoxGroup(false));
        }

        Task<bool> SaveBoxGroup(bool add)
        {
            var data = this.RequestFormDataDictionary();
            // Fields are read by their position in the form dictionary, not by name; ElementAt
            // throws when fewer than two fields arrive, and Convert.ToInt32 throws on a
            // non-numeric id.
            var group = new Config.RACSBoxGroup(Convert.ToInt32((string)data[data.Keys.ElementAt(0)]), (string)data[data.Keys.ElementAt(1)]);

            // Only an add looks the id up, and it answers EXISTS together with that id; an edit
            // goes to DBEditBoxGroup with whatever id it was given.
            if (add && LoginActivity._database.DBGetBoxGroup(group.Id) != null)
            {
                return this.JsonResponseAsync(new Response<string, int>("EXISTS", group.Id));
            }

            if (add)
            {
                LoginActivity._database.DBAddBoxGroup(group);
            }
            else
            {
                LoginActivity._database.DBEditBoxGroup(group);
            }
            return this.JsonResponseAsync(new Response<string>(add ? "ADDED" : "EDITED"));
        }

        [WebApiHandler(HttpVerbs.Post, "/DeleteBoxGroup")]
        public Task<bool> DeleteBoxGroup()
        {
            return WebUsersController.Checked(this, ipAddress, () =>
            {
                var data = this.RequestFormDataDictionary();
                LoginActivity._database.DBDelBoxGroup(Convert.ToInt32((string)data[data.Keys.ElementAt(0)]));
                return this.JsonResponseAsync(new Response<string>("DELETED"));
            });
        }

        [WebApiHandler(HttpVerbs.Post, "/GetBoxGroupNewID")]
        public Task<bool> GetBoxGroupNewID()
        {
            // The offer is one above what DBGetBoxGroupMaxId returns: a return of 5 gives 6, so
            // freed lower ids are never offered again.
            return WebUsersController.Checked(this, ipAddress, () =>
                this.JsonResponseAsync(new Response<long>(LoginActivity._database.DBGetBoxGroupMaxId() + 1)));
        }

        [WebApiHandler(HttpVerbs.Post, "/ToggleOfficeModeBoxGroups")]
        public async Task<bool> ToggleOfficeMode()
        {
            // This handler is not wrapped in Checked; it hands the controller and the caller's
            // address to toggleOfficeMode and answers true once that task ends.
            await new HTTPservice().toggleOfficeMode(this, ipAddress);
            return true;
        }

        public override void SetDefaultHeaders()
        {
            this.NoCache();
        }
    }
}
