namespace ElbeRix.Flow.Connector.Dynamics.CRM.CrmService {
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1586.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/CoreTypes")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schemas.microsoft.com/crm/2007/WebServices", IsNullable=true)]
    public partial class CrmAuthenticationToken : System.Web.Services.Protocols.SoapHeader {
        
        private int authenticationTypeField;

        private string crmTicketField;

        private string organizationNameField;

        private System.Guid callerIdField;

        /// <remarks/>
        public int AuthenticationType {
            get {
                return this.authenticationTypeField;
            }
            set {
                this.authenticationTypeField = value;
            }
        }
        
        /// <remarks/>
        public string CrmTicket {
            get {
                return this.crmTicketField;
            }
            set {
                this.crmTicketField = value;
            }
        }
        
        /// <remarks/>
        public string OrganizationName {
            get {
                return this.organizationNameField;
            }
            set {
                this.organizationNameField = value;
            }
        }
        
        /// <remarks/>
        public System.Guid CallerId {
            get {
                return this.callerIdField;
            }
            set {
                this.callerIdField = value;
            }
        }
    }
}
