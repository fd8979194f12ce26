namespace P6WSStubs.Ws.P6.Project
{
    using System.Xml.Serialization;

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Project/V2")]
    public class Project
    {
        private bool activityPercentCompleteBasedOnActivityStepsField;
        private bool activityPercentCompleteBasedOnActivityStepsFieldSpecified;
        private System.Nullable<System.DateTime> createDateField;
        private bool createDateFieldSpecified;
        private string createUserField;
        private string descriptionField;
        private string idField;
        private string nameField;
        private int objectIdField;
        private bool objectIdFieldSpecified;
        private int parentEPSObjectIdField;
        private bool parentEPSObjectIdFieldSpecified;
        private string riskLevelField;
        private string statusField;

        public bool ActivityPercentCompleteBasedOnActivitySteps
        {
            get { return activityPercentCompleteBasedOnActivityStepsField; }
            set { activityPercentCompleteBasedOnActivityStepsField = value; }
        }

        [XmlIgnore]
        public bool ActivityPercentCompleteBasedOnActivityStepsSpecified
        {
            get { return activityPercentCompleteBasedOnActivityStepsFieldSpecified; }
            set { activityPercentCompleteBasedOnActivityStepsFieldSpecified = value; }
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

        public int ParentEPSObjectId
        {
            get { return parentEPSObjectIdField; }
            set { parentEPSObjectIdField = value; }
        }

        [XmlIgnore]
        public bool ParentEPSObjectIdSpecified
        {
            get { return parentEPSObjectIdFieldSpecified; }
            set { parentEPSObjectIdFieldSpecified = value; }
        }

        public string RiskLevel
        {
            get { return riskLevelField; }
            set { riskLevelField = value; }
        }

        public string Status
        {
            get { return statusField; }
            set { statusField = value; }
        }
    }

    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Project/V2")]
    public enum ProjectFieldType
    {
        ActivityIdIncrement,
        ActivityIdPrefix,
        ActivityIdSource,
        ActivityIdSuffix,
        CalendarObjectId,
        CheckOutStatus,
        CheckOutUserObjectId,
        DefaultPriceTimeUnits,
        ObjectId,
        OriginalProjectObjectId,
    }
}
