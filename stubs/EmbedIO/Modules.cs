// Stand-in for EmbedIO's modules (Unosquare.Labs.EmbedIO.Modules, 2.x): the Web API module with its
// controllers and Regex routes, the static files module and the local session module.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Unosquare.Labs.EmbedIO.Constants;

namespace Unosquare.Labs.EmbedIO.Modules
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class WebApiHandlerAttribute : Attribute
    {
        public WebApiHandlerAttribute(HttpVerbs verb, string path)
        {
            Verb = verb;
            Path = path;
        }

        public HttpVerbs Verb { get; }
        public string Path { get; }
    }

    /// <summary>One instance per request; itself the request's context.</summary>
    public abstract class WebApiController : IHttpContext
    {
        protected WebApiController(IHttpContext context) => HttpContext = context;

        public IHttpContext HttpContext { get; }
        public HttpListenerRequest Request => HttpContext.Request;
        public HttpListenerResponse Response => HttpContext.Response;

        /// <summary>Called before each handler.</summary>
        public virtual void SetDefaultHeaders() => NoCache();

        public void NoCache() => Extensions.NoCache(HttpContext);
    }

    public class WebApiModule : WebModuleBase
    {
        private static readonly Regex RouteParameter = new Regex(@"\{([^/{}]+)\}");

        private readonly Dictionary<(HttpVerbs, string), (Regex Route, Type Controller, MethodInfo Method)> _handlers =
            new Dictionary<(HttpVerbs, string), (Regex, Type, MethodInfo)>();

        /// <summary>
        /// Maps each method of T that carries [WebApiHandler] and returns bool or Task&lt;bool&gt;. A route
        /// is a regular expression over the whole path, case-insensitive; "{name}" stands for one
        /// path segment. A later registration of the same verb and route replaces the earlier one.
        /// </summary>
        public void RegisterController<T>() where T : WebApiController
        {
            foreach (MethodInfo method in typeof(T).GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                if (method.ReturnType != typeof(bool) && method.ReturnType != typeof(Task<bool>))
                    continue;
                foreach (WebApiHandlerAttribute handler in method.GetCustomAttributes<WebApiHandlerAttribute>())
                {
                    Regex route = new Regex("^" + RouteParameter.Replace(handler.Path, "(?<$1>[^/]*)") + "$", RegexOptions.IgnoreCase);
                    _handlers[(handler.Verb, handler.Path)] = (route, typeof(T), method);
                }
            }
        }

        /// <summary>
        /// Runs the first handler whose verb and route match. Parameters named like a route's
        /// "{name}" get that segment converted to their type; all others get their default.
        /// </summary>
        internal override async Task<bool> HandleRequestAsync(IHttpContext context)
        {
            string path = context.Request.Url.LocalPath;
            foreach (var entry in _handlers)
            {
                if (!entry.Key.Item1.ToString().Equals(context.Request.HttpMethod, StringComparison.OrdinalIgnoreCase))
                    continue;
                Match match = entry.Value.Route.Match(path);
                if (!match.Success)
                    continue;

                object[] arguments = entry.Value.Method.GetParameters().Select(p => match.Groups[p.Name].Success
                    ? TypeDescriptor.GetConverter(p.ParameterType).ConvertFromInvariantString(match.Groups[p.Name].Value)
                    : (p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null)).ToArray();
                WebApiController controller = (WebApiController)Activator.CreateInstance(entry.Value.Controller, context);
                controller.SetDefaultHeaders();
                object result = entry.Value.Method.Invoke(controller, arguments);
                return result is Task<bool> task ? await task : (bool)result;
            }
            return false;
        }
    }

    /// <summary>
    /// Serves the files under a folder to GET requests: a folder's index.html, and for a path
    /// with no such file the same path with DefaultExtension. Nothing is served while the folder
    /// does not exist.
    /// </summary>
    public class StaticFilesModule : WebModuleBase
    {
        private static readonly Dictionary<string, string> MimeTypes = new Dictionary<string, string>
        {
            { ".html", "text/html; charset=utf-8" }, { ".js", "application/javascript" }, { ".css", "text/css" },
            { ".png", "image/png" }, { ".jpg", "image/jpeg" }, { ".txt", "text/plain" }, { ".pdf", "application/pdf" },
        };

        private readonly string _root;
        private readonly ConcurrentDictionary<string, (DateTime Written, byte[] Bytes)> _ramCache =
            new ConcurrentDictionary<string, (DateTime, byte[])>();

        public StaticFilesModule(string fileSystemPath) => _root = Path.GetFullPath(fileSystemPath);

        /// <summary>Keeps files in memory while they are unchanged on disk.</summary>
        public bool UseRamCache { get; set; }
        public string DefaultExtension { get; set; }
        public bool UseGzip { get; set; }

        internal override async Task<bool> HandleRequestAsync(IHttpContext context)
        {
            if (context.Request.HttpMethod != "GET")
                return false;
            string path = Path.GetFullPath(Path.Combine(_root, context.Request.Url.LocalPath.TrimStart('/')));
            if (!path.StartsWith(_root))
                return false;
            if (Directory.Exists(path))
                path = Path.Combine(path, "index.html");
            else if (!File.Exists(path) && !string.IsNullOrEmpty(DefaultExtension))
                path += DefaultExtension;
            if (!File.Exists(path))
                return false;

            DateTime written = File.GetLastWriteTimeUtc(path);
            byte[] bytes = UseRamCache && _ramCache.TryGetValue(path, out var cached) && cached.Written == written
                ? cached.Bytes : File.ReadAllBytes(path);
            if (UseRamCache)
                _ramCache[path] = (written, bytes);
            await Extensions.WriteAsync(context, bytes,
                MimeTypes.TryGetValue(Path.GetExtension(path).ToLowerInvariant(), out string type) ? type : "application/octet-stream",
                UseGzip, default);
            return true;
        }
    }

    /// <summary>
    /// Gives each client a session, kept by the "__session" cookie, that ends 30 minutes after its
    /// last request. Answers nothing itself.
    /// </summary>
    public class LocalSessionModule : WebModuleBase
    {
        private const string CookieName = "__session";
        private static readonly TimeSpan Expiration = TimeSpan.FromMinutes(30);

        private readonly ConcurrentDictionary<string, SessionInfo> _sessions = new ConcurrentDictionary<string, SessionInfo>();

        internal override Task<bool> HandleRequestAsync(IHttpContext context)
        {
            foreach (var expired in _sessions.Where(s => DateTime.Now - s.Value.LastActivity > Expiration))
                _sessions.TryRemove(expired.Key, out _);

            Cookie cookie = context.Request.Cookies[CookieName];
            if (cookie == null || !_sessions.TryGetValue(cookie.Value, out SessionInfo session))
            {
                session = new SessionInfo(Guid.NewGuid().ToString("N"));
                _sessions[session.Id] = session;
                ((Unosquare.Net.HttpListenerContext)context).SessionCookie = CookieName + "=" + session.Id + "; Path=/";
            }
            session.LastActivity = DateTime.Now;
            ((Unosquare.Net.HttpListenerContext)context).Session = session;
            return Task.FromResult(false);
        }
    }
}
