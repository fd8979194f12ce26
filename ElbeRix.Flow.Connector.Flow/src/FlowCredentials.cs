/*
 * Carries the Flow login and endpoint values that the connector hands to its API source. The user
 * name and password are marked by attributes.
 */
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.Flow
{
    public class FlowCredentials
    {
        [ApiUsername]
        public string Username { get; set; }

        [ApiPassword]
        public string Password { get; set; }

        public string Url { get; set; }

        public string FlowStorageServicesUrl { get; set; }

        public string InstanceName { get; set; }

        #region -- Overrides --

        /// <summary>
        /// Two credentials are equal only when all five strings match exactly under ordinal
        /// comparison. A null value matches a null value. Any object that is not a FlowCredentials
        /// gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var compared = obj as FlowCredentials;
            return compared != null &&
                   compared.InstanceName == this.InstanceName &&
                   compared.Username == this.Username &&
                   compared.Password == this.Password &&
                   compared.Url == this.Url &&
                   compared.FlowStorageServicesUrl == this.FlowStorageServicesUrl;
        }

        #endregion
    }
}
