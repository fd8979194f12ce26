namespace P6WSStubs.Ws.P6.ResourceAssignment
{
    using System.Xml.Serialization;

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ResourceAssignment/V1")]
    public class ResourceAssignment
    {
        private string activityNameField;
        private int activityObjectIdField;
        private bool activityObjectIdFieldSpecified;
        private System.Nullable<System.DateTime> createDateField;
        private bool createDateFieldSpecified;
        private string createUserField;
        private int objectIdField;
        private bool objectIdFieldSpecified;
        private string resourceIdField;
        private string resourceNameField;

        public string ActivityName
        {
            get { return activityNameField; }
            set { activityNameField = value; }
        }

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

        public string ResourceId
        {
            get { return resourceIdField; }
            set { resourceIdField = value; }
        }

        public string ResourceName
        {
            get { return resourceNameField; }
            set { resourceNameField = value; }
        }
    }

    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ResourceAssignment/V1")]
    public enum ResourceAssignmentFieldType
    {
        ActivityObjectId,
        ActivityStepObjectId,
        ProjectId,
        RemainingOvertimeUnits,
        RemainingUnits,
        ResourceObjectId,
        RoleObjectId,
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ResourceAssignment/V1")]
    public class ReadResourceAssignments
    {
        private ResourceAssignmentFieldType[] fieldField;
        private string filterField;
        private string orderByField;

        [XmlElement("Field")]
        public ResourceAssignmentFieldType[] Field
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

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ResourceAssignment/V1")]
    public class UpdateResourceAssignmentsResponse
    {
        private bool returnField;

        public bool Return
        {
            get { return returnField; }
            set { returnField = value; }
        }
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ResourceAssignment/V1")]
    public class DeleteResourceAssignmentsResponse
    {
        private bool returnField;

        public bool Return
        {
            get { return returnField; }
            set { returnField = value; }
        }
    }
}
