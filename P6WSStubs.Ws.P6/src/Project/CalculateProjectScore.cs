namespace P6WSStubs.Ws.P6.Project {
    using System.Xml.Serialization;

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Project/V2")]
    public partial class CalculateProjectScore {
        
        private int projectObjectIdField;
        
        private int[] projectCodeTypeObjectIdField;
        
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
        [System.Xml.Serialization.XmlElementAttribute("ProjectCodeTypeObjectId")]
        public int[] ProjectCodeTypeObjectId {
            get {
                return this.projectCodeTypeObjectIdField;
            }
            set {
                this.projectCodeTypeObjectIdField = value;
            }
        }
    }
}
