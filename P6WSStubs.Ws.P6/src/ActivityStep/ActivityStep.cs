namespace P6WSStubs.Ws.P6.ActivityStep
{
    using System.Xml.Serialization;

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityStep/V1")]
    public class ActivityStep
    {
        private string activityIdField;
        private int activityObjectIdField;
        private bool activityObjectIdFieldSpecified;
        private System.Nullable<System.DateTime> createDateField;
        private bool createDateFieldSpecified;
        private string createUserField;
        private string descriptionField;
        private bool isCompletedField;
        private bool isCompletedFieldSpecified;
        private System.Nullable<System.DateTime> lastUpdateDateField;
        private bool lastUpdateDateFieldSpecified;
        private string nameField;
        private int objectIdField;
        private bool objectIdFieldSpecified;
        private System.Nullable<double> percentCompleteField;
        private bool percentCompleteFieldSpecified;
        private string projectIdField;
        private int projectObjectIdField;
        private bool projectObjectIdFieldSpecified;
        private System.Nullable<double> weightField;
        private bool weightFieldSpecified;
        private System.Nullable<double> weightPercentField;
        private bool weightPercentFieldSpecified;

        public string ActivityId
        {
            get { return activityIdField; }
            set { activityIdField = value; }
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

        public string Description
        {
            get { return descriptionField; }
            set { descriptionField = value; }
        }

        public bool IsCompleted
        {
            get { return isCompletedField; }
            set { isCompletedField = value; }
        }

        [XmlIgnore]
        public bool IsCompletedSpecified
        {
            get { return isCompletedFieldSpecified; }
            set { isCompletedFieldSpecified = value; }
        }

        [XmlElement(IsNullable=true)]
        public System.Nullable<System.DateTime> LastUpdateDate
        {
            get { return lastUpdateDateField; }
            set { lastUpdateDateField = value; }
        }

        [XmlIgnore]
        public bool LastUpdateDateSpecified
        {
            get { return lastUpdateDateFieldSpecified; }
            set { lastUpdateDateFieldSpecified = value; }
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

        [XmlElement(IsNullable=true)]
        public System.Nullable<double> PercentComplete
        {
            get { return percentCompleteField; }
            set { percentCompleteField = value; }
        }

        [XmlIgnore]
        public bool PercentCompleteSpecified
        {
            get { return percentCompleteFieldSpecified; }
            set { percentCompleteFieldSpecified = value; }
        }

        public string ProjectId
        {
            get { return projectIdField; }
            set { projectIdField = value; }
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

        [XmlElement(IsNullable=true)]
        public System.Nullable<double> Weight
        {
            get { return weightField; }
            set { weightField = value; }
        }

        [XmlIgnore]
        public bool WeightSpecified
        {
            get { return weightFieldSpecified; }
            set { weightFieldSpecified = value; }
        }

        [XmlElement(IsNullable=true)]
        public System.Nullable<double> WeightPercent
        {
            get { return weightPercentField; }
            set { weightPercentField = value; }
        }

        [XmlIgnore]
        public bool WeightPercentSpecified
        {
            get { return weightPercentFieldSpecified; }
            set { weightPercentFieldSpecified = value; }
        }
    }

    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityStep/V1")]
    public enum ActivityStepFieldType
    {
        ActivityObjectId,
        ApproveDate,
        ApprovedByUserObjectId,
        CompleteFlag,
        Name,
        ObjectId,
        OwnerUserObjectId,
        PerformedByUserObjectId,
        ProjectObjectId,
        ResourceObjectId,
        WeightPercent,
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityStep/V1")]
    public class ReadActivitySteps
    {
        private ActivityStepFieldType[] fieldField;
        private string filterField;
        private string orderByField;

        [XmlElement("Field")]
        public ActivityStepFieldType[] Field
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
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityStep/V1")]
    public class UpdateActivityStepsResponse
    {
        private bool returnField;

        public bool Return
        {
            get { return returnField; }
            set { returnField = value; }
        }
    }
}
