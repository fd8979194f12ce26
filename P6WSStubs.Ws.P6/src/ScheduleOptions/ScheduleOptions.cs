namespace P6WSStubs.Ws.P6.ScheduleOptions {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ScheduleOptions/V1")]
    public partial class ScheduleOptions {
        
        private System.Nullable<bool> calculateFloatBasedOnFinishDateField;
        
        private bool calculateFloatBasedOnFinishDateFieldSpecified;
        
        private ScheduleOptionsComputeTotalFloatType computeTotalFloatTypeField;
        
        private bool computeTotalFloatTypeFieldSpecified;
        
        private System.Nullable<System.DateTime> createDateField;
        
        private bool createDateFieldSpecified;
        
        private string createUserField;
        
        private System.Nullable<double> criticalActivityFloatThresholdField;
        
        private bool criticalActivityFloatThresholdFieldSpecified;
        
        private ScheduleOptionsCriticalActivityPathType criticalActivityPathTypeField;
        
        private bool criticalActivityPathTypeFieldSpecified;
        
        private System.Nullable<bool> ignoreOtherProjectRelationshipsField;
        
        private bool ignoreOtherProjectRelationshipsFieldSpecified;
        
        private System.Nullable<System.DateTime> lastUpdateDateField;
        
        private bool lastUpdateDateFieldSpecified;
        
        private string lastUpdateUserField;
        
        private System.Nullable<bool> levelResourcesDuringSchedulingField;
        
        private bool levelResourcesDuringSchedulingFieldSpecified;
        
        private System.Nullable<bool> makeOpenEndedActivitiesCriticalField;
        
        private bool makeOpenEndedActivitiesCriticalFieldSpecified;
        
        private System.Nullable<int> maximumMultipleFloatPathsField;
        
        private bool maximumMultipleFloatPathsFieldSpecified;
        
        private System.Nullable<bool> multipleFloatPathsEnabledField;
        
        private bool multipleFloatPathsEnabledFieldSpecified;
        
        private System.Nullable<int> multipleFloatPathsEndingActivityObjectIdField;
        
        private bool multipleFloatPathsEndingActivityObjectIdFieldSpecified;
        
        private System.Nullable<bool> multipleFloatPathsUseTotalFloatField;
        
        private bool multipleFloatPathsUseTotalFloatFieldSpecified;
        
        private ScheduleOptionsOutOfSequenceScheduleType outOfSequenceScheduleTypeField;
        
        private bool outOfSequenceScheduleTypeFieldSpecified;
        
        private string projectIdField;
        
        private System.Nullable<int> projectObjectIdField;
        
        private bool projectObjectIdFieldSpecified;
        
        private System.Nullable<bool> recalculateResourceCostsField;
        
        private bool recalculateResourceCostsFieldSpecified;
        
        private ScheduleOptionsRelationshipLagCalendar relationshipLagCalendarField;
        
        private bool relationshipLagCalendarFieldSpecified;
        
        private System.Nullable<bool> startToStartLagCalculationTypeField;
        
        private bool startToStartLagCalculationTypeFieldSpecified;
        
        private System.Nullable<bool> useExpectedFinishDatesField;
        
        private bool useExpectedFinishDatesFieldSpecified;
        
        private string userNameField;
        
        private System.Nullable<int> userObjectIdField;
        
        private bool userObjectIdFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> CalculateFloatBasedOnFinishDate {
            get {
                return this.calculateFloatBasedOnFinishDateField;
            }
            set {
                this.calculateFloatBasedOnFinishDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CalculateFloatBasedOnFinishDateSpecified {
            get {
                return this.calculateFloatBasedOnFinishDateFieldSpecified;
            }
            set {
                this.calculateFloatBasedOnFinishDateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public ScheduleOptionsComputeTotalFloatType ComputeTotalFloatType {
            get {
                return this.computeTotalFloatTypeField;
            }
            set {
                this.computeTotalFloatTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ComputeTotalFloatTypeSpecified {
            get {
                return this.computeTotalFloatTypeFieldSpecified;
            }
            set {
                this.computeTotalFloatTypeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> CreateDate {
            get {
                return this.createDateField;
            }
            set {
                this.createDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CreateDateSpecified {
            get {
                return this.createDateFieldSpecified;
            }
            set {
                this.createDateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string CreateUser {
            get {
                return this.createUserField;
            }
            set {
                this.createUserField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<double> CriticalActivityFloatThreshold {
            get {
                return this.criticalActivityFloatThresholdField;
            }
            set {
                this.criticalActivityFloatThresholdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CriticalActivityFloatThresholdSpecified {
            get {
                return this.criticalActivityFloatThresholdFieldSpecified;
            }
            set {
                this.criticalActivityFloatThresholdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public ScheduleOptionsCriticalActivityPathType CriticalActivityPathType {
            get {
                return this.criticalActivityPathTypeField;
            }
            set {
                this.criticalActivityPathTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CriticalActivityPathTypeSpecified {
            get {
                return this.criticalActivityPathTypeFieldSpecified;
            }
            set {
                this.criticalActivityPathTypeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IgnoreOtherProjectRelationships {
            get {
                return this.ignoreOtherProjectRelationshipsField;
            }
            set {
                this.ignoreOtherProjectRelationshipsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IgnoreOtherProjectRelationshipsSpecified {
            get {
                return this.ignoreOtherProjectRelationshipsFieldSpecified;
            }
            set {
                this.ignoreOtherProjectRelationshipsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> LastUpdateDate {
            get {
                return this.lastUpdateDateField;
            }
            set {
                this.lastUpdateDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LastUpdateDateSpecified {
            get {
                return this.lastUpdateDateFieldSpecified;
            }
            set {
                this.lastUpdateDateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string LastUpdateUser {
            get {
                return this.lastUpdateUserField;
            }
            set {
                this.lastUpdateUserField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> LevelResourcesDuringScheduling {
            get {
                return this.levelResourcesDuringSchedulingField;
            }
            set {
                this.levelResourcesDuringSchedulingField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LevelResourcesDuringSchedulingSpecified {
            get {
                return this.levelResourcesDuringSchedulingFieldSpecified;
            }
            set {
                this.levelResourcesDuringSchedulingFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> MakeOpenEndedActivitiesCritical {
            get {
                return this.makeOpenEndedActivitiesCriticalField;
            }
            set {
                this.makeOpenEndedActivitiesCriticalField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MakeOpenEndedActivitiesCriticalSpecified {
            get {
                return this.makeOpenEndedActivitiesCriticalFieldSpecified;
            }
            set {
                this.makeOpenEndedActivitiesCriticalFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> MaximumMultipleFloatPaths {
            get {
                return this.maximumMultipleFloatPathsField;
            }
            set {
                this.maximumMultipleFloatPathsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaximumMultipleFloatPathsSpecified {
            get {
                return this.maximumMultipleFloatPathsFieldSpecified;
            }
            set {
                this.maximumMultipleFloatPathsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> MultipleFloatPathsEnabled {
            get {
                return this.multipleFloatPathsEnabledField;
            }
            set {
                this.multipleFloatPathsEnabledField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MultipleFloatPathsEnabledSpecified {
            get {
                return this.multipleFloatPathsEnabledFieldSpecified;
            }
            set {
                this.multipleFloatPathsEnabledFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> MultipleFloatPathsEndingActivityObjectId {
            get {
                return this.multipleFloatPathsEndingActivityObjectIdField;
            }
            set {
                this.multipleFloatPathsEndingActivityObjectIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MultipleFloatPathsEndingActivityObjectIdSpecified {
            get {
                return this.multipleFloatPathsEndingActivityObjectIdFieldSpecified;
            }
            set {
                this.multipleFloatPathsEndingActivityObjectIdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> MultipleFloatPathsUseTotalFloat {
            get {
                return this.multipleFloatPathsUseTotalFloatField;
            }
            set {
                this.multipleFloatPathsUseTotalFloatField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MultipleFloatPathsUseTotalFloatSpecified {
            get {
                return this.multipleFloatPathsUseTotalFloatFieldSpecified;
            }
            set {
                this.multipleFloatPathsUseTotalFloatFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public ScheduleOptionsOutOfSequenceScheduleType OutOfSequenceScheduleType {
            get {
                return this.outOfSequenceScheduleTypeField;
            }
            set {
                this.outOfSequenceScheduleTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OutOfSequenceScheduleTypeSpecified {
            get {
                return this.outOfSequenceScheduleTypeFieldSpecified;
            }
            set {
                this.outOfSequenceScheduleTypeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string ProjectId {
            get {
                return this.projectIdField;
            }
            set {
                this.projectIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> ProjectObjectId {
            get {
                return this.projectObjectIdField;
            }
            set {
                this.projectObjectIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProjectObjectIdSpecified {
            get {
                return this.projectObjectIdFieldSpecified;
            }
            set {
                this.projectObjectIdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> RecalculateResourceCosts {
            get {
                return this.recalculateResourceCostsField;
            }
            set {
                this.recalculateResourceCostsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RecalculateResourceCostsSpecified {
            get {
                return this.recalculateResourceCostsFieldSpecified;
            }
            set {
                this.recalculateResourceCostsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public ScheduleOptionsRelationshipLagCalendar RelationshipLagCalendar {
            get {
                return this.relationshipLagCalendarField;
            }
            set {
                this.relationshipLagCalendarField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RelationshipLagCalendarSpecified {
            get {
                return this.relationshipLagCalendarFieldSpecified;
            }
            set {
                this.relationshipLagCalendarFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> StartToStartLagCalculationType {
            get {
                return this.startToStartLagCalculationTypeField;
            }
            set {
                this.startToStartLagCalculationTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StartToStartLagCalculationTypeSpecified {
            get {
                return this.startToStartLagCalculationTypeFieldSpecified;
            }
            set {
                this.startToStartLagCalculationTypeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> UseExpectedFinishDates {
            get {
                return this.useExpectedFinishDatesField;
            }
            set {
                this.useExpectedFinishDatesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UseExpectedFinishDatesSpecified {
            get {
                return this.useExpectedFinishDatesFieldSpecified;
            }
            set {
                this.useExpectedFinishDatesFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string UserName {
            get {
                return this.userNameField;
            }
            set {
                this.userNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> UserObjectId {
            get {
                return this.userObjectIdField;
            }
            set {
                this.userObjectIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UserObjectIdSpecified {
            get {
                return this.userObjectIdFieldSpecified;
            }
            set {
                this.userObjectIdFieldSpecified = value;
            }
        }
    }
}
