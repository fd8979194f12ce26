namespace P6WSStubs.Ws.P6.Activity
{
    using System.Xml.Serialization;

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Activity/V1")]
    public class Activity
    {
        private System.Nullable<System.DateTime> actualFinishDateField;
        private bool actualFinishDateFieldSpecified;
        private double actualLaborUnitsField;
        private bool actualLaborUnitsFieldSpecified;
        private System.Nullable<System.DateTime> actualStartDateField;
        private bool actualStartDateFieldSpecified;
        private System.Nullable<double> costPercentCompleteField;
        private bool costPercentCompleteFieldSpecified;
        private System.Nullable<System.DateTime> createDateField;
        private bool createDateFieldSpecified;
        private string createUserField;
        private System.Nullable<System.DateTime> earlyFinishDateField;
        private bool earlyFinishDateFieldSpecified;
        private System.Nullable<System.DateTime> earlyStartDateField;
        private bool earlyStartDateFieldSpecified;
        private System.Nullable<System.DateTime> expectedFinishDateField;
        private bool expectedFinishDateFieldSpecified;
        private System.DateTime finishDateField;
        private bool finishDateFieldSpecified;
        private string idField;
        private System.Nullable<System.DateTime> lastUpdateDateField;
        private bool lastUpdateDateFieldSpecified;
        private System.Nullable<System.DateTime> lateFinishDateField;
        private bool lateFinishDateFieldSpecified;
        private string nameField;
        private int objectIdField;
        private bool objectIdFieldSpecified;
        private System.Nullable<double> percentCompleteField;
        private bool percentCompleteFieldSpecified;
        private System.Nullable<double> performancePercentCompleteField;
        private bool performancePercentCompleteFieldSpecified;
        private double plannedDurationField;
        private bool plannedDurationFieldSpecified;
        private System.Nullable<System.DateTime> plannedFinishDateField;
        private bool plannedFinishDateFieldSpecified;
        private System.Nullable<System.DateTime> primaryConstraintDateField;
        private bool primaryConstraintDateFieldSpecified;
        private string primaryConstraintTypeField;
        private string projectIdField;
        private string projectNameField;
        private int projectObjectIdField;
        private bool projectObjectIdFieldSpecified;
        private System.Nullable<double> remainingDurationField;
        private bool remainingDurationFieldSpecified;
        private System.Nullable<System.DateTime> remainingEarlyFinishDateField;
        private bool remainingEarlyFinishDateFieldSpecified;
        private System.Nullable<System.DateTime> remainingEarlyStartDateField;
        private bool remainingEarlyStartDateFieldSpecified;
        private double remainingLaborUnitsField;
        private bool remainingLaborUnitsFieldSpecified;
        private System.Nullable<System.DateTime> reviewFinishDateField;
        private bool reviewFinishDateFieldSpecified;
        private bool reviewRequiredField;
        private bool reviewRequiredFieldSpecified;
        private string reviewStatusField;
        private System.Nullable<double> schedulePercentCompleteField;
        private bool schedulePercentCompleteFieldSpecified;
        private System.DateTime startDateField;
        private bool startDateFieldSpecified;
        private ActivityStatus statusField;
        private bool statusFieldSpecified;
        private string wBSCodeField;
        private string wBSNameField;

        [XmlElement(IsNullable=true)]
        public System.Nullable<System.DateTime> ActualFinishDate
        {
            get { return actualFinishDateField; }
            set { actualFinishDateField = value; }
        }

        [XmlIgnore]
        public bool ActualFinishDateSpecified
        {
            get { return actualFinishDateFieldSpecified; }
            set { actualFinishDateFieldSpecified = value; }
        }

        public double ActualLaborUnits
        {
            get { return actualLaborUnitsField; }
            set { actualLaborUnitsField = value; }
        }

        [XmlIgnore]
        public bool ActualLaborUnitsSpecified
        {
            get { return actualLaborUnitsFieldSpecified; }
            set { actualLaborUnitsFieldSpecified = value; }
        }

        [XmlElement(IsNullable=true)]
        public System.Nullable<System.DateTime> ActualStartDate
        {
            get { return actualStartDateField; }
            set { actualStartDateField = value; }
        }

        [XmlIgnore]
        public bool ActualStartDateSpecified
        {
            get { return actualStartDateFieldSpecified; }
            set { actualStartDateFieldSpecified = value; }
        }

        [XmlElement(IsNullable=true)]
        public System.Nullable<double> CostPercentComplete
        {
            get { return costPercentCompleteField; }
            set { costPercentCompleteField = value; }
        }

        [XmlIgnore]
        public bool CostPercentCompleteSpecified
        {
            get { return costPercentCompleteFieldSpecified; }
            set { costPercentCompleteFieldSpecified = value; }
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

        [XmlElement(IsNullable=true)]
        public System.Nullable<System.DateTime> EarlyFinishDate
        {
            get { return earlyFinishDateField; }
            set { earlyFinishDateField = value; }
        }

        [XmlIgnore]
        public bool EarlyFinishDateSpecified
        {
            get { return earlyFinishDateFieldSpecified; }
            set { earlyFinishDateFieldSpecified = value; }
        }

        [XmlElement(IsNullable=true)]
        public System.Nullable<System.DateTime> EarlyStartDate
        {
            get { return earlyStartDateField; }
            set { earlyStartDateField = value; }
        }

        [XmlIgnore]
        public bool EarlyStartDateSpecified
        {
            get { return earlyStartDateFieldSpecified; }
            set { earlyStartDateFieldSpecified = value; }
        }

        [XmlElement(IsNullable=true)]
        public System.Nullable<System.DateTime> ExpectedFinishDate
        {
            get { return expectedFinishDateField; }
            set { expectedFinishDateField = value; }
        }

        [XmlIgnore]
        public bool ExpectedFinishDateSpecified
        {
            get { return expectedFinishDateFieldSpecified; }
            set { expectedFinishDateFieldSpecified = value; }
        }

        public System.DateTime FinishDate
        {
            get { return finishDateField; }
            set { finishDateField = value; }
        }

        [XmlIgnore]
        public bool FinishDateSpecified
        {
            get { return finishDateFieldSpecified; }
            set { finishDateFieldSpecified = value; }
        }

        public string Id
        {
            get { return idField; }
            set { idField = value; }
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

        [XmlElement(IsNullable=true)]
        public System.Nullable<System.DateTime> LateFinishDate
        {
            get { return lateFinishDateField; }
            set { lateFinishDateField = value; }
        }

        [XmlIgnore]
        public bool LateFinishDateSpecified
        {
            get { return lateFinishDateFieldSpecified; }
            set { lateFinishDateFieldSpecified = value; }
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

        [XmlElement(IsNullable=true)]
        public System.Nullable<double> PerformancePercentComplete
        {
            get { return performancePercentCompleteField; }
            set { performancePercentCompleteField = value; }
        }

        [XmlIgnore]
        public bool PerformancePercentCompleteSpecified
        {
            get { return performancePercentCompleteFieldSpecified; }
            set { performancePercentCompleteFieldSpecified = value; }
        }

        public double PlannedDuration
        {
            get { return plannedDurationField; }
            set { plannedDurationField = value; }
        }

        [XmlIgnore]
        public bool PlannedDurationSpecified
        {
            get { return plannedDurationFieldSpecified; }
            set { plannedDurationFieldSpecified = value; }
        }

        [XmlElement(IsNullable=true)]
        public System.Nullable<System.DateTime> PlannedFinishDate
        {
            get { return plannedFinishDateField; }
            set { plannedFinishDateField = value; }
        }

        [XmlIgnore]
        public bool PlannedFinishDateSpecified
        {
            get { return plannedFinishDateFieldSpecified; }
            set { plannedFinishDateFieldSpecified = value; }
        }

        [XmlElement(IsNullable=true)]
        public System.Nullable<System.DateTime> PrimaryConstraintDate
        {
            get { return primaryConstraintDateField; }
            set { primaryConstraintDateField = value; }
        }

        [XmlIgnore]
        public bool PrimaryConstraintDateSpecified
        {
            get { return primaryConstraintDateFieldSpecified; }
            set { primaryConstraintDateFieldSpecified = value; }
        }

        public string PrimaryConstraintType
        {
            get { return primaryConstraintTypeField; }
            set { primaryConstraintTypeField = value; }
        }

        public string ProjectId
        {
            get { return projectIdField; }
            set { projectIdField = value; }
        }

        public string ProjectName
        {
            get { return projectNameField; }
            set { projectNameField = value; }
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
        public System.Nullable<double> RemainingDuration
        {
            get { return remainingDurationField; }
            set { remainingDurationField = value; }
        }

        [XmlIgnore]
        public bool RemainingDurationSpecified
        {
            get { return remainingDurationFieldSpecified; }
            set { remainingDurationFieldSpecified = value; }
        }

        [XmlElement(IsNullable=true)]
        public System.Nullable<System.DateTime> RemainingEarlyFinishDate
        {
            get { return remainingEarlyFinishDateField; }
            set { remainingEarlyFinishDateField = value; }
        }

        [XmlIgnore]
        public bool RemainingEarlyFinishDateSpecified
        {
            get { return remainingEarlyFinishDateFieldSpecified; }
            set { remainingEarlyFinishDateFieldSpecified = value; }
        }

        [XmlElement(IsNullable=true)]
        public System.Nullable<System.DateTime> RemainingEarlyStartDate
        {
            get { return remainingEarlyStartDateField; }
            set { remainingEarlyStartDateField = value; }
        }

        [XmlIgnore]
        public bool RemainingEarlyStartDateSpecified
        {
            get { return remainingEarlyStartDateFieldSpecified; }
            set { remainingEarlyStartDateFieldSpecified = value; }
        }

        public double RemainingLaborUnits
        {
            get { return remainingLaborUnitsField; }
            set { remainingLaborUnitsField = value; }
        }

        [XmlIgnore]
        public bool RemainingLaborUnitsSpecified
        {
            get { return remainingLaborUnitsFieldSpecified; }
            set { remainingLaborUnitsFieldSpecified = value; }
        }

        [XmlElement(IsNullable=true)]
        public System.Nullable<System.DateTime> ReviewFinishDate
        {
            get { return reviewFinishDateField; }
            set { reviewFinishDateField = value; }
        }

        [XmlIgnore]
        public bool ReviewFinishDateSpecified
        {
            get { return reviewFinishDateFieldSpecified; }
            set { reviewFinishDateFieldSpecified = value; }
        }

        public bool ReviewRequired
        {
            get { return reviewRequiredField; }
            set { reviewRequiredField = value; }
        }

        [XmlIgnore]
        public bool ReviewRequiredSpecified
        {
            get { return reviewRequiredFieldSpecified; }
            set { reviewRequiredFieldSpecified = value; }
        }

        public string ReviewStatus
        {
            get { return reviewStatusField; }
            set { reviewStatusField = value; }
        }

        [XmlElement(IsNullable=true)]
        public System.Nullable<double> SchedulePercentComplete
        {
            get { return schedulePercentCompleteField; }
            set { schedulePercentCompleteField = value; }
        }

        [XmlIgnore]
        public bool SchedulePercentCompleteSpecified
        {
            get { return schedulePercentCompleteFieldSpecified; }
            set { schedulePercentCompleteFieldSpecified = value; }
        }

        public System.DateTime StartDate
        {
            get { return startDateField; }
            set { startDateField = value; }
        }

        [XmlIgnore]
        public bool StartDateSpecified
        {
            get { return startDateFieldSpecified; }
            set { startDateFieldSpecified = value; }
        }

        public ActivityStatus Status
        {
            get { return statusField; }
            set { statusField = value; }
        }

        [XmlIgnore]
        public bool StatusSpecified
        {
            get { return statusFieldSpecified; }
            set { statusFieldSpecified = value; }
        }

        public string WBSCode
        {
            get { return wBSCodeField; }
            set { wBSCodeField = value; }
        }

        public string WBSName
        {
            get { return wBSNameField; }
            set { wBSNameField = value; }
        }
    }

    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Activity/V1")]
    public enum ActivityStatus
    {
        [XmlEnum("Not Started")]
        NotStarted,
        [XmlEnum("In Progress")]
        InProgress,
        Completed,
    }

    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Activity/V1")]
    public enum ActivityFieldType
    {
        AccountId,
        ActualDuration,
        ActualFinishDate,
        ActualLaborCost,
        ActualLaborUnits,
        ActualNonLaborUnits,
        ActualStartDate,
        AnticipatedFinishDate,
        AnticipatedStartDate,
        AtCompletionUnits,
        BCWPUnits,
        CheckOutProjectObjectId,
        CheckOutStatus,
        CheckOutUserIdLastComputed,
        Code,
        DurationType,
        ID,
        Name,
        ObjectId,
        ParentObjectId,
        PhysicalPercentComplete,
        PlannedFinishDate,
        PrimaryResourceAccountObjectId,
        PrimaryResourceCost,
        PrimaryResourceCurveObjectId,
        PrimaryResourceEstimatedUnits,
        PrimaryResourceId,
        PrimaryResourceMaximumUnitsPerTime,
        PrimaryResourceName,
        PrimaryResourceObjectId,
        PrimaryResourceRoleObjectId,
        PrimaryResourceUnitOfMeasureObjectId,
        ProjectObjectId,
        RemainingLaborCost,
        RemainingLaborUnits,
        RemainingNonLaborCost,
        RemainingNonLaborUnits,
        StatusCode,
        WorkflowPercentReportingComplete,
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Activity/V1")]
    public class ReadActivities
    {
        private ActivityFieldType[] fieldField;
        private string filterField;
        private string orderByField;

        [XmlElement("Field")]
        public ActivityFieldType[] Field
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
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Activity/V1")]
    public class UpdateActivitiesResponse
    {
        private bool returnField;

        public bool Return
        {
            get { return returnField; }
            set { returnField = value; }
        }
    }
}
