/*
 * Handles logout from the web interface. A GET under /logout/ clears the static LoginActivity
 * login flag, records the caller's address and answers with a LOGOUT operation, with no address or
 * token check. Office mode toggling is passed to HTTPservice along with the caller's address.
 */
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Constants;
using Unosquare.Labs.EmbedIO.Modules;
using System.Net;
using System.Threading.Tasks;

namespace keydepositor
{
    public class WebLogoutController : WebApiController
    {
        IPAddress ipAddress;

        public WebLogoutController(IHttpContext context) : base(context)
        {
            ipAddress = context.Request.RemoteEndPoint.Address;
        }

        [WebApiHandler(HttpVerbs.Get, "/logout/*")]
        public async Task<bool> LoggedOut(WebServer server, HttpListenerContext context)
        {
            LoginActivity.webServerLogin = false;
            LoginActivity.webServerClientIp = ipAddress;

            await HttpContext.JsonResponseAsync(new { operation = "LOGOUT" });
            return true;
        }

        [WebApiHandler(HttpVerbs.Post, "/ToggleOfficeModeLogout")]
        public async Task<bool> ToggleOfficeMode()
        {
            HTTPservice function = new HTTPservice();
            await function.toggleOfficeMode(this, ipAddress);
            return true;
        }

        public override void SetDefaultHeaders()
        {
            HttpContext.NoCache();
        }
    }
}
