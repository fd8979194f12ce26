namespace P6WSStubs.Ws.P6.ActivityCodeAssignment
{
    using System.Xml.Serialization;

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityCodeAssignment/V1")]
    public class ActivityCodeAssignment
    {
        private string activityCodeDescriptionField;
        private int activityCodeObjectIdField;
        private bool activityCodeObjectIdFieldSpecified;
        private string activityCodeTypeNameField;
        private int activityCodeTypeObjectIdField;
        private bool activityCodeTypeObjectIdFieldSpecified;
        private string activityCodeValueField;
        private string activityIdField;
        private string activityNameField;
        private int activityObjectIdField;
        private bool activityObjectIdFieldSpecified;
        private System.Nullable<System.DateTime> createDateField;
        private bool createDateFieldSpecified;
        private string createUserField;
        private string projectIdField;
        private System.Nullable<int> projectObjectIdField;
        private bool projectObjectIdFieldSpecified;

        public string ActivityCodeDescription
        {
            get { return activityCodeDescriptionField; }
            set { activityCodeDescriptionField = value; }
        }

        public int ActivityCodeObjectId
        {
            get { return activityCodeObjectIdField; }
            set { activityCodeObjectIdField = value; }
        }

        [XmlIgnore]
        public bool ActivityCodeObjectIdSpecified
        {
            get { return activityCodeObjectIdFieldSpecified; }
            set { activityCodeObjectIdFieldSpecified = value; }
        }

        public string ActivityCodeTypeName
        {
            get { return activityCodeTypeNameField; }
            set { activityCodeTypeNameField = value; }
        }

        public int ActivityCodeTypeObjectId
        {
            get { return activityCodeTypeObjectIdField; }
            set { activityCodeTypeObjectIdField = value; }
        }

        [XmlIgnore]
        public bool ActivityCodeTypeObjectIdSpecified
        {
            get { return activityCodeTypeObjectIdFieldSpecified; }
            set { activityCodeTypeObjectIdFieldSpecified = value; }
        }

        public string ActivityCodeValue
        {
            get { return activityCodeValueField; }
            set { activityCodeValueField = value; }
        }

        public string ActivityId
        {
            get { return activityIdField; }
            set { activityIdField = value; }
        }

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

        public string ProjectId
        {
            get { return projectIdField; }
            set { projectIdField = value; }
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
    }

    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityCodeAssignment/V1")]
    public enum ActivityCodeAssignmentFieldType
    {
        ActivityCodeName,
        ActivityCodeObjectId,
        ActivityCodeTypeName,
        ActivityCodeTypeObjectId,
        ActivityCodeValue,
        ActivityId,
        ActivityObjectId,
        IsPrimary,
        ObjectId,
        ProjectId,
        ProjectObjectId,
        WBSObjectId,
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityCodeAssignment/V1")]
    public class ReadActivityCodeAssignments
    {
        private ActivityCodeAssignmentFieldType[] fieldField;
        private string filterField;
        private string orderByField;

        [XmlElement("Field")]
        public ActivityCodeAssignmentFieldType[] Field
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
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityCodeAssignment/V1")]
    public class UpdateActivityCodeAssignmentsResponse
    {
        private bool returnField;

        public bool Return
        {
            get { return returnField; }
            set { returnField = value; }
        }
    }
}
