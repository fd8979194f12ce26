/*
 * Holds the connection settings for one CRM organization and builds SOAP service proxies from
 * them. GetMetaDataService and GetCrmService each create their proxy on the first call and return
 * that same instance afterwards, using the stored user, password and domain. TestCrmService and
 * Authenticate build a throwaway proxy with credentials from the caller plus the stored domain,
 * and Authenticate checks those credentials by sending a WhoAmI request.
 */
using System.Net;

namespace ElbeRix.Flow.Connector.Dynamics.CRM.CRM {
    public class CrmConnectionParameters {
        /// <summary>
        /// Key names for the five connection settings held in the readonly fields below.
        /// </summary>
        public const string CONFIG_ORGANIZATION_NAME_TAG = "organizationName";
        public const string CONFIG_URL_TAG = "url";
        public const string CONFIG_USER_NAME_TAG = "userName";
        public const string CONFIG_PASSWORD_TAG = "password";
        public const string CONFIG_DOMAIN_TAG = "domain";

        readonly string organizationName;
        readonly string url;
        readonly string userName;
        readonly string password;
        readonly string domain;

        /// <summary>
        /// Lazily created proxies; once built, each one is reused for the life of this object.
        /// </summary>
        MetadataService.MetadataService metadataService;
        CrmService.CrmService crmService;

        public CrmConnectionParameters(string organizationName, string url, string userName, string password, string domain) {
            this.organizationName = organizationName;
            this.url = url;
            this.userName = userName;
            this.password = password;
            this.domain = domain;
        }

        public string UserName => userName;

        public MetadataService.MetadataService GetMetaDataService() {
            if (metadataService == null) {
                MetadataService.CrmAuthenticationToken crmAuthenticationToken = new MetadataService.CrmAuthenticationToken() {
                    AuthenticationType = 0,
                    OrganizationName = organizationName,
                };
                // The endpoint file name is appended to url with no separator, so url must already
                // end with a slash.
                metadataService = new MetadataService.MetadataService {
                    Url = url + "MetadataService.asmx",
                    CrmAuthenticationTokenValue = crmAuthenticationToken,
                    Credentials = new NetworkCredential(userName, password, domain)
                };
            }
            return metadataService;
        }

        public CrmService.CrmService GetCrmService() {
            if (crmService == null) {
                crmService = new CrmService.CrmService();
                var crmAuthenticationToken = new CrmService.CrmAuthenticationToken {
                    AuthenticationType = 0,
                    OrganizationName = organizationName,
                };
                crmService.Url = url + "crmservice.asmx";
                crmService.CrmAuthenticationTokenValue = crmAuthenticationToken;
                crmService.Credentials = new NetworkCredential(userName, password, domain);
            }
            return crmService;
        }

        /// <summary>
        /// Builds a new, uncached proxy on every call. No request is sent here, so getting a
        /// service back says nothing about whether the credentials are valid.
        /// </summary>
        public CrmService.CrmService TestCrmService(string userId, string userPassword) {
            CrmService.CrmService service = new CrmService.CrmService();
            CrmService.CrmAuthenticationToken crmAuthenticationToken = new CrmService.CrmAuthenticationToken {
                AuthenticationType = 0,
                OrganizationName = organizationName,
            };
            service.Url = url + "crmservice.asmx";
            service.CrmAuthenticationTokenValue = crmAuthenticationToken;
            service.Credentials = new NetworkCredential(userId, userPassword, domain);
            return service;
        }

        /// <summary>
        /// An empty or null password fails at once, without a server call. Otherwise the WhoAmI
        /// call is the real check. Any exception inside the try, including the one thrown by the
        /// null check, is replaced by a fresh AuthenticationFailedException, so the original error
        /// detail is not passed on.
        /// </summary>
        public void Authenticate(string userName, string userPassword) {
            if (string.IsNullOrEmpty(userPassword)) {
                throw new AuthenticationFailedException();
            }

            try {
                CrmService.CrmService service = TestCrmService(userName, userPassword);
                if (service == null) {
                    throw new AuthenticationFailedException();
                }
                service.Execute(new CrmService.WhoAmIRequest());

            } catch {
                throw new AuthenticationFailedException();
            }
        }
    }
}
