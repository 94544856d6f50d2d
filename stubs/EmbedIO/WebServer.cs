// Stand-in for EmbedIO's server core (Unosquare.Labs.EmbedIO 2.x): WebServer runs the registered
// modules in order over System.Net.HttpListener until one handles the request; IHttpContext is
// the request and response the modules and controllers see.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Unosquare.Labs.EmbedIO.Constants;

namespace Unosquare.Labs.EmbedIO
{
    public interface IHttpContext
    {
        HttpListenerRequest Request { get; }
        HttpListenerResponse Response { get; }
    }

    /// <summary>A module of the server; returns true when it has answered the request.</summary>
    public abstract class WebModuleBase
    {
        internal abstract Task<bool> HandleRequestAsync(IHttpContext context);
    }

    public class WebServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly List<WebModuleBase> _modules = new List<WebModuleBase>();

        /// <summary>Only the Regex strategy exists: routes are regular expressions.</summary>
        public WebServer(string urlPrefix, RoutingStrategy routingStrategy)
        {
            _listener.Prefixes.Add(urlPrefix);
        }

        public void RegisterModule(WebModuleBase module) => _modules.Add(module);

        public T Module<T>() where T : WebModuleBase => _modules.OfType<T>().FirstOrDefault();

        /// <summary>Listens until the server is disposed.</summary>
        public async Task RunAsync()
        {
            _listener.Start();
            while (true)
            {
                System.Net.HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }
                _ = HandleAsync(new Unosquare.Net.HttpListenerContext(context));
            }
        }

        private async Task HandleAsync(Unosquare.Net.HttpListenerContext context)
        {
            try
            {
                bool handled = false;
                foreach (WebModuleBase module in _modules)
                {
                    if (handled = await module.HandleRequestAsync(context))
                        break;
                }
                if (!handled && !context.Started)
                    context.Response.StatusCode = (int)HttpStatusCode.NotFound;
            }
            catch (Exception e)
            {
                Console.WriteLine("EmbedIO: " + context.Request.Url + ": " + e);
                if (!context.Started)
                    context.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
            }
            finally
            {
                try
                {
                    context.Start();
                    context.Response.Close();
                }
                catch (Exception) { }
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}

namespace Unosquare.Labs.EmbedIO.Constants
{
    public enum HttpVerbs { Get, Post }

    public enum RoutingStrategy { Regex }
}

namespace Unosquare.Net
{
    /// <summary>The context of one request, with what the server keeps about it.</summary>
    public class HttpListenerContext : Unosquare.Labs.EmbedIO.IHttpContext
    {
        private readonly System.Net.HttpListenerContext _context;

        internal HttpListenerContext(System.Net.HttpListenerContext context) => _context = context;

        public System.Net.HttpListenerRequest Request => _context.Request;
        public System.Net.HttpListenerResponse Response => _context.Response;

        internal Unosquare.Labs.EmbedIO.SessionInfo Session;
        /// <summary>The cookie of a session begun by this request, sent with the headers.</summary>
        internal string SessionCookie;
        internal System.Collections.Generic.Dictionary<string, object> FormData;
        /// <summary>Set once the headers are final; whether the body is gzip-compressed.</summary>
        internal bool Started, Gzip;

        /// <summary>
        /// Ends the headers, before the first byte of the body. The session cookie goes in as a
        /// header of its own, beside any Set-Cookie the handler wrote.
        /// </summary>
        internal void Start()
        {
            if (Started)
                return;
            Started = true;
            if (SessionCookie != null)
                Response.AppendHeader("Set-Cookie", SessionCookie);
        }
    }
}
