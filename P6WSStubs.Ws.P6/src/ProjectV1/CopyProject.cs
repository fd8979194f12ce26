using System.Xml.Serialization;

namespace P6WSStubs.Ws.P6.ProjectV1 {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Project/V1")]
    public class CopyProject {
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

        public int ObjectId {
            get {
                return this.objectIdField;
            }
            set {
                this.objectIdField = value;
            }
        }

        public int EPSObjectId {
            get {
                return this.ePSObjectIdField;
            }
            set {
                this.ePSObjectIdField = value;
            }
        }

        public bool CopyRisks {
            get {
                return this.copyRisksField;
            }
            set {
                this.copyRisksField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyRisksSpecified {
            get {
                return this.copyRisksFieldSpecified;
            }
            set {
                this.copyRisksFieldSpecified = value;
            }
        }

        public bool CopyIssuesThresholds {
            get {
                return this.copyIssuesThresholdsField;
            }
            set {
                this.copyIssuesThresholdsField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyIssuesThresholdsSpecified {
            get {
                return this.copyIssuesThresholdsFieldSpecified;
            }
            set {
                this.copyIssuesThresholdsFieldSpecified = value;
            }
        }

        public bool CopyReports {
            get {
                return this.copyReportsField;
            }
            set {
                this.copyReportsField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyReportsSpecified {
            get {
                return this.copyReportsFieldSpecified;
            }
            set {
                this.copyReportsFieldSpecified = value;
            }
        }

        public bool CopyProjectDocuments {
            get {
                return this.copyProjectDocumentsField;
            }
            set {
                this.copyProjectDocumentsField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyProjectDocumentsSpecified {
            get {
                return this.copyProjectDocumentsFieldSpecified;
            }
            set {
                this.copyProjectDocumentsFieldSpecified = value;
            }
        }

        public bool CopyFundingSources {
            get {
                return this.copyFundingSourcesField;
            }
            set {
                this.copyFundingSourcesField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyFundingSourcesSpecified {
            get {
                return this.copyFundingSourcesFieldSpecified;
            }
            set {
                this.copyFundingSourcesFieldSpecified = value;
            }
        }

        public bool CopySummaryData {
            get {
                return this.copySummaryDataField;
            }
            set {
                this.copySummaryDataField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopySummaryDataSpecified {
            get {
                return this.copySummaryDataFieldSpecified;
            }
            set {
                this.copySummaryDataFieldSpecified = value;
            }
        }

        public bool CopyProjectNotes {
            get {
                return this.copyProjectNotesField;
            }
            set {
                this.copyProjectNotesField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyProjectNotesSpecified {
            get {
                return this.copyProjectNotesFieldSpecified;
            }
            set {
                this.copyProjectNotesFieldSpecified = value;
            }
        }

        public bool CopyWBSMilestones {
            get {
                return this.copyWBSMilestonesField;
            }
            set {
                this.copyWBSMilestonesField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyWBSMilestonesSpecified {
            get {
                return this.copyWBSMilestonesFieldSpecified;
            }
            set {
                this.copyWBSMilestonesFieldSpecified = value;
            }
        }

        public bool CopyActivities {
            get {
                return this.copyActivitiesField;
            }
            set {
                this.copyActivitiesField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyActivitiesSpecified {
            get {
                return this.copyActivitiesFieldSpecified;
            }
            set {
                this.copyActivitiesFieldSpecified = value;
            }
        }

        public bool CopyHighLevelResourcePlanning {
            get {
                return this.copyHighLevelResourcePlanningField;
            }
            set {
                this.copyHighLevelResourcePlanningField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyHighLevelResourcePlanningSpecified {
            get {
                return this.copyHighLevelResourcePlanningFieldSpecified;
            }
            set {
                this.copyHighLevelResourcePlanningFieldSpecified = value;
            }
        }

        public bool CopyResourceAndRoleAssignments {
            get {
                return this.copyResourceAndRoleAssignmentsField;
            }
            set {
                this.copyResourceAndRoleAssignmentsField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyResourceAndRoleAssignmentsSpecified {
            get {
                return this.copyResourceAndRoleAssignmentsFieldSpecified;
            }
            set {
                this.copyResourceAndRoleAssignmentsFieldSpecified = value;
            }
        }

        public bool CopyRelationships {
            get {
                return this.copyRelationshipsField;
            }
            set {
                this.copyRelationshipsField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyRelationshipsSpecified {
            get {
                return this.copyRelationshipsFieldSpecified;
            }
            set {
                this.copyRelationshipsFieldSpecified = value;
            }
        }

        public bool CopyOnlyBetweenCopiedActivities {
            get {
                return this.copyOnlyBetweenCopiedActivitiesField;
            }
            set {
                this.copyOnlyBetweenCopiedActivitiesField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyOnlyBetweenCopiedActivitiesSpecified {
            get {
                return this.copyOnlyBetweenCopiedActivitiesFieldSpecified;
            }
            set {
                this.copyOnlyBetweenCopiedActivitiesFieldSpecified = value;
            }
        }

        public bool CopyActivityExpenses {
            get {
                return this.copyActivityExpensesField;
            }
            set {
                this.copyActivityExpensesField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyActivityExpensesSpecified {
            get {
                return this.copyActivityExpensesFieldSpecified;
            }
            set {
                this.copyActivityExpensesFieldSpecified = value;
            }
        }

        public bool CopyActivityCodes {
            get {
                return this.copyActivityCodesField;
            }
            set {
                this.copyActivityCodesField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyActivityCodesSpecified {
            get {
                return this.copyActivityCodesFieldSpecified;
            }
            set {
                this.copyActivityCodesFieldSpecified = value;
            }
        }

        public bool CopyActivityNotes {
            get {
                return this.copyActivityNotesField;
            }
            set {
                this.copyActivityNotesField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyActivityNotesSpecified {
            get {
                return this.copyActivityNotesFieldSpecified;
            }
            set {
                this.copyActivityNotesFieldSpecified = value;
            }
        }

        public bool CopyActivitySteps {
            get {
                return this.copyActivityStepsField;
            }
            set {
                this.copyActivityStepsField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CopyActivityStepsSpecified {
            get {
                return this.copyActivityStepsFieldSpecified;
            }
            set {
                this.copyActivityStepsFieldSpecified = value;
            }
        }

        public bool CopyPastPeriodActuals {
            get {
                return this.copyPastPeriodActualsField;
            }
            set {
                this.copyPastPeriodActualsField = value;
            }
        }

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
