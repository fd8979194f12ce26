namespace P6WSStubs.Ws.P6.UDFCode
{
    using System.Xml.Serialization;

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/UDFCode/V1")]
    public class UDFCode
    {
        private int codeTypeObjectIdField;
        private bool codeTypeObjectIdFieldSpecified;
        private string codeTypeTitleField;
        private string codeValueField;
        private System.Nullable<System.DateTime> createDateField;
        private bool createDateFieldSpecified;
        private string createUserField;
        private string descriptionField;
        private int objectIdField;
        private bool objectIdFieldSpecified;

        public int CodeTypeObjectId
        {
            get { return codeTypeObjectIdField; }
            set { codeTypeObjectIdField = value; }
        }

        [XmlIgnore]
        public bool CodeTypeObjectIdSpecified
        {
            get { return codeTypeObjectIdFieldSpecified; }
            set { codeTypeObjectIdFieldSpecified = value; }
        }

        public string CodeTypeTitle
        {
            get { return codeTypeTitleField; }
            set { codeTypeTitleField = value; }
        }

        public string CodeValue
        {
            get { return codeValueField; }
            set { codeValueField = value; }
        }

        [XmlElement(IsNullable=true)]
        public System.Nullable<System.DateTime> CreateDate
        {
            get { return createDateField; }
            set { createDateField = value; }
        }

        [XmlIgnore]
        public bool CreateDateSpecified
        {
            get { return createDateFieldSpecified; }
            set { createDateFieldSpecified = value; }
        }

        public string CreateUser
        {
            get { return createUserField; }
            set { createUserField = value; }
        }

        public string Description
        {
            get { return descriptionField; }
            set { descriptionField = value; }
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
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/UDFCode/V1")]
    public enum UDFCodeFieldType
    {
        Color,
        Description,
        ObjectId,
        ParentObjectId,
        SequenceNumber,
        UDFTypeObjectId,
        Value,
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/UDFCode/V1")]
    public class ReadUDFCodes
    {
        private UDFCodeFieldType[] fieldField;
        private string filterField;
        private string orderByField;

        [XmlElement("Field")]
        public UDFCodeFieldType[] Field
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
