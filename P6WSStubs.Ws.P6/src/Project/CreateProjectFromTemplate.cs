namespace P6WSStubs.Ws.P6.Project {
    using System.Xml.Serialization;

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Project/V2")]
    public partial class CreateProjectFromTemplate {
        
        private int objectIdField;
        
        private int ePSObjectIdField;
        
        private bool copyRisksField;
        
        private bool copyRisksFieldSpecified;
        
        private bool copyIssuesThresholdsField;
        
        private bool copyIssuesThresholdsFieldSpecified;
        
        private bool copyReportsField;
        
        private bool copyReportsFieldSpecified;
        
        private bool copyProjectDocumentsField;
        
        private bool copyProjectDocumentsFieldSpecified;
        
        private bool copyFundingSourcesField;
        
        private bool copyFundingSourcesFieldSpecified;
        
        private bool copySummaryDataField;
        
        private bool copySummaryDataFieldSpecified;
        
        private bool copyProjectNotesField;
        
        private bool copyProjectNotesFieldSpecified;
        
        private bool copyWBSMilestonesField;
        
        private bool copyWBSMilestonesFieldSpecified;
        
        private bool copyActivitiesField;
        
        private bool copyActivitiesFieldSpecified;
        
        private bool copyHighLevelResourcePlanningField;
        
        private bool copyHighLevelResourcePlanningFieldSpecified;
        
        private bool copyResourceAndRoleAssignmentsField;
        
        private bool copyResourceAndRoleAssignmentsFieldSpecified;
        
        private bool copyRelationshipsField;
        
        private bool copyRelationshipsFieldSpecified;
        
        private bool copyOnlyBetweenCopiedActivitiesField;
        
        private bool copyOnlyBetweenCopiedActivitiesFieldSpecified;
        
        private bool copyActivityExpensesField;
        
        private bool copyActivityExpensesFieldSpecified;
        
        private bool copyActivityCodesField;
        
        private bool copyActivityCodesFieldSpecified;
        
        private bool copyActivityNotesField;
        
        private bool copyActivityNotesFieldSpecified;
        
        private bool copyActivityStepsField;
        
        private bool copyActivityStepsFieldSpecified;
        
        private bool copyPastPeriodActualsField;
        
        private bool copyPastPeriodActualsFieldSpecified;
        
        /// <remarks/>
        public int ObjectId {
            get {
                return this.objectIdField;
            }
            set {
                this.objectIdField = value;
            }
        }
        
        /// <remarks/>
        public int EPSObjectId {
            get {
                return this.ePSObjectIdField;
            }
            set {
                this.ePSObjectIdField = value;
            }
        }
        
        /// <remarks/>
        public bool CopyRisks {
            get {
                return this.copyRisksField;
            }
            set {
                this.copyRisksField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyRisksSpecified {
            get {
                return this.copyRisksFieldSpecified;
            }
            set {
                this.copyRisksFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool CopyIssuesThresholds {
            get {
                return this.copyIssuesThresholdsField;
            }
            set {
                this.copyIssuesThresholdsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyIssuesThresholdsSpecified {
            get {
                return this.copyIssuesThresholdsFieldSpecified;
            }
            set {
                this.copyIssuesThresholdsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool CopyReports {
            get {
                return this.copyReportsField;
            }
            set {
                this.copyReportsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyReportsSpecified {
            get {
                return this.copyReportsFieldSpecified;
            }
            set {
                this.copyReportsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool CopyProjectDocuments {
            get {
                return this.copyProjectDocumentsField;
            }
            set {
                this.copyProjectDocumentsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyProjectDocumentsSpecified {
            get {
                return this.copyProjectDocumentsFieldSpecified;
            }
            set {
                this.copyProjectDocumentsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool CopyFundingSources {
            get {
                return this.copyFundingSourcesField;
            }
            set {
                this.copyFundingSourcesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyFundingSourcesSpecified {
            get {
                return this.copyFundingSourcesFieldSpecified;
            }
            set {
                this.copyFundingSourcesFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool CopySummaryData {
            get {
                return this.copySummaryDataField;
            }
            set {
                this.copySummaryDataField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopySummaryDataSpecified {
            get {
                return this.copySummaryDataFieldSpecified;
            }
            set {
                this.copySummaryDataFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool CopyProjectNotes {
            get {
                return this.copyProjectNotesField;
            }
            set {
                this.copyProjectNotesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyProjectNotesSpecified {
            get {
                return this.copyProjectNotesFieldSpecified;
            }
            set {
                this.copyProjectNotesFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool CopyWBSMilestones {
            get {
                return this.copyWBSMilestonesField;
            }
            set {
                this.copyWBSMilestonesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyWBSMilestonesSpecified {
            get {
                return this.copyWBSMilestonesFieldSpecified;
            }
            set {
                this.copyWBSMilestonesFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool CopyActivities {
            get {
                return this.copyActivitiesField;
            }
            set {
                this.copyActivitiesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyActivitiesSpecified {
            get {
                return this.copyActivitiesFieldSpecified;
            }
            set {
                this.copyActivitiesFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool CopyHighLevelResourcePlanning {
            get {
                return this.copyHighLevelResourcePlanningField;
            }
            set {
                this.copyHighLevelResourcePlanningField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyHighLevelResourcePlanningSpecified {
            get {
                return this.copyHighLevelResourcePlanningFieldSpecified;
            }
            set {
                this.copyHighLevelResourcePlanningFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool CopyResourceAndRoleAssignments {
            get {
                return this.copyResourceAndRoleAssignmentsField;
            }
            set {
                this.copyResourceAndRoleAssignmentsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyResourceAndRoleAssignmentsSpecified {
            get {
                return this.copyResourceAndRoleAssignmentsFieldSpecified;
            }
            set {
                this.copyResourceAndRoleAssignmentsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool CopyRelationships {
            get {
                return this.copyRelationshipsField;
            }
            set {
                this.copyRelationshipsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyRelationshipsSpecified {
            get {
                return this.copyRelationshipsFieldSpecified;
            }
            set {
                this.copyRelationshipsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool CopyOnlyBetweenCopiedActivities {
            get {
                return this.copyOnlyBetweenCopiedActivitiesField;
            }
            set {
                this.copyOnlyBetweenCopiedActivitiesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyOnlyBetweenCopiedActivitiesSpecified {
            get {
                return this.copyOnlyBetweenCopiedActivitiesFieldSpecified;
            }
            set {
                this.copyOnlyBetweenCopiedActivitiesFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool CopyActivityExpenses {
            get {
                return this.copyActivityExpensesField;
            }
            set {
                this.copyActivityExpensesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyActivityExpensesSpecified {
            get {
                return this.copyActivityExpensesFieldSpecified;
            }
            set {
                this.copyActivityExpensesFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool CopyActivityCodes {
            get {
                return this.copyActivityCodesField;
            }
            set {
                this.copyActivityCodesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyActivityCodesSpecified {
            get {
                return this.copyActivityCodesFieldSpecified;
            }
            set {
                this.copyActivityCodesFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool CopyActivityNotes {
            get {
                return this.copyActivityNotesField;
            }
            set {
                this.copyActivityNotesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyActivityNotesSpecified {
            get {
                return this.copyActivityNotesFieldSpecified;
            }
            set {
                this.copyActivityNotesFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool CopyActivitySteps {
            get {
                return this.copyActivityStepsField;
            }
            set {
                this.copyActivityStepsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyActivityStepsSpecified {
            get {
                return this.copyActivityStepsFieldSpecified;
            }
            set {
                this.copyActivityStepsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool CopyPastPeriodActuals {
            get {
                return this.copyPastPeriodActualsField;
            }
            set {
                this.copyPastPeriodActualsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyPastPeriodActualsSpecified {
            get {
                return this.copyPastPeriodActualsFieldSpecified;
            }
            set {
                this.copyPastPeriodActualsFieldSpecified = value;
            }
        }
    }
}
