// Stands in for an outside OAuth2 token endpoint (client credentials with a JWT client assertion): a form POST
// whose "client_assertion" (or "assertion") field is a JWT signed by the trusted certificate, unexpired and with
// the endpoint's address as audience, gets {"access_token", "token_type", "expires_in"}; anything else 400
// {"error": "invalid_client"}. The form and headers of the last request are kept for inspection.
using System;
using System.Collections.Specialized;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Microsoft.IdentityModel.Tokens;

namespace OAuthTokenEndpoint
{
    /// <summary>
    /// Serves token requests one at a time in a loop the constructor starts, keeping each request's
    /// form and headers until the next one; Dispose closes the listener, which ends the loop.
    /// </summary>
    public class TokenEndpoint : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string address;
        private readonly X509Certificate2 trustedCertificate;

        private TokenEndpoint(string address, X509Certificate2 trustedCertificate)
        {
            this.address = address.TrimEnd('/');
            this.trustedCertificate = trustedCertificate;
            listener.Prefixes.Add(this.address + "/");
            listener.Start();
            Task.Run(Serve);
        }

        /// <summary>Listens on e.g. http://127.0.0.1:8086/oauth2/token and trusts assertions signed by the certificate's key.</summary>
        public static TokenEndpoint Start(string address, X509Certificate2 trustedCertificate) => new TokenEndpoint(address, trustedCertificate);

        public NameValueCollection LastForm { get; private set; }

        public NameValueCollection LastHeaders { get; private set; }

        /// <summary>OAuthTokenEndpoint.exe &lt;certificate file (.cer/.pem)&gt; [address]</summary>
        public static void Main(string[] args)
        {
            using (var endpoint = Start(args.Length > 1 ? args[1] : "http://127.0.0.1:8086/oauth2/token", new X509Certificate2(args[0])))
            {
                Console.WriteLine("OAuth2 token endpoint stand-in listening on " + endpoint.address);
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
            var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
            LastForm = form;
            LastHeaders = context.Request.Headers;
            // Unlike an RFC 6749/7523 token endpoint, this stub reads neither grant_type nor
            // client_assertion_type, takes either field name, and does not check the assertion's
            // issuer.
            var ok = context.Request.HttpMethod == "POST" && Valid(form["client_assertion"] ?? form["assertion"]);
            var json = ok
                ? $"{{\"access_token\": \"{Guid.NewGuid():N}\", \"token_type\": \"Bearer\", \"expires_in\": 3600}}"
                : "{\"error\": \"invalid_client\"}";
            var response = context.Response;
            response.StatusCode = ok ? 200 : 400;
            response.ContentType = "application/json";
            var bytes = Encoding.UTF8.GetBytes(json);
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        private bool Valid(string assertion)
        {
            if (string.IsNullOrEmpty(assertion))
            {
                return false;
            }
            try
            {
                new JwtSecurityTokenHandler().ValidateToken(assertion, new TokenValidationParameters
                {
                    IssuerSigningKey = new X509SecurityKey(trustedCertificate),
                    ValidateIssuer = false,
                    ValidAudience = address,
                    RequireExpirationTime = true,
                }, out _);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Dispose() => listener.Close();
    }
}
