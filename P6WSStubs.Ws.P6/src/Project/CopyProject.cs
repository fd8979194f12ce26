using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Web.Services;
using System.ComponentModel;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace P6WSStubs.Ws.P6.Project
{
    [GeneratedCode("System.Xml", "4.0.30319.1026")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/Project/V2")]
    public class CopyProject
    {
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

        public int ObjectId
        {
            get
            {
                return this.objectIdField;
            }
            set
            {
                this.objectIdField = value;
            }
        }

        public int EPSObjectId
        {
            get
            {
                return this.ePSObjectIdField;
            }
            set
            {
                this.ePSObjectIdField = value;
            }
        }

        public bool CopyRisks
        {
            get
            {
                return this.copyRisksField;
            }
            set
            {
                this.copyRisksField = value;
            }
        }

        [XmlIgnore]
        public bool CopyRisksSpecified
        {
            get
            {
                return this.copyRisksFieldSpecified;
            }
            set
            {
                this.copyRisksFieldSpecified = value;
            }
        }

        public bool CopyIssuesThresholds
        {
            get
            {
                return this.copyIssuesThresholdsField;
            }
            set
            {
                this.copyIssuesThresholdsField = value;
            }
        }

        [XmlIgnore]
        public bool CopyIssuesThresholdsSpecified
        {
            get
            {
                return this.copyIssuesThresholdsFieldSpecified;
            }
            set
            {
                this.copyIssuesThresholdsFieldSpecified = value;
            }
        }

        public bool CopyReports
        {
            get
            {
                return this.copyReportsField;
            }
            set
            {
                this.copyReportsField = value;
            }
        }

        [XmlIgnore]
        public bool CopyReportsSpecified
        {
            get
            {
                return this.copyReportsFieldSpecified;
            }
            set
            {
                this.copyReportsFieldSpecified = value;
            }
        }

        public bool CopyProjectDocuments
        {
            get
            {
                return this.copyProjectDocumentsField;
            }
            set
            {
                this.copyProjectDocumentsField = value;
            }
        }

        [XmlIgnore]
        public bool CopyProjectDocumentsSpecified
        {
            get
            {
                return this.copyProjectDocumentsFieldSpecified;
            }
            set
            {
                this.copyProjectDocumentsFieldSpecified = value;
            }
        }

        public bool CopyFundingSources
        {
            get
            {
                return this.copyFundingSourcesField;
            }
            set
            {
                this.copyFundingSourcesField = value;
            }
        }

        [XmlIgnore]
        public bool CopyFundingSourcesSpecified
        {
            get
            {
                return this.copyFundingSourcesFieldSpecified;
            }
            set
            {
                this.copyFundingSourcesFieldSpecified = value;
            }
        }

        public bool CopySummaryData
        {
            get
            {
                return this.copySummaryDataField;
            }
            set
            {
                this.copySummaryDataField = value;
            }
        }

        [XmlIgnore]
        public bool CopySummaryDataSpecified
        {
            get
            {
                return this.copySummaryDataFieldSpecified;
            }
            set
            {
                this.copySummaryDataFieldSpecified = value;
            }
        }

        public bool CopyProjectNotes
        {
            get
            {
                return this.copyProjectNotesField;
            }
            set
            {
                this.copyProjectNotesField = value;
            }
        }

        [XmlIgnore]
        public bool CopyProjectNotesSpecified
        {
            get
            {
                return this.copyProjectNotesFieldSpecified;
            }
            set
            {
                this.copyProjectNotesFieldSpecified = value;
            }
        }

        public bool CopyWBSMilestones
        {
            get
            {
                return this.copyWBSMilestonesField;
            }
            set
            {
                this.copyWBSMilestonesField = value;
            }
        }

        [XmlIgnore]
        public bool CopyWBSMilestonesSpecified
        {
            get
            {
                return this.copyWBSMilestonesFieldSpecified;
            }
            set
            {
                this.copyWBSMilestonesFieldSpecified = value;
            }
        }

        public bool CopyActivities
        {
            get
            {
                return this.copyActivitiesField;
            }
            set
            {
                this.copyActivitiesField = value;
            }
        }

        [XmlIgnore]
        public bool CopyActivitiesSpecified
        {
            get
            {
                return this.copyActivitiesFieldSpecified;
            }
            set
            {
                this.copyActivitiesFieldSpecified = value;
            }
        }

        public bool CopyHighLevelResourcePlanning
        {
            get
            {
                return this.copyHighLevelResourcePlanningField;
            }
            set
            {
                this.copyHighLevelResourcePlanningField = value;
            }
        }

        [XmlIgnore]
        public bool CopyHighLevelResourcePlanningSpecified
        {
            get
            {
                return this.copyHighLevelResourcePlanningFieldSpecified;
            }
            set
            {
                this.copyHighLevelResourcePlanningFieldSpecified = value;
            }
        }

        public bool CopyResourceAndRoleAssignments
        {
            get
            {
                return this.copyResourceAndRoleAssignmentsField;
            }
            set
            {
                this.copyResourceAndRoleAssignmentsField = value;
            }
        }

        [XmlIgnore]
        public bool CopyResourceAndRoleAssignmentsSpecified
        {
            get
            {
                return this.copyResourceAndRoleAssignmentsFieldSpecified;
            }
            set
            {
                this.copyResourceAndRoleAssignmentsFieldSpecified = value;
            }
        }

        public bool CopyRelationships
        {
            get
            {
                return this.copyRelationshipsField;
            }
            set
            {
                this.copyRelationshipsField = value;
            }
        }

        [XmlIgnore]
        public bool CopyRelationshipsSpecified
        {
            get
            {
                return this.copyRelationshipsFieldSpecified;
            }
            set
            {
                this.copyRelationshipsFieldSpecified = value;
            }
        }

        public bool CopyOnlyBetweenCopiedActivities
        {
            get
            {
                return this.copyOnlyBetweenCopiedActivitiesField;
            }
            set
            {
                this.copyOnlyBetweenCopiedActivitiesField = value;
            }
        }

        [XmlIgnore]
        public bool CopyOnlyBetweenCopiedActivitiesSpecified
        {
            get
            {
                return this.copyOnlyBetweenCopiedActivitiesFieldSpecified;
            }
            set
            {
                this.copyOnlyBetweenCopiedActivitiesFieldSpecified = value;
            }
        }

        public bool CopyActivityExpenses
        {
            get
            {
                return this.copyActivityExpensesField;
            }
            set
            {
                this.copyActivityExpensesField = value;
            }
        }

        [XmlIgnore]
        public bool CopyActivityExpensesSpecified
        {
            get
            {
                return this.copyActivityExpensesFieldSpecified;
            }
            set
            {
                this.copyActivityExpensesFieldSpecified = value;
            }
        }

        public bool CopyActivityCodes
        {
            get
            {
                return this.copyActivityCodesField;
            }
            set
            {
                this.copyActivityCodesField = value;
            }
        }

        [XmlIgnore]
        public bool CopyActivityCodesSpecified
        {
            get
            {
                return this.copyActivityCodesFieldSpecified;
            }
            set
            {
                this.copyActivityCodesFieldSpecified = value;
            }
        }

        public bool CopyActivityNotes
        {
            get
            {
                return this.copyActivityNotesField;
            }
            set
            {
                this.copyActivityNotesField = value;
            }
        }

        [XmlIgnore]
        public bool CopyActivityNotesSpecified
        {
            get
            {
                return this.copyActivityNotesFieldSpecified;
            }
            set
            {
                this.copyActivityNotesFieldSpecified = value;
            }
        }

        public bool CopyActivitySteps
        {
            get
            {
                return this.copyActivityStepsField;
            }
            set
            {
                this.copyActivityStepsField = value;
            }
        }

        [XmlIgnore]
        public bool CopyActivityStepsSpecified
        {
            get
            {
                return this.copyActivityStepsFieldSpecified;
            }
            set
            {
                this.copyActivityStepsFieldSpecified = value;
            }
        }

        public bool CopyPastPeriodActuals
        {
            get
            {
                return this.copyPastPeriodActualsField;
            }
            set
            {
                this.copyPastPeriodActualsField = value;
            }
        }

        [XmlIgnore]
        public bool CopyPastPeriodActualsSpecified
        {
            get
            {
                return this.copyPastPeriodActualsFieldSpecified;
            }
            set
            {
                this.copyPastPeriodActualsFieldSpecified = value;
            }
        }
    }
}
