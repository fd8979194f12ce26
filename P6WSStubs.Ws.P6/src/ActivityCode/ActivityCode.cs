namespace P6WSStubs.Ws.P6.ActivityCode
{
    using System.Xml.Serialization;

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityCode/V1")]
    public class ActivityCode
    {
        private string codeTypeNameField;
        private int codeTypeObjectIdField;
        private bool codeTypeObjectIdFieldSpecified;
        private string codeValueField;
        private System.Nullable<System.DateTime> createDateField;
        private bool createDateFieldSpecified;
        private string createUserField;
        private string descriptionField;
        private int objectIdField;
        private bool objectIdFieldSpecified;
        private System.Nullable<int> parentObjectIdField;
        private bool parentObjectIdFieldSpecified;
        private System.Nullable<int> projectObjectIdField;
        private bool projectObjectIdFieldSpecified;
        private int sequenceNumberField;
        private bool sequenceNumberFieldSpecified;

        public string CodeTypeName
        {
            get { return codeTypeNameField; }
            set { codeTypeNameField = value; }
        }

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

        [XmlElement(IsNullable=true)]
        public System.Nullable<int> ParentObjectId
        {
            get { return parentObjectIdField; }
            set { parentObjectIdField = value; }
        }

        [XmlIgnore]
        public bool ParentObjectIdSpecified
        {
            get { return parentObjectIdFieldSpecified; }
            set { parentObjectIdFieldSpecified = value; }
        }

        [XmlElement(IsNullable=true)]
        public System.Nullable<int> ProjectObjectId
        {
            get { return projectObjectIdField; }
            set { projectObjectIdField = value; }
        }

        [XmlIgnore]
        public bool ProjectObjectIdSpecified
        {
            get { return projectObjectIdFieldSpecified; }
            set { projectObjectIdFieldSpecified = value; }
        }

        public int SequenceNumber
        {
            get { return sequenceNumberField; }
            set { sequenceNumberField = value; }
        }

        [XmlIgnore]
        public bool SequenceNumberSpecified
        {
            get { return sequenceNumberFieldSpecified; }
            set { sequenceNumberFieldSpecified = value; }
        }
    }

    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityCode/V1")]
    public enum ActivityCodeFieldType
    {
        ActivityCodeTypeObjectId,
        CodeValue,
        Color,
        Description,
        ID,
        Name,
        ObjectId,
        ParentObjectId,
        ProjectObjectId,
        SequenceNumber,
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityCode/V1")]
    public class ReadActivityCodes
    {
        private ActivityCodeFieldType[] fieldField;
        private string filterField;
        private string orderByField;

        [XmlElement("Field")]
        public ActivityCodeFieldType[] Field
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
