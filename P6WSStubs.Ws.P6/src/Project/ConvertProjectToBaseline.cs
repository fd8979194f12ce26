namespace P6WSStubs.Ws.P6.Project {
    using System.Xml.Serialization;

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Project/V2")]
    public partial class ConvertProjectToBaseline {
        
        private int originalProjectObjectIdField;
        
        private int targetProjectObjectIdField;
        
        /// <remarks/>
        public int OriginalProjectObjectId {
            get {
                return this.originalProjectObjectIdField;
            }
            set {
                this.originalProjectObjectIdField = value;
            }
        }
        
        /// <remarks/>
        public int TargetProjectObjectId {
            get {
                return this.targetProjectObjectIdField;
            }
            set {
                this.targetProjectObjectIdField = value;
            }
        }
    }
}
