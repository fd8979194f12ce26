/*
 * Calls a URL-shortening web service over HTTP through two static methods with display names.
 * ShortenUrl posts a JSON body holding the long URL and returns the reply's Id field. ExpandUrl
 * sends a GET with the short URL as a query parameter and returns the reply's LongUrl field. Both
 * build the address from BaseAddress and read the response body with JsonDotNetSerializer into a
 * small internal result class. Any exception is turned into a fixed text return value instead of
 * being thrown.
 */
using System;
using System.IO;
using System.Net;
using System.ComponentModel;
using System.Configuration;
using ElbeRix.Framework.Json;
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.Google
{
    [DisplayName("Google API")]
    public class GoogleAPI
    {
        [DisplayName("URL Shortener")]
        public class URLShortener
        {
            // The appSetting UrlShortenerBaseAddress points the calls at another host (a local stand-in).
            private static string BaseAddress => ConfigurationManager.AppSettings["UrlShortenerBaseAddress"] ?? "https://www.googleapis.com/urlshortener/v1/url";

            [DisplayName("Shorten a long URL")]
            public static string ShortenUrl(
                [ParameterDisplayName("Long URL")]
                    string urlToShorten)
            {
                // Errors from creating the request, from the network call, from a non-success HTTP
                // status (GetResponse throws WebException for those) or from deserializing all
                // land in the catch. Callers get a string either way and must compare it with the
                // failure text to tell success from failure.
                try
                {
                    var urlToShortenRequest = (HttpWebRequest)WebRequest.Create(BaseAddress + "?key=YOUR_API_KEY");
                    urlToShortenRequest.ContentType = "application/json";
                    urlToShortenRequest.Method = "POST";

                    // Disposing the writer before GetResponse closes the request stream, so the
                    // body is complete when the request is sent.
                    using (var writer = new StreamWriter(urlToShortenRequest.GetRequestStream()))
                    {
                        string json = "{\"longUrl\": \"" + urlToShorten + "\"}";
                        writer.Write(json);
                    }

                    var urlToShortenResponse = (HttpWebResponse)urlToShortenRequest.GetResponse();

                    using (var shortenedUrlStream = new StreamReader(urlToShortenResponse.GetResponseStream()))
                    {
                        var serializer = new JsonDotNetSerializer();
                        var shortenedUrlResult = serializer.Deserialize<ShortenUrlResult>(shortenedUrlStream);
                        // Of the reply's fields, only Id reaches the caller.
                        return shortenedUrlResult.Id;
                    }
                }
                catch (Exception)
                {
                    return "Shortening failed";
                }
            }

            [DisplayName("Expand a short URL")]
            public static string ExpandUrl(
                [ParameterDisplayName("Short URL")]
                    string urlToExpand)
            {
                try
                {
                    // The short URL follows shortUrl= without encoding, so with the default
                    // address the request goes to .../v1/url?key=...&shortUrl= followed by the
                    // short URL.
                    var shortUrlRequest = (HttpWebRequest)WebRequest.Create(BaseAddress + "?key=YOUR_API_KEY&shortUrl=" + urlToExpand);
                    shortUrlRequest.Method = "GET";

                    var shortUrlResponse = (HttpWebResponse)shortUrlRequest.GetResponse();

                    using (var longUrlStream = new StreamReader(shortUrlResponse.GetResponseStream()))
                    {
                        var serializer = new JsonDotNetSerializer();
                        var longUrlResult = serializer.Deserialize<ExpandUrlResult>(longUrlStream);
                        return longUrlResult.LongUrl;
                    }
                }
                catch (Exception)
                {
                    // Failure returns the same text as ShortenUrl.
                    return "Shortening failed";
                }
            }

            /// <summary>
            /// Shape of the shortening reply that the serializer fills; ShortenUrl reads only Id.
            /// </summary>
            internal class ShortenUrlResult
            {
                public string Kind { get; set; }
                public string Id { get; set; }
                public string LongUrl { get; set; }
            }

            /// <summary>
            /// Shape of the expansion reply; ExpandUrl reads only LongUrl, and Status is the one
            /// field this adds over ShortenUrlResult.
            /// </summary>
            internal class ExpandUrlResult
            {
                public string Kind { get; set; }
                public string Id { get; set; }
                public string LongUrl { get; set; }
                public string Status { get; set; }
            }
        }
    }
}
