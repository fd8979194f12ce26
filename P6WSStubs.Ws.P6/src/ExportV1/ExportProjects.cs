namespace P6WSStubs.Ws.P6.ExportV1 {
    using System.Xml.Serialization;

    
    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    public class ExportProjectsResponse {
        
        private byte[] projectDataField;

        [XmlElement(DataType="base64Binary")]
        public byte[] ProjectData {
            get {
                return this.projectDataField;
            }
            set {
                this.projectDataField = value;
            }
        }
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    public class ExportProjects {
        
        private string encodingField;
        
        private FileTypeType fileTypeField;

        private bool fileTypeFieldSpecified;

        private LineSeparator lineSeparatorField;

        private bool lineSeparatorFieldSpecified;

        private int[] projectObjectIdField;

        private SpreadPeriodType spreadPeriodTypeField;

        private bool spreadPeriodTypeFieldSpecified;
        
        private string spacingField;
        
        private BusinessObjectOptions businessObjectOptionsField;
        
        public string Encoding {
            get {
                return this.encodingField;
            }
            set {
                this.encodingField = value;
            }
        }

        public FileTypeType FileType {
            get {
                return this.fileTypeField;
            }
            set {
                this.fileTypeField = value;
            }
        }

        [XmlIgnore()]
        public bool FileTypeSpecified {
            get {
                return this.fileTypeFieldSpecified;
            }
            set {
                this.fileTypeFieldSpecified = value;
            }
        }

        public LineSeparator LineSeparator {
            get {
                return this.lineSeparatorField;
            }
            set {
                this.lineSeparatorField = value;
            }
        }

        [XmlIgnore()]
        public bool LineSeparatorSpecified {
            get {
                return this.lineSeparatorFieldSpecified;
            }
            set {
                this.lineSeparatorFieldSpecified = value;
            }
        }

        [XmlElement("ProjectObjectId")]
        public int[] ProjectObjectId {
            get {
                return this.projectObjectIdField;
            }
            set {
                this.projectObjectIdField = value;
            }
        }

        public SpreadPeriodType SpreadPeriodType {
            get {
                return this.spreadPeriodTypeField;
            }
            set {
                this.spreadPeriodTypeField = value;
            }
        }

        [XmlIgnore()]
        public bool SpreadPeriodTypeSpecified {
            get {
                return this.spreadPeriodTypeFieldSpecified;
            }
            set {
                this.spreadPeriodTypeFieldSpecified = value;
            }
        }

        public string Spacing {
            get {
                return this.spacingField;
            }
            set {
                this.spacingField = value;
            }
        }
        
        public BusinessObjectOptions BusinessObjectOptions {
            get {
                return this.businessObjectOptionsField;
            }
            set {
                this.businessObjectOptionsField = value;
            }
        }
    }
    
    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    public class ExportProjectResponse {
        
        private byte[] projectDataField;

        [XmlElement(DataType="base64Binary")]
        public byte[] ProjectData {
            get {
                return this.projectDataField;
            }
            set {
                this.projectDataField = value;
            }
        }
    }
}
