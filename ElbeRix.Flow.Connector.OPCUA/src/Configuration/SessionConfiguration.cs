/*
 * Describes the settings of one OPC UA session as a data contract, with defaults that apply when
 * nothing else is set. Each public setting names a path under
 * AppConfig.DefaultSessionConfiguration through ConfigurationMapping and marks Init, Start and
 * Intervall as its default runtime modes. The internal locale list carries neither of these
 * attributes.
 */
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Engine.Model.Variables;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.OPCUA.Configuration
{
    [DataContract]
    public class SessionConfiguration
    {
        [DisplayName("Session name")]
        [DataMember]
        [ConfigurationMapping("AppConfig.DefaultSessionConfiguration.SessionName")]
        [DefaultRuntimeMode(RuntimeMode.Init | RuntimeMode.Start | RuntimeMode.Intervall)]
        public string SessionName
        {
            get;
            set;
        }

        [DisplayName("Update before connect")]
        [DataMember]
        [ConfigurationMapping("AppConfig.DefaultSessionConfiguration.UpdateBeforeConnect")]
        [DefaultRuntimeMode(RuntimeMode.Init | RuntimeMode.Start | RuntimeMode.Intervall)]
        public bool UpdateBeforeConnect
        {
            get;
            set;
        }

        /// <summary>
        /// Being internal, this list is hidden from anything that reads only public properties, yet
        /// DataMember still lets a data-contract serializer include it. It stays null until
        /// assigned.
        /// </summary>
        [DisplayName("Preferred locales")]
        [DataMember]
        internal IList<string> PreferredLocales
        {
            get;
            set;
        }

        /// <summary>
        /// SessionName starts null and UpdateBeforeConnect starts false, while the two timeouts and
        /// CheckDomain get the explicit defaults set on their own lines.
        /// </summary>
        [DisplayName("Session timeout")]
        [DataMember]
        [ConfigurationMapping("AppConfig.DefaultSessionConfiguration.SessionTimeout")]
        [DefaultRuntimeMode(RuntimeMode.Init | RuntimeMode.Start | RuntimeMode.Intervall)]
        public int SessionTimeout
        {
            get;
            set;
        } = 1800000;

        [DisplayName("Check domain")]
        [DataMember]
        [ConfigurationMapping("AppConfig.DefaultSessionConfiguration.CheckDomain")]
        [DefaultRuntimeMode(RuntimeMode.Init | RuntimeMode.Start | RuntimeMode.Intervall)]
        public bool CheckDomain
        {
            get;
            set;
        } = true;

        [DisplayName("Operation timeout")]
        [DataMember]
        [ConfigurationMapping("AppConfig.DefaultSessionConfiguration.OperationTimeout")]
        [DefaultRuntimeMode(RuntimeMode.Init | RuntimeMode.Start | RuntimeMode.Intervall)]
        public int OperationTimeout
        {
            get;
            set;
        } = 5000;
    }
}
