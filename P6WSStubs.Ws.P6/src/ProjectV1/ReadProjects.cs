using System.Xml.Serialization;

namespace P6WSStubs.Ws.P6.ProjectV1 {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Project/V1")]
    public class ReadProjects {
        private ProjectFieldType[] fieldField;
        
        private string filterField;
        
        private string orderByField;

        [System.Xml.Serialization.XmlElementAttribute("Field")]
        public ProjectFieldType[] Field {
            get {
                return this.fieldField;
            }
            set {
                this.fieldField = value;
            }
        }

        public string Filter {
            get {
                return this.filterField;
            }
            set {
                this.filterField = value;
            }
        }

        public string OrderBy {
            get {
                return this.orderByField;
            }
            set {
                this.orderByField = value;
            }
        }
    }
}
