namespace P6WSStubs.Ws.P6.ActivityOwner
{
    using System.Xml.Serialization;

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityOwner/V1")]
    public class ActivityOwner
    {
        private int activityObjectIdField;
        private bool activityObjectIdFieldSpecified;
        private System.Nullable<System.DateTime> createDateField;
        private bool createDateFieldSpecified;
        private string createUserField;
        private int projectObjectIdField;
        private bool projectObjectIdFieldSpecified;
        private int userObjectIdField;
        private bool userObjectIdFieldSpecified;

        public int ActivityObjectId
        {
            get { return activityObjectIdField; }
            set { activityObjectIdField = value; }
        }

        [XmlIgnore]
        public bool ActivityObjectIdSpecified
        {
            get { return activityObjectIdFieldSpecified; }
            set { activityObjectIdFieldSpecified = value; }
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

        public int ProjectObjectId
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

        public int UserObjectId
        {
            get { return userObjectIdField; }
            set { userObjectIdField = value; }
        }

        [XmlIgnore]
        public bool UserObjectIdSpecified
        {
            get { return userObjectIdFieldSpecified; }
            set { userObjectIdFieldSpecified = value; }
        }
    }

    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityOwner/V1")]
    public enum ActivityOwnerFieldType
    {
        ActivityObjectId,
        ActivityOwnerTypeName,
        ActivityOwnerTypeObjectId,
        CreateDate,
        DisplayText,
        ObjectId,
        OwnerTypeName,
        OwnerTypeObjectId,
        ProjectObjectId,
        UserObjectId,
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityOwner/V1")]
    public class ReadActivityOwners
    {
        private ActivityOwnerFieldType[] fieldField;
        private string filterField;
        private string orderByField;

        [XmlElement("Field")]
        public ActivityOwnerFieldType[] Field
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
