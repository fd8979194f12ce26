namespace P6WSStubs.Ws.P6.ActivityCodeType
{
    using System.Xml.Serialization;

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityCodeType/V1")]
    public class ActivityCodeType
    {
        private string nameField;
        private int objectIdField;
        private bool objectIdFieldSpecified;

        public string Name
        {
            get { return nameField; }
            set { nameField = value; }
        }

        public int ObjectId
        {
            get { return objectIdField; }
            set { objectIdField = value; }
        }

        [XmlIgnore]
        public bool ObjectIdSpecified
        {
            get { return objectIdFieldSpecified; }
            set { objectIdFieldSpecified = value; }
        }
    }

    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityCodeType/V1")]
    public enum ActivityCodeTypeFieldType
    {
        Name,
        ObjectId,
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityCodeType/V1")]
    public class ReadActivityCodeTypes
    {
        private ActivityCodeTypeFieldType[] fieldField;
        private string filterField;
        private string orderByField;

        [XmlElement("Field")]
        public ActivityCodeTypeFieldType[] Field
        {
            get { return fieldField; }
            set { fieldField = value; }
        }

        public string Filter
        {
            get { return filterField; }
            set { filterField = value; }
        }

        public string OrderBy
        {
            get { return orderByField; }
            set { orderByField = value; }
        }
    }
}
