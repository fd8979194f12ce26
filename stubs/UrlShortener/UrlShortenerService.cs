// Stands in for the URL-shortener HTTP API: POST {"longUrl": "..."} to the base address gives
// {"kind", "id" (the short URL), "longUrl"}; GET with ?shortUrl=... gives the long URL back with
// "status": "OK", an unknown short URL 404. The key parameter is accepted and not checked. The
// short URLs live in memory and point back at this listener.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace UrlShortener
{
    public class UrlShortenerService : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly ConcurrentDictionary<string, string> longUrls = new ConcurrentDictionary<string, string>();
        private readonly string baseAddress;

        private UrlShortenerService(string baseAddress)
        {
            this.baseAddress = baseAddress.TrimEnd('/');
            listener.Prefixes.Add(this.baseAddress + "/");
            listener.Start();
            Task.Run(Serve);
        }

        /// <summary>Listens on e.g. http://127.0.0.1:8085/urlshortener/v1/url (the appSetting UrlShortenerBaseAddress).</summary>
        public static UrlShortenerService Start(string baseAddress) => new UrlShortenerService(baseAddress);

        public static void Main(string[] args)
        {
            using (var service = Start(args.Length > 0 ? args[0] : "http://127.0.0.1:8085/urlshortener/v1/url"))
            {
                Console.WriteLine("URL shortener stand-in listening on " + service.baseAddress);
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                Handle(context);
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var response = context.Response;
            string json = null;
            if (context.Request.HttpMethod == "POST")
            {
                var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                // A body with no "longUrl" member still gets a short URL here, mapped to an empty
                // long URL and answered with 200, where the real API answers a request that lacks
                // the required longUrl with an error.
                var longUrl = Regex.Match(body, "\"longUrl\"\\s*:\\s*\"(?<url>[^\"]*)\"").Groups["url"].Value;
                var id = baseAddress + "/" + Guid.NewGuid().ToString("N").Substring(0, 8);
                longUrls[id] = longUrl;
                json = $"{{\"kind\": \"urlshortener#url\", \"id\": \"{id}\", \"longUrl\": \"{longUrl}\"}}";
            }
            else if (context.Request.QueryString["shortUrl"] is string shortUrl && longUrls.TryGetValue(shortUrl, out var found))
            {
                json = $"{{\"kind\": \"urlshortener#url\", \"id\": \"{shortUrl}\", \"longUrl\": \"{found}\", \"status\": \"OK\"}}";
            }
            response.StatusCode = json == null ? 404 : 200;
            response.ContentType = "application/json";
            var bytes = Encoding.UTF8.GetBytes(json ?? "{\"error\": \"not found\"}");
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        public void Dispose() => listener.Close();
    }
}
