/*
 * Turns a connector's authentication settings, given as a string-keyed dictionary, into a
 * client-side definition (ClientParse) and a server-side definition (ServerParse), using the key
 * constants below. Each key is copied only if it is present, so a missing key leaves its property
 * at the default. For NoAuth or a null dictionary, both methods return an object that carries only
 * the identifying fields and the type.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Server.SharedServices.Connector
{
    public class AuthenticationDefinitionParser
    {

        #region Client Auth Keys

        public const string ClientId = "client_id";

        public const string ClientSecret = "client_secret";

        public const string ExtraQueryParams = "extra_query_params";

        public const string PerformCodeChallenge = "perform_code_challenge";

        public const string Scope = "scope";

        #endregion

        #region Server Auth Keys

        public const string Authority = "authority_url";

        public const string OAuthTokenUrl = "oauth_token_url";

        public const string GrantType = "grant_type";

        #endregion

        /// <summary>
        /// Reads the client id, authority URL, scopes and extra query parameters as raw strings,
        /// with no checks on their content; the client secret key is read only by ServerParse.
        /// </summary>
        public SharedClientAuthenticationDefinition ClientParse(string connectorInstanceName, System.Guid? connectorInstanceId, IDictionary<string, string> definition, SharedClientAuthDefinitionType authType)
        {
            var casd = new SharedClientAuthenticationDefinition()
            {
                ConnectorInstanceName = connectorInstanceName,
                ConnectorInstanceId = connectorInstanceId,
                AuthenticationDefinitionType = authType,
            };

            if (authType == SharedClientAuthDefinitionType.NoAuth || definition == null)
            {
                return casd;
            }

            string value;

            if (definition.TryGetValue(ClientId, out value))
            {
                casd.ClientId = value;
            }

            if (definition.TryGetValue(Authority, out value))
            {
                casd.AuthorityUrl = value;
            }

            if (definition.TryGetValue(Scope, out value))
            {
                casd.Scopes = value;
            }

            if (definition.TryGetValue(ExtraQueryParams, out value))
            {
                casd.ExtraQueryParams = value;
            }

            bool cc;

            // bool.TryParse accepts only true or false, in any case and with surrounding
            // whitespace; a value such as yes or 1 leaves PerformCodeChallenge at its default
            // instead of throwing.
            if (definition.ContainsKey(PerformCodeChallenge) && bool.TryParse(definition[PerformCodeChallenge], out cc))
            {
                casd.PerformCodeChallenge = cc;
            }

            return casd;
        }

        /// <summary>
        /// Shares the client_id key with ClientParse, so both definitions get the same client id
        /// from one dictionary; the secret, token URL and grant type are read only here.
        /// </summary>
        public ServerAuthenticationDefinition ServerParse(IDictionary<string, string> definition, SharedClientAuthDefinitionType authType)
        {
            var sad = new ServerAuthenticationDefinition()
            {
                DefinitionType = authType
            };

            if (authType == SharedClientAuthDefinitionType.NoAuth || definition == null)
            {
                return sad;
            }

            string value;

            if (definition.TryGetValue(ClientSecret, out value))
            {
                sad.Secret = value;
            }

            if (definition.TryGetValue(OAuthTokenUrl, out value))
            {
                sad.TokenUrl = value;
            }

            if (definition.TryGetValue(ClientId, out value))
            {
                sad.ClientId = value;
            }

            if (definition.TryGetValue(GrantType, out value))
            {
                sad.GrantType = value;
            }

            return sad;
        }
    }
}
