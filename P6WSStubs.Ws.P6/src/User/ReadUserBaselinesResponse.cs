namespace P6WSStubs.Ws.P6.User {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/User/V1")]
    public partial class ReadUserBaselinesResponse {
        
        private int primaryBaselineObjectIdField;
        
        private bool primaryBaselineObjectIdFieldSpecified;
        
        private int secondaryBaselineObjectIdField;
        
        private bool secondaryBaselineObjectIdFieldSpecified;
        
        private int tertiaryBaselineObjectIdField;
        
        private bool tertiaryBaselineObjectIdFieldSpecified;
        
        /// <remarks/>
        public int PrimaryBaselineObjectId {
            get {
                return this.primaryBaselineObjectIdField;
            }
            set {
                this.primaryBaselineObjectIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PrimaryBaselineObjectIdSpecified {
            get {
                return this.primaryBaselineObjectIdFieldSpecified;
            }
            set {
                this.primaryBaselineObjectIdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int SecondaryBaselineObjectId {
            get {
                return this.secondaryBaselineObjectIdField;
            }
            set {
                this.secondaryBaselineObjectIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SecondaryBaselineObjectIdSpecified {
            get {
                return this.secondaryBaselineObjectIdFieldSpecified;
            }
            set {
                this.secondaryBaselineObjectIdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int TertiaryBaselineObjectId {
            get {
                return this.tertiaryBaselineObjectIdField;
            }
            set {
                this.tertiaryBaselineObjectIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TertiaryBaselineObjectIdSpecified {
            get {
                return this.tertiaryBaselineObjectIdFieldSpecified;
            }
            set {
                this.tertiaryBaselineObjectIdFieldSpecified = value;
            }
        }
    }
}
