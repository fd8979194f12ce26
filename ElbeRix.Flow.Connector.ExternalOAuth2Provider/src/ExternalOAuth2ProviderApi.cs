/*
 * Fetches an OAuth2 access token for the connector. GetAccessToken starts from a copy of the
 * configured body fields and, when a certificate path is set, adds a JWT assertion built by
 * CreateAssertion. It posts the fields form-encoded, with the configured headers, through the
 * client that HttpClientFactory hands out, and returns access_token from the JSON answer.
 * CreateAssertion signs the configured claims with the certificate's key and serializes the token
 * through the handler from JwtSecurityTokenHandlerFactory. A refused header, a non-success status
 * or an answer without access_token each throw InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using ElbeRix.Flow.ApiConnector;
using Microsoft.IdentityModel.Tokens;

namespace ElbeRix.Flow.Connector.ExternalOAuth2Provider
{
    /// <summary>
    /// Requests an access token from the configured token endpoint: the body fields and headers of the
    /// settings are posted form-encoded, with a JWT client assertion signed by the certificate file when one is set.
    /// </summary>
    [DisplayName("External OAuth2 provider")]
    public class ExternalOAuth2ProviderApi
    {
        private readonly ExternalOAuth2ProviderConfiguration _configuration;

        public ExternalOAuth2ProviderApi(ExternalOAuth2ProviderConfiguration configuration)
        {
            _configuration = configuration;
        }

        [ApiMethod]
        [DisplayName("Get access token")]
        [Description("Posts the token request to the configured Uri and returns the access_token of the answer.")]
        [HasSideEffects(false)]
        public async Task<string> GetAccessToken()
        {
            // The fields are copied into a new dictionary, so adding the assertion below leaves
            // the configuration's own dictionary unchanged. A missing body section gives an empty
            // form.
            var fields = new Dictionary<string, string>(_configuration.BodyProperies?.BodyProperties ?? new Dictionary<string, string>());
            var jwt = _configuration.Jwt;
            if (!string.IsNullOrEmpty(jwt?.CertificateFilePath))
            {
                // The field name is jwt.Assertion when that is set, and "assertion" otherwise. The
                // indexer overwrites a body field of the same name, so a configured "assertion"
                // entry is replaced by the signed token.
                fields[string.IsNullOrEmpty(jwt.Assertion) ? "assertion" : jwt.Assertion] = CreateAssertion(jwt);
            }

            using (var content = new FormUrlEncodedContent(fields))
            using (var client = HttpClientFactory.GetInstance().GetClient())
            {
                // Only the content headers go out with a post through IHttpClient, so headers a request
                // may not carry there (e.g. Authorization) are refused.
                foreach (var header in _configuration.HeaderProperies?.HeaderProperties ?? new Dictionary<string, string>())
                {
                    // Removing the header first lets a configured value replace one the form
                    // content already carries, such as Content-Type, instead of being added beside
                    // it.
                    content.Headers.Remove(header.Key);
                    if (!content.Headers.TryAddWithoutValidation(header.Key, header.Value))
                    {
                        throw new InvalidOperationException("The header " + header.Key + " cannot be sent with the token request.");
                    }
                }

                var response = await client.PostAsync(_configuration.Uri, content);
                // The body is read before the status check so that a failure message can quote
                // what the endpoint sent back.
                var body = response.Content == null ? string.Empty : await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    throw new InvalidOperationException($"The token endpoint answered {(int)response.StatusCode} {response.ReasonPhrase}: {body}");
                }

                // A body that is not JSON makes Deserialize throw. The null check covers a body
                // that deserializes to nothing.
                var answer = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(body);
                if (answer == null || !answer.TryGetValue("access_token", out var token))
                {
                    throw new InvalidOperationException("The token endpoint answered without access_token: " + body);
                }
                // The value is returned through ToString, so a number comes back as its text and a
                // JSON null comes back as null.
                return token?.ToString();
            }
        }

        /// <summary>The claims of the settings, valid from now for ValidationTime minutes, signed RS256 with the certificate's key.</summary>
        private static string CreateAssertion(JwtConfiguration jwt)
        {
            // The password opens the certificate file. A missing file or a wrong password throws
            // here, before any request is sent.
            var certificate = new X509Certificate2(jwt.CertificateFilePath, jwt.PasswordToCertificateFile, X509KeyStorageFlags.Exportable);
            var credentials = new X509SigningCredentials(certificate, SecurityAlgorithms.RsaSha256);
            var now = DateTime.UtcNow;
            // Each configured pair becomes one claim. Issuer and audience are passed as null
            // below, so iss and aud appear only if the configured claims contain them.
            var claims = (jwt.Claims ?? new Dictionary<string, string>()).Select(c => new Claim(c.Key, c.Value));
            // The arguments are notBefore, expires and issuedAt. For example, a ValidationTime of
            // 5 at 10:00 UTC gives nbf and iat of 10:00 and exp of 10:05.
            var payload = new JwtPayload(null, null, claims, now, now.AddMinutes(jwt.ValidationTime), now);
            // The header takes its algorithm and key details from the signing credentials.
            // WriteToken returns the token's compact serialized form.
            return JwtSecurityTokenHandlerFactory.GetInstance().GetTokenHandler().WriteToken(new JwtSecurityToken(new JwtHeader(credentials), payload));
        }
    }
}
