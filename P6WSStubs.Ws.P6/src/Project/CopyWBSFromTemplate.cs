namespace P6WSStubs.Ws.P6.Project {
    using System.Xml.Serialization;

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Project/V2")]
    public partial class CopyWBSFromTemplate {
        
        private int objectIdField;
        
        private int templateWbsObjectIdField;
        
        /// <remarks/>
        public int ObjectId {
            get {
                return this.objectIdField;
            }
            set {
                this.objectIdField = value;
            }
        }
        
        /// <remarks/>
        public int TemplateWbsObjectId {
            get {
                return this.templateWbsObjectIdField;
            }
            set {
                this.templateWbsObjectIdField = value;
            }
        }
    }
}
