namespace ElbeRix.Flow.Client.Web.Authenticator
{
    using System;
    using System.Configuration;
    using System.Linq;
    using System.Web;

    public class Global : HttpApplication
    {
        #region Private Constants
        /// <summary>
        /// Key of app setting element with the allowed origins
        /// </summary>
        private const string ALLOWED_ORIGINS = "AllowedOrigins";
        
        /// <summary>
        /// Key of app setting element with the allowed headers
        /// </summary>
        private const string ALLOWED_HEADERS = "AllowedHeaders";
        #endregion

        #region Protected Methods
        /// <summary>
        /// This Method is needed to allow Cross Origin Requests and Pre-Flight Requests (with OPTIONS method)
        /// This will stop any OPTIONS requests and send back the respose when allowed headers are configured
        /// </summary>
        protected void Application_AuthenticateRequest(object sender, EventArgs e)
        {
            // The origin header is added only when the setting exists and lists the caller's
            // Origin header exactly.
            Uri requestOrigin;
            if (ConfigurationManager.AppSettings.AllKeys.Contains(ALLOWED_ORIGINS) &&
                Uri.TryCreate(Request.Headers["Origin"], UriKind.Absolute, out requestOrigin) &&
                !string.IsNullOrEmpty(GetAllowedOriginOrEmpty(ConfigurationManager.AppSettings[ALLOWED_ORIGINS], requestOrigin)))
            {
                Response.AddHeader("Access-Control-Allow-Origin", GetAllowedOriginOrEmpty(ConfigurationManager.AppSettings[ALLOWED_ORIGINS], requestOrigin));
                Response.AddHeader("Access-Control-Allow-Credentials", "true");
            }

            // OPTIONS requests end here only when AllowedHeaders is configured; otherwise they
            // continue through the pipeline.
            if (Context.Request.HttpMethod.Equals("OPTIONS") && ConfigurationManager.AppSettings.AllKeys.Contains(ALLOWED_HEADERS))
            {
                Response.AddHeader("Access-Control-Allow-Methods", "GET, POST, OPTIONS");
                Response.AddHeader("Access-Control-Allow-Headers", ConfigurationManager.AppSettings[ALLOWED_HEADERS]);
                Response.StatusCode = 200;
                // Skips the handler so a preflight never triggers a login.
                Context.ApplicationInstance.CompleteRequest();
            }
        }

        /// <summary>
        /// AllowedOrigins is space separated; blank entries from repeated spaces are dropped.
        /// Returns the matching entry or an empty string, never null.
        /// </summary>
        public string GetAllowedOriginOrEmpty(string allowedOrigins, Uri currentOrigin)
        {
            var currentOriginString = GetCurrentOrigin(currentOrigin);
            return allowedOrigins.Split(' ').Where(x => !string.IsNullOrWhiteSpace(x)).FirstOrDefault(s => s.Equals(currentOriginString)) ?? "";            
        }

        /// <summary>
        /// Builds the scheme, host and port text compared against AllowedOrigins.
        /// </summary>
        public string GetCurrentOrigin(Uri currentOrigin)
        {
            if (currentOrigin.IsDefaultPort && currentOrigin.OriginalString.StartsWith($"{ currentOrigin.Scheme}://{ currentOrigin.Host}:{ currentOrigin.Port}"))
            {
                return $"{ currentOrigin.Scheme}://{ currentOrigin.Host}:{ currentOrigin.Port}";
            }

            return currentOrigin.Scheme + "://" + currentOrigin.Host + (!currentOrigin.IsDefaultPort ? $":{ currentOrigin.Port}" : string.Empty);
        }
        #endregion 
    }
}
