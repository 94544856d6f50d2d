/*
 * Answers GET on the hello path without any login or address check, first with a JSON response and
 * then with a small static HTML page written asynchronously.
 */
using System;
using System.Threading.Tasks;
using Unosquare.Labs.EmbedIO;
using Unosquare.Labs.EmbedIO.Modules;
using Newtonsoft.Json;
using System.Net;
using System.Net.Sockets;

namespace keydepositor
{
    public class PeopleController : WebApiController
    {
        public PeopleController(IHttpContext context)
        : base(context)
        {

        }

        [WebApiHandler(Unosquare.Labs.EmbedIO.Constants.HttpVerbs.Get, "/api/hello/*")]
        public async Task<bool> GetHello(WebServer server, System.Net.HttpListenerContext context)
        {
            this.JsonResponse("kolo");
            await this.HtmlResponseAsync(@"<!DOCTYPE html><html><body><h2>  Dupa  </h2></body></html>");
            return true;

        }

        public override void SetDefaultHeaders()
        {
            // Disables caching for these responses, like the other controllers do.
            NoCache();
        }
    }

}
