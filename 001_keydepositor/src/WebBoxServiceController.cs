/*
 * Serves the box-service page and a JSON API over the deposit boxes in LoginActivity._database.
 * Each API handler except the office-mode toggle runs inside WebUsersController.Checked, passing
 * the caller's IP address read in the constructor. Add and edit share SaveBox, which validates the
 * id and size and then writes both cases through one DBAddEditBoxName call; the add flag only
 * decides the EXISTS check and the reply word. New ids are offered as one above the highest id
 * DBGetBoxIds returns.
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
    /// <summary>
    /// Web API for the deposit boxes (personal deposit): list, add, edit and delete. A deleted box
    /// keeps its row with type 1, as DeleteBox leaves it. Checks as WebUsersController.
    /// </summary>
    public class WebBoxServiceController : WebApiController
    {
        IPAddress ipAddress;

        public WebBoxServiceController(IHttpContext context) : base(context)
        {
            ipAddress = context.Request.RemoteEndPoint.Address;
        }

        [WebApiHandler(HttpVerbs.Get, "/box_service/*")]
        public Task<bool> NavigateToBoxService(WebServer server, HttpListenerContext context)
        {
            return WebUsersController.Navigate(this, ipAddress, "box_service");
        }

        /// <summary>The boxes not deleted, each with its size, as a JSON string.</summary>
        [WebApiHandler(HttpVerbs.Post, "/GetBoxes")]
        public Task<bool> GetBoxes()
        {
            return WebUsersController.Checked(this, ipAddress, () =>
            {
                // The query is lazy, so DBGetBoxSize runs once per box not of type 1 while
                // JsonConvert enumerates it. The resulting JSON string is then wrapped with the
                // checkServiceFile flag.
                var boxes = LoginActivity._database.DBGetBoxes().Where(b => b.Type != 1)
                    .Select(b => new { b.Id, b.Name, b.Group, Size = LoginActivity._database.DBGetBoxSize(b.Id) });
                return this.JsonResponseAsync(new Response<string, bool>(JsonConvert.SerializeObject(boxes), HTTPservice.checkServiceFile()));
            });
        }

        /// <summary>Fields by position: id, name, size. The boxes are the modules of the slot list: another id is out of range.</summary>
        [WebApiHandler(HttpVerbs.Post, "/AddBox")]
        public Task<bool> AddBox()
        {
            return WebUsersController.Checked(this, ipAddress, () => SaveBox(true));
        }

        [WebApiHandler(HttpVerbs.Post, "/EditBox")]
        public Task<bool> EditBox()
        {
            return WebUsersController.Checked(this, ipAddress, () => SaveBox(false));
        }

        Task<bool> SaveBox(bool add)
        {
            var data = this.RequestFormDataDictionary();
            var id = Convert.ToInt64((string)data[data.Keys.ElementAt(0)]);
            var name = (string)data[data.Keys.ElementAt(1)];
            // Convert.ToInt64 has already thrown on a non-numeric id. Here, a size that is not an
            // integer, a negative id, or an id at or past BoxCount all give WRONG_RANGE. Example:
            // with a BoxCount of 8, ids 0 to 7 pass and 8 is refused.
            if (!int.TryParse((string)data[data.Keys.ElementAt(2)], out int size) || id < 0 || id >= keydepositor.Controller.BoxControllerStates.Instance.BoxCount)
            {
                return this.JsonResponseAsync(new Response<string>("WRONG_RANGE"));
            }

            // Only an add refuses an id that DBGetBoxIds already lists; an edit of an unlisted id
            // still reaches DBAddEditBoxName and is answered EDITED.
            if (add && LoginActivity._database.DBGetBoxIds().Contains(id))
            {
                return this.JsonResponseAsync(new Response<string, long>("EXISTS", id));
            }

            LoginActivity._database.DBAddEditBoxName(id, name, size);
            return this.JsonResponseAsync(new Response<string>(add ? "ADDED" : "EDITED"));
        }

        [WebApiHandler(HttpVerbs.Post, "/DeleteBox")]
        public Task<bool> DeleteBox()
        {
            return WebUsersController.Checked(this, ipAddress, () =>
            {
                var data = this.RequestFormDataDictionary();
                LoginActivity._database.DeleteBox(Convert.ToInt32((string)data[data.Keys.ElementAt(0)]));
                return this.JsonResponseAsync(new Response<string>("DELETED"));
            });
        }

        [WebApiHandler(HttpVerbs.Post, "/GetBoxNewID")]
        public Task<bool> GetBoxNewID()
        {
            // DefaultIfEmpty(0) makes an empty list offer 1. Ids 0, 3 and 4 offer 5, which SaveBox
            // turns away with WRONG_RANGE when BoxCount is 5 or less.
            return WebUsersController.Checked(this, ipAddress, () =>
                this.JsonResponseAsync(new Response<long>(LoginActivity._database.DBGetBoxIds().DefaultIfEmpty(0).Max() + 1)));
        }

        [WebApiHandler(HttpVerbs.Post, "/ToggleOfficeModeBoxService")]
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
