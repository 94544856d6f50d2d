// Stand-in for EmbedIO's context extensions (Unosquare.Labs.EmbedIO.Extensions, 2.x): replies,
// form data, headers and the session, as the app's controllers call them.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Unosquare.Labs.EmbedIO.Modules;

namespace Unosquare.Labs.EmbedIO
{
    public static class Extensions
    {
        /// <summary>Writes data serialised as JSON; gzip only where asked and the client accepts it.</summary>
        public static async Task<bool> JsonResponseAsync(this IHttpContext context, object data,
            CancellationToken ct = default, bool useGzip = false)
        {
            await WriteAsync(context, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(data)), "application/json", useGzip, ct);
            return true;
        }

        public static bool JsonResponse(this IHttpContext context, object data) =>
            context.JsonResponseAsync(data).GetAwaiter().GetResult();

        /// <summary>Writes a string that already is JSON, unchanged.</summary>
        public static bool JsonResponse(this IHttpContext context, string json)
        {
            WriteAsync(context, Encoding.UTF8.GetBytes(json), "application/json", false, default).GetAwaiter().GetResult();
            return true;
        }

        public static async Task<bool> HtmlResponseAsync(this IHttpContext context, string html)
        {
            await WriteAsync(context, Encoding.UTF8.GetBytes(html), "text/html; charset=utf-8", false, default);
            return true;
        }

        /// <summary>
        /// Writes a part of the body. The first write sets the content type and encoding; a handler
        /// that writes twice gets both parts in one body, as with EmbedIO.
        /// </summary>
        internal static async Task WriteAsync(IHttpContext context, byte[] bytes, string contentType, bool useGzip, CancellationToken ct)
        {
            Unosquare.Net.HttpListenerContext own = Own(context);
            if (!own.Started)
            {
                own.Start();
                context.Response.ContentType = contentType;
                own.Gzip = useGzip && (context.Request.Headers["Accept-Encoding"] ?? "").Contains("gzip");
                if (own.Gzip)
                    context.Response.AddHeader("Content-Encoding", "gzip");
            }
            if (own.Gzip)
            {
                MemoryStream compressed = new MemoryStream();
                using (GZipStream gzip = new GZipStream(compressed, CompressionLevel.Fastest, true))
                    gzip.Write(bytes, 0, bytes.Length);
                bytes = compressed.ToArray();
            }
            await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length, ct);
        }

        /// <summary>
        /// The url-encoded form fields of the body, in their order; a field without '=' has a null
        /// value. Read once per request.
        /// </summary>
        public static Dictionary<string, object> RequestFormDataDictionary(this IHttpContext context)
        {
            Unosquare.Net.HttpListenerContext own = Own(context);
            if (own.FormData == null)
            {
                string body;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, context.Request.ContentEncoding))
                    body = reader.ReadToEnd();
                own.FormData = new Dictionary<string, object>();
                foreach (string field in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    int equals = field.IndexOf('=');
                    string key = WebUtility.UrlDecode(equals < 0 ? field : field.Substring(0, equals));
                    own.FormData[key] = equals < 0 ? null : WebUtility.UrlDecode(field.Substring(equals + 1));
                }
            }
            return own.FormData;
        }

        public static string RequestHeader(this IHttpContext context, string headerName) =>
            context.Request.Headers[headerName];

        public static void NoCache(this IHttpContext context)
        {
            context.Response.AddHeader("Cache-Control", "no-store, no-cache, must-revalidate");
            context.Response.AddHeader("Pragma", "no-cache");
            context.Response.AddHeader("Expires", "0");
        }

        /// <summary>The session the LocalSessionModule gave this request, or null without that module.</summary>
        public static SessionInfo GetSession(this IHttpContext context) => Own(context).Session;

        private static Unosquare.Net.HttpListenerContext Own(IHttpContext context) =>
            context is WebApiController controller ? Own(controller.HttpContext) : (Unosquare.Net.HttpListenerContext)context;
    }

    public class SessionInfo
    {
        public SessionInfo(string id) => Id = id;

        public string Id { get; }
        public DateTime LastActivity { get; set; } = DateTime.Now;
    }
}
