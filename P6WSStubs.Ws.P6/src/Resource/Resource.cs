namespace P6WSStubs.Ws.P6.Resource
{
    using System.Xml.Serialization;

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Resource/V1")]
    public class Resource
    {
        private System.Nullable<System.DateTime> createDateField;
        private bool createDateFieldSpecified;
        private string createUserField;
        private string idField;
        private string nameField;
        private int objectIdField;
        private bool objectIdFieldSpecified;
        private string titleField;
        private string userNameField;
        private System.Nullable<int> userObjectIdField;
        private bool userObjectIdFieldSpecified;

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

        public string Id
        {
            get { return idField; }
            set { idField = value; }
        }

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

        public string Title
        {
            get { return titleField; }
            set { titleField = value; }
        }

        public string UserName
        {
            get { return userNameField; }
            set { userNameField = value; }
        }

        [XmlElement(IsNullable=true)]
        public System.Nullable<int> UserObjectId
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
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Resource/V1")]
    public enum ResourceFieldType
    {
        CostAccountObjectId,
        CurveObjectId,
        EmployeeId,
        Id,
        Name,
        ObjectId,
        ParentObjectId,
        RoleObjectId,
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Resource/V1")]
    public class ReadResources
    {
        private ResourceFieldType[] fieldField;
        private string filterField;
        private string orderByField;

        [XmlElement("Field")]
        public ResourceFieldType[] Field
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
