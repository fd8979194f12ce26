namespace P6WSStubs.Ws.P6.User {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/User/V1")]
    public partial class User {
        
        private bool allResourceAccessFlagField;
        
        private bool allResourceAccessFlagFieldSpecified;
        
        private UserAssignmentStaffingPreference assignmentStaffingPreferenceField;
        
        private bool assignmentStaffingPreferenceFieldSpecified;
        
        private System.Nullable<System.DateTime> createDateField;
        
        private bool createDateFieldSpecified;
        
        private string createUserField;
        
        private string currencyIdField;
        
        private string currencyNameField;
        
        private int currencyObjectIdField;
        
        private bool currencyObjectIdFieldSpecified;
        
        private string emailAddressField;
        
        private UserEmailProtocol emailProtocolField;
        
        private bool emailProtocolFieldSpecified;
        
        private System.Nullable<bool> enableUserToModifyViewSettingsFlagField;
        
        private bool enableUserToModifyViewSettingsFlagFieldSpecified;
        
        private System.Nullable<int> financialPeriodEndObjectIdField;
        
        private bool financialPeriodEndObjectIdFieldSpecified;
        
        private System.Nullable<int> financialPeriodStartObjectIdField;
        
        private bool financialPeriodStartObjectIdFieldSpecified;
        
        private string gUIDField;
        
        private int globalProfileObjectIdField;
        
        private bool globalProfileObjectIdFieldSpecified;
        
        private System.Nullable<System.DateTime> lastUpdateDateField;
        
        private bool lastUpdateDateFieldSpecified;
        
        private string lastUpdateUserField;
        
        private string mailServerLoginNameField;
        
        private string nameField;
        
        private UserNewProjectDurationType newProjectDurationTypeField;
        
        private bool newProjectDurationTypeFieldSpecified;
        
        private int objectIdField;
        
        private bool objectIdFieldSpecified;
        
        private string officePhoneField;
        
        private string outgoingMailServerField;
        
        private string personalNameField;
        
        private UserRateSourcePreference rateSourcePreferenceField;
        
        private bool rateSourcePreferenceFieldSpecified;
        
        private System.Nullable<bool> reportingFlagField;
        
        private bool reportingFlagFieldSpecified;
        
        private System.Nullable<bool> respectActivityDurationTypeField;
        
        private bool respectActivityDurationTypeFieldSpecified;
        
        private UserRoleLimitDisplayOption roleLimitDisplayOptionField;
        
        private bool roleLimitDisplayOptionFieldSpecified;
        
        private string teamMemberActivityFiltersField;
        
        private string teamMemberApplicationThemeField;
        
        private string teamMemberDateFormatField;
        
        private bool teamMemberDisplayTimeFlagField;
        
        private bool teamMemberDisplayTimeFlagFieldSpecified;
        
        private string teamMemberDisplayTimeFormatField;
        
        private string teamMemberLocaleField;
        
        private string teamMemberProjectFilterField;
        
        private string teamMemberTaskStatusFilterField;
        
        private string teamMemberTimeframeFilterField;
        
        private UserTeamMemberWorkUnitType teamMemberWorkUnitTypeField;
        
        private bool teamMemberWorkUnitTypeFieldSpecified;
        
        private System.Nullable<int> userInterfaceViewObjectIdField;
        
        private bool userInterfaceViewObjectIdFieldSpecified;
        
        private UserResourceRequest[] resourceRequestsField;
        
        /// <remarks/>
        public bool AllResourceAccessFlag {
            get {
                return this.allResourceAccessFlagField;
            }
            set {
                this.allResourceAccessFlagField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AllResourceAccessFlagSpecified {
            get {
                return this.allResourceAccessFlagFieldSpecified;
            }
            set {
                this.allResourceAccessFlagFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public UserAssignmentStaffingPreference AssignmentStaffingPreference {
            get {
                return this.assignmentStaffingPreferenceField;
            }
            set {
                this.assignmentStaffingPreferenceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AssignmentStaffingPreferenceSpecified {
            get {
                return this.assignmentStaffingPreferenceFieldSpecified;
            }
            set {
                this.assignmentStaffingPreferenceFieldSpecified = value;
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
        public string CurrencyId {
            get {
                return this.currencyIdField;
            }
            set {
                this.currencyIdField = value;
            }
        }
        
        /// <remarks/>
        public string CurrencyName {
            get {
                return this.currencyNameField;
            }
            set {
                this.currencyNameField = value;
            }
        }
        
        /// <remarks/>
        public int CurrencyObjectId {
            get {
                return this.currencyObjectIdField;
            }
            set {
                this.currencyObjectIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CurrencyObjectIdSpecified {
            get {
                return this.currencyObjectIdFieldSpecified;
            }
            set {
                this.currencyObjectIdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string EmailAddress {
            get {
                return this.emailAddressField;
            }
            set {
                this.emailAddressField = value;
            }
        }
        
        /// <remarks/>
        public UserEmailProtocol EmailProtocol {
            get {
                return this.emailProtocolField;
            }
            set {
                this.emailProtocolField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EmailProtocolSpecified {
            get {
                return this.emailProtocolFieldSpecified;
            }
            set {
                this.emailProtocolFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> EnableUserToModifyViewSettingsFlag {
            get {
                return this.enableUserToModifyViewSettingsFlagField;
            }
            set {
                this.enableUserToModifyViewSettingsFlagField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EnableUserToModifyViewSettingsFlagSpecified {
            get {
                return this.enableUserToModifyViewSettingsFlagFieldSpecified;
            }
            set {
                this.enableUserToModifyViewSettingsFlagFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> FinancialPeriodEndObjectId {
            get {
                return this.financialPeriodEndObjectIdField;
            }
            set {
                this.financialPeriodEndObjectIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FinancialPeriodEndObjectIdSpecified {
            get {
                return this.financialPeriodEndObjectIdFieldSpecified;
            }
            set {
                this.financialPeriodEndObjectIdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> FinancialPeriodStartObjectId {
            get {
                return this.financialPeriodStartObjectIdField;
            }
            set {
                this.financialPeriodStartObjectIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FinancialPeriodStartObjectIdSpecified {
            get {
                return this.financialPeriodStartObjectIdFieldSpecified;
            }
            set {
                this.financialPeriodStartObjectIdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string GUID {
            get {
                return this.gUIDField;
            }
            set {
                this.gUIDField = value;
            }
        }
        
        /// <remarks/>
        public int GlobalProfileObjectId {
            get {
                return this.globalProfileObjectIdField;
            }
            set {
                this.globalProfileObjectIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GlobalProfileObjectIdSpecified {
            get {
                return this.globalProfileObjectIdFieldSpecified;
            }
            set {
                this.globalProfileObjectIdFieldSpecified = value;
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
        public string MailServerLoginName {
            get {
                return this.mailServerLoginNameField;
            }
            set {
                this.mailServerLoginNameField = value;
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public UserNewProjectDurationType NewProjectDurationType {
            get {
                return this.newProjectDurationTypeField;
            }
            set {
                this.newProjectDurationTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NewProjectDurationTypeSpecified {
            get {
                return this.newProjectDurationTypeFieldSpecified;
            }
            set {
                this.newProjectDurationTypeFieldSpecified = value;
            }
        }
        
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
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ObjectIdSpecified {
            get {
                return this.objectIdFieldSpecified;
            }
            set {
                this.objectIdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string OfficePhone {
            get {
                return this.officePhoneField;
            }
            set {
                this.officePhoneField = value;
            }
        }
        
        /// <remarks/>
        public string OutgoingMailServer {
            get {
                return this.outgoingMailServerField;
            }
            set {
                this.outgoingMailServerField = value;
            }
        }
        
        /// <remarks/>
        public string PersonalName {
            get {
                return this.personalNameField;
            }
            set {
                this.personalNameField = value;
            }
        }
        
        /// <remarks/>
        public UserRateSourcePreference RateSourcePreference {
            get {
                return this.rateSourcePreferenceField;
            }
            set {
                this.rateSourcePreferenceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RateSourcePreferenceSpecified {
            get {
                return this.rateSourcePreferenceFieldSpecified;
            }
            set {
                this.rateSourcePreferenceFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> ReportingFlag {
            get {
                return this.reportingFlagField;
            }
            set {
                this.reportingFlagField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReportingFlagSpecified {
            get {
                return this.reportingFlagFieldSpecified;
            }
            set {
                this.reportingFlagFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> RespectActivityDurationType {
            get {
                return this.respectActivityDurationTypeField;
            }
            set {
                this.respectActivityDurationTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RespectActivityDurationTypeSpecified {
            get {
                return this.respectActivityDurationTypeFieldSpecified;
            }
            set {
                this.respectActivityDurationTypeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public UserRoleLimitDisplayOption RoleLimitDisplayOption {
            get {
                return this.roleLimitDisplayOptionField;
            }
            set {
                this.roleLimitDisplayOptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RoleLimitDisplayOptionSpecified {
            get {
                return this.roleLimitDisplayOptionFieldSpecified;
            }
            set {
                this.roleLimitDisplayOptionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string TeamMemberActivityFilters {
            get {
                return this.teamMemberActivityFiltersField;
            }
            set {
                this.teamMemberActivityFiltersField = value;
            }
        }
        
        /// <remarks/>
        public string TeamMemberApplicationTheme {
            get {
                return this.teamMemberApplicationThemeField;
            }
            set {
                this.teamMemberApplicationThemeField = value;
            }
        }
        
        /// <remarks/>
        public string TeamMemberDateFormat {
            get {
                return this.teamMemberDateFormatField;
            }
            set {
                this.teamMemberDateFormatField = value;
            }
        }
        
        /// <remarks/>
        public bool TeamMemberDisplayTimeFlag {
            get {
                return this.teamMemberDisplayTimeFlagField;
            }
            set {
                this.teamMemberDisplayTimeFlagField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TeamMemberDisplayTimeFlagSpecified {
            get {
                return this.teamMemberDisplayTimeFlagFieldSpecified;
            }
            set {
                this.teamMemberDisplayTimeFlagFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string TeamMemberDisplayTimeFormat {
            get {
                return this.teamMemberDisplayTimeFormatField;
            }
            set {
                this.teamMemberDisplayTimeFormatField = value;
            }
        }
        
        /// <remarks/>
        public string TeamMemberLocale {
            get {
                return this.teamMemberLocaleField;
            }
            set {
                this.teamMemberLocaleField = value;
            }
        }
        
        /// <remarks/>
        public string TeamMemberProjectFilter {
            get {
                return this.teamMemberProjectFilterField;
            }
            set {
                this.teamMemberProjectFilterField = value;
            }
        }
        
        /// <remarks/>
        public string TeamMemberTaskStatusFilter {
            get {
                return this.teamMemberTaskStatusFilterField;
            }
            set {
                this.teamMemberTaskStatusFilterField = value;
            }
        }
        
        /// <remarks/>
        public string TeamMemberTimeframeFilter {
            get {
                return this.teamMemberTimeframeFilterField;
            }
            set {
                this.teamMemberTimeframeFilterField = value;
            }
        }
        
        /// <remarks/>
        public UserTeamMemberWorkUnitType TeamMemberWorkUnitType {
            get {
                return this.teamMemberWorkUnitTypeField;
            }
            set {
                this.teamMemberWorkUnitTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TeamMemberWorkUnitTypeSpecified {
            get {
                return this.teamMemberWorkUnitTypeFieldSpecified;
            }
            set {
                this.teamMemberWorkUnitTypeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> UserInterfaceViewObjectId {
            get {
                return this.userInterfaceViewObjectIdField;
            }
            set {
                this.userInterfaceViewObjectIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UserInterfaceViewObjectIdSpecified {
            get {
                return this.userInterfaceViewObjectIdFieldSpecified;
            }
            set {
                this.userInterfaceViewObjectIdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute("ResourceRequest", IsNullable=false)]
        public UserResourceRequest[] ResourceRequests {
            get {
                return this.resourceRequestsField;
            }
            set {
                this.resourceRequestsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/User/V1")]
    public partial class UserResourceRequest {
        
        private System.Nullable<System.DateTime> finishDateField;
        
        private bool finishDateFieldSpecified;
        
        private bool matchAllCriteriaField;
        
        private bool matchAllCriteriaFieldSpecified;
        
        private string nameField;
        
        private System.Nullable<double> requestedUnitsField;
        
        private bool requestedUnitsFieldSpecified;
        
        private int sequenceNumberField;
        
        private bool sequenceNumberFieldSpecified;
        
        private bool showOnlyLaborResourcesField;
        
        private bool showOnlyLaborResourcesFieldSpecified;
        
        private bool showOverallocatedResourcesField;
        
        private bool showOverallocatedResourcesFieldSpecified;
        
        private bool sortResultsByAvailabilityField;
        
        private bool sortResultsByAvailabilityFieldSpecified;
        
        private System.Nullable<System.DateTime> startDateField;
        
        private bool startDateFieldSpecified;
        
        private bool useActivityDatesField;
        
        private bool useActivityDatesFieldSpecified;
        
        private UserResourceRequestResourceRequestCriterion[] resourceRequestCriterionField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> FinishDate {
            get {
                return this.finishDateField;
            }
            set {
                this.finishDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FinishDateSpecified {
            get {
                return this.finishDateFieldSpecified;
            }
            set {
                this.finishDateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool MatchAllCriteria {
            get {
                return this.matchAllCriteriaField;
            }
            set {
                this.matchAllCriteriaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MatchAllCriteriaSpecified {
            get {
                return this.matchAllCriteriaFieldSpecified;
            }
            set {
                this.matchAllCriteriaFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<double> RequestedUnits {
            get {
                return this.requestedUnitsField;
            }
            set {
                this.requestedUnitsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RequestedUnitsSpecified {
            get {
                return this.requestedUnitsFieldSpecified;
            }
            set {
                this.requestedUnitsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int SequenceNumber {
            get {
                return this.sequenceNumberField;
            }
            set {
                this.sequenceNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SequenceNumberSpecified {
            get {
                return this.sequenceNumberFieldSpecified;
            }
            set {
                this.sequenceNumberFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool ShowOnlyLaborResources {
            get {
                return this.showOnlyLaborResourcesField;
            }
            set {
                this.showOnlyLaborResourcesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowOnlyLaborResourcesSpecified {
            get {
                return this.showOnlyLaborResourcesFieldSpecified;
            }
            set {
                this.showOnlyLaborResourcesFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool ShowOverallocatedResources {
            get {
                return this.showOverallocatedResourcesField;
            }
            set {
                this.showOverallocatedResourcesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowOverallocatedResourcesSpecified {
            get {
                return this.showOverallocatedResourcesFieldSpecified;
            }
            set {
                this.showOverallocatedResourcesFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool SortResultsByAvailability {
            get {
                return this.sortResultsByAvailabilityField;
            }
            set {
                this.sortResultsByAvailabilityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SortResultsByAvailabilitySpecified {
            get {
                return this.sortResultsByAvailabilityFieldSpecified;
            }
            set {
                this.sortResultsByAvailabilityFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> StartDate {
            get {
                return this.startDateField;
            }
            set {
                this.startDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StartDateSpecified {
            get {
                return this.startDateFieldSpecified;
            }
            set {
                this.startDateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool UseActivityDates {
            get {
                return this.useActivityDatesField;
            }
            set {
                this.useActivityDatesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UseActivityDatesSpecified {
            get {
                return this.useActivityDatesFieldSpecified;
            }
            set {
                this.useActivityDatesFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ResourceRequestCriterion")]
        public UserResourceRequestResourceRequestCriterion[] ResourceRequestCriterion {
            get {
                return this.resourceRequestCriterionField;
            }
            set {
                this.resourceRequestCriterionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/User/V1")]
    public partial class UserResourceRequestResourceRequestCriterion {
        
        private UserResourceRequestResourceRequestCriterionCriterionType criterionTypeField;
        
        private UserResourceRequestResourceRequestCriterionProficiency proficiencyField;
        
        private bool proficiencyFieldSpecified;
        
        private int valueObjectIdField;
        
        /// <remarks/>
        public UserResourceRequestResourceRequestCriterionCriterionType CriterionType {
            get {
                return this.criterionTypeField;
            }
            set {
                this.criterionTypeField = value;
            }
        }
        
        /// <remarks/>
        public UserResourceRequestResourceRequestCriterionProficiency Proficiency {
            get {
                return this.proficiencyField;
            }
            set {
                this.proficiencyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProficiencySpecified {
            get {
                return this.proficiencyFieldSpecified;
            }
            set {
                this.proficiencyFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int ValueObjectId {
            get {
                return this.valueObjectIdField;
            }
            set {
                this.valueObjectIdField = value;
            }
        }
    }
}
