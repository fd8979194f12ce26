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
    public partial class UpdateUserBaselinesResponse {
        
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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/User/V1")]
    public partial class UpdateUserBaselines {
        
        private int projectObjectIdField;
        
        private int userObjectIdField;
        
        private System.Nullable<int> primaryBaselineObjectIdField;
        
        private bool primaryBaselineObjectIdFieldSpecified;
        
        private System.Nullable<int> secondaryBaselineObjectIdField;
        
        private bool secondaryBaselineObjectIdFieldSpecified;
        
        private System.Nullable<int> tertiaryBaselineObjectIdField;
        
        private bool tertiaryBaselineObjectIdFieldSpecified;
        
        /// <remarks/>
        public int ProjectObjectId {
            get {
                return this.projectObjectIdField;
            }
            set {
                this.projectObjectIdField = value;
            }
        }
        
        /// <remarks/>
        public int UserObjectId {
            get {
                return this.userObjectIdField;
            }
            set {
                this.userObjectIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> PrimaryBaselineObjectId {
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
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> SecondaryBaselineObjectId {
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
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> TertiaryBaselineObjectId {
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
