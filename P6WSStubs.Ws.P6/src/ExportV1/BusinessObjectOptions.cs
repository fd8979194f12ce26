namespace P6WSStubs.Ws.P6.ExportV1
{
    using System.Xml.Serialization;

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    public class Activity
    {
        private bool includeField;
        private bool includeFieldSpecified;
        private ActivityFieldType[] fieldField;
        public bool Include
        {
            get { return includeField; }
            set { includeField = value; }
        }
        [XmlIgnore]
        public bool IncludeSpecified
        {
            get { return includeFieldSpecified; }
            set { includeFieldSpecified = value; }
        }
        [XmlElement("Field")]
        public ActivityFieldType[] Field
        {
            get { return fieldField; }
            set { fieldField = value; }
        }
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    public class WBSMilestone
    {
        private bool includeField;
        private bool includeFieldSpecified;
        private WBSMilestoneFieldType[] fieldField;
        public bool Include
        {
            get { return includeField; }
            set { includeField = value; }
        }
        [XmlIgnore]
        public bool IncludeSpecified
        {
            get { return includeFieldSpecified; }
            set { includeFieldSpecified = value; }
        }
        [XmlElement("Field")]
        public WBSMilestoneFieldType[] Field
        {
            get { return fieldField; }
            set { fieldField = value; }
        }
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    public class WBSCategory
    {
        private bool includeField;
        private bool includeFieldSpecified;
        private WBSCategoryFieldType[] fieldField;
        public bool Include
        {
            get { return includeField; }
            set { includeField = value; }
        }
        [XmlIgnore]
        public bool IncludeSpecified
        {
            get { return includeFieldSpecified; }
            set { includeFieldSpecified = value; }
        }
        [XmlElement("Field")]
        public WBSCategoryFieldType[] Field
        {
            get { return fieldField; }
            set { fieldField = value; }
        }
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    public class WBS
    {
        private bool includeField;
        private bool includeFieldSpecified;
        private WBSFieldType[] fieldField;
        public bool Include
        {
            get { return includeField; }
            set { includeField = value; }
        }
        [XmlIgnore]
        public bool IncludeSpecified
        {
            get { return includeFieldSpecified; }
            set { includeFieldSpecified = value; }
        }
        [XmlElement("Field")]
        public WBSFieldType[] Field
        {
            get { return fieldField; }
            set { fieldField = value; }
        }
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    public class UnitOfMeasure
    {
        private bool includeField;
        private bool includeFieldSpecified;
        private UnitOfMeasureFieldType[] fieldField;
        public bool Include
        {
            get { return includeField; }
            set { includeField = value; }
        }
        [XmlIgnore]
        public bool IncludeSpecified
        {
            get { return includeFieldSpecified; }
            set { includeFieldSpecified = value; }
        }
        [XmlElement("Field")]
        public UnitOfMeasureFieldType[] Field
        {
            get { return fieldField; }
            set { fieldField = value; }
        }
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    public class UDFValue
    {
        private bool includeField;
        private bool includeFieldSpecified;
        public bool Include {
            get {
                return this.includeField;
            }
            set {
                this.includeField = value;
            }
        }
        [XmlIgnore()]
        public bool IncludeSpecified {
            get {
                return this.includeFieldSpecified;
            }
            set {
                this.includeFieldSpecified = value;
            }
        }
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    public class UDFType
    {
        private bool includeField;
        private bool includeFieldSpecified;
        private UDFTypeFieldType[] fieldField;
        public bool Include
        {
            get { return includeField; }
            set { includeField = value; }
        }
        [XmlIgnore]
        public bool IncludeSpecified
        {
            get { return includeFieldSpecified; }
            set { includeFieldSpecified = value; }
        }
        [XmlElement("Field")]
        public UDFTypeFieldType[] Field
        {
            get { return fieldField; }
            set { fieldField = value; }
        }
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    public class UDFCode
    {
        private bool includeField;
        private bool includeFieldSpecified;
        private UDFCodeFieldType[] fieldField;
        public bool Include
        {
            get { return includeField; }
            set { includeField = value; }
        }
        [XmlIgnore]
        public bool IncludeSpecified
        {
            get { return includeFieldSpecified; }
            set { includeFieldSpecified = value; }
        }
        [XmlElement("Field")]
        public UDFCodeFieldType[] Field
        {
            get { return fieldField; }
            set { fieldField = value; }
        }
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    public class ThresholdParameter
    {
        private bool includeField;
        private bool includeFieldSpecified;
        private ThresholdParameterFieldType[] fieldField;
        public bool Include
        {
            get { return includeField; }
            set { includeField = value; }
        }
        [XmlIgnore]
        public bool IncludeSpecified
        {
            get { return includeFieldSpecified; }
            set { includeFieldSpecified = value; }
        }
        [XmlElement("Field")]
        public ThresholdParameterFieldType[] Field
        {
            get { return fieldField; }
            set { fieldField = value; }
        }
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    public class Shift
    {
        private bool includeField;
        private bool includeFieldSpecified;
        private ShiftFieldType[] fieldField;
        public bool Include
        {
            get { return includeField; }
            set { includeField = value; }
        }
        [XmlIgnore]
        public bool IncludeSpecified
        {
            get { return includeFieldSpecified; }
            set { includeFieldSpecified = value; }
        }
        [XmlElement("Field")]
        public ShiftFieldType[] Field
        {
            get { return fieldField; }
            set { fieldField = value; }
        }
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    public class RoleLimit
    {
        private bool includeField;
        private bool includeFieldSpecified;
        private RoleLimitFieldType[] fieldField;
        public bool Include
        {
            get { return includeField; }
            set { includeField = value; }
        }
        [XmlIgnore]
        public bool IncludeSpecified
        {
            get { return includeFieldSpecified; }
            set { includeFieldSpecified = value; }
        }
        [XmlElement("Field")]
        public RoleLimitFieldType[] Field
        {
            get { return fieldField; }
            set { fieldField = value; }
        }
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    public class RoleRate
    {
        private bool includeField;
        private bool includeFieldSpecified;
        private RoleRateFieldType[] fieldField;
        public bool Include
        {
            get { return includeField; }
            set { includeField = value; }
        }
        [XmlIgnore]
        public bool IncludeSpecified
        {
            get { return includeFieldSpecified; }
            set { includeFieldSpecified = value; }
        }
        [XmlElement("Field")]
        public RoleRateFieldType[] Field
        {
            get { return fieldField; }
            set { fieldField = value; }
        }
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    public class Role
    {
        private bool includeField;
        private bool includeFieldSpecified;
        private RoleFieldType[] fieldField;
        public bool Include
        {
            get { return includeField; }
            set { includeField = value; }
        }
        [XmlIgnore]
        public bool IncludeSpecified
        {
            get { return includeFieldSpecified; }
            set { includeFieldSpecified = value; }
        }
        [XmlElement("Field")]
        public RoleFieldType[] Field
        {
            get { return fieldField; }
            set { fieldField = value; }
        }
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    public class RiskThreshold
    {
        private bool includeField;
        private bool includeFieldSpecified;
        private RiskThresholdFieldType[] fieldField;
        public bool Include
        {
            get { return includeField; }
            set { includeField = value; }
        }
        [XmlIgnore]
        public bool IncludeSpecified
        {
            get { return includeFieldSpecified; }
            set { includeFieldSpecified = value; }
        }
        [XmlElement("Field")]
        public RiskThresholdFieldType[] Field
        {
            get { return fieldField; }
            set { fieldField = value; }
        }
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    public class RiskThresholdLevel
    {
        private bool includeField;
        private bool includeFieldSpecified;
        private RiskThresholdLevelFieldType[] fieldField;
        public bool Include
        {
            get { return includeField; }
            set { includeField = value; }
        }
        [XmlIgnore]
        public bool IncludeSpecified
        {
            get { return includeFieldSpecified; }
            set { includeFieldSpecified = value; }
        }
        [XmlElement("Field")]
        public RiskThresholdLevelFieldType[] Field
        {
            get { return fieldField; }
            set { fieldField = value; }
        }
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    public class BusinessObjectOptions
    {

        private Activity activityField;

        private ActivityCode activityCodeField;

        private ActivityCodeAssignment activityCodeAssignmentField;

        private ActivityCodeType activityCodeTypeField;

        private ActivityExpense activityExpenseField;

        private ActivityNote activityNoteField;

        private ActivityPeriodActual activityPeriodActualField;

        private ActivityRisk activityRiskField;

        private ActivityStep activityStepField;

        private Calendar calendarField;

        private CostAccount costAccountField;

        private Currency currencyField;

        private Document documentField;

        private DocumentCategory documentCategoryField;

        private DocumentStatusCode documentStatusCodeField;

        private EPS ePSField;

        private ExpenseCategory expenseCategoryField;

        private FinancialPeriod financialPeriodField;

        private FundingSource fundingSourceField;

        private NotebookTopic notebookTopicField;

        private OBS oBSField;

        private Project projectField;

        private ProjectBudgetChangeLog projectBudgetChangeLogField;

        private ProjectCode projectCodeField;

        private ProjectCodeAssignment projectCodeAssignmentField;

        private ProjectCodeType projectCodeTypeField;

        private ProjectDocument projectDocumentField;

        private ProjectFunding projectFundingField;

        private ProjectIssue projectIssueField;

        private ProjectNote projectNoteField;

        private ProjectResource projectResourceField;

        private ProjectResourceCategory projectResourceCategoryField;

        private ProjectResourceQuantity projectResourceQuantityField;

        private ProjectSpendingPlan projectSpendingPlanField;

        private ProjectThreshold projectThresholdField;

        private Relationship relationshipField;

        private Resource resourceField;

        private ResourceAssignment resourceAssignmentField;

        private ResourceAssignmentPeriodActual resourceAssignmentPeriodActualField;

        private ResourceCode resourceCodeField;

        private ResourceCodeAssignment resourceCodeAssignmentField;

        private ResourceCodeType resourceCodeTypeField;

        private ResourceCurve resourceCurveField;

        private ResourceRate resourceRateField;

        private ResourceRole resourceRoleField;

        private Risk riskField;

        private RiskCategory riskCategoryField;

        private RiskImpact riskImpactField;

        private RiskMatrixScore riskMatrixScoreField;

        private RiskMatrixThreshold riskMatrixThresholdField;

        private RiskResponseAction riskResponseActionField;

        private RiskResponseActionImpact riskResponseActionImpactField;

        private RiskResponsePlan riskResponsePlanField;

        private RiskMatrix riskMatrixField;

        private RiskThresholdLevel riskThresholdLevelField;

        private RiskThreshold riskThresholdField;

        private Role roleField;

        private RoleRate roleRateField;

        private RoleLimit roleLimitField;

        private Shift shiftField;

        private ThresholdParameter thresholdParameterField;

        private UDFCode uDFCodeField;

        private UDFType uDFTypeField;

        private UDFValue uDFValueField;

        private UnitOfMeasure unitOfMeasureField;

        private WBS wBSField;

        private WBSCategory wBSCategoryField;

        private WBSMilestone wBSMilestoneField;

        public Activity Activity {
            get {
                return this.activityField;
            }
            set {
                this.activityField = value;
            }
        }

        public ActivityCode ActivityCode {
            get {
                return this.activityCodeField;
            }
            set {
                this.activityCodeField = value;
            }
        }

        public ActivityCodeAssignment ActivityCodeAssignment {
            get {
                return this.activityCodeAssignmentField;
            }
            set {
                this.activityCodeAssignmentField = value;
            }
        }

        public ActivityCodeType ActivityCodeType {
            get {
                return this.activityCodeTypeField;
            }
            set {
                this.activityCodeTypeField = value;
            }
        }

        public ActivityExpense ActivityExpense {
            get {
                return this.activityExpenseField;
            }
            set {
                this.activityExpenseField = value;
            }
        }

        public ActivityNote ActivityNote {
            get {
                return this.activityNoteField;
            }
            set {
                this.activityNoteField = value;
            }
        }

        public ActivityPeriodActual ActivityPeriodActual {
            get {
                return this.activityPeriodActualField;
            }
            set {
                this.activityPeriodActualField = value;
            }
        }

        public ActivityRisk ActivityRisk {
            get {
                return this.activityRiskField;
            }
            set {
                this.activityRiskField = value;
            }
        }

        public ActivityStep ActivityStep {
            get {
                return this.activityStepField;
            }
            set {
                this.activityStepField = value;
            }
        }

        public Calendar Calendar {
            get {
                return this.calendarField;
            }
            set {
                this.calendarField = value;
            }
        }

        public CostAccount CostAccount {
            get {
                return this.costAccountField;
            }
            set {
                this.costAccountField = value;
            }
        }

        public Currency Currency {
            get {
                return this.currencyField;
            }
            set {
                this.currencyField = value;
            }
        }

        public Document Document {
            get {
                return this.documentField;
            }
            set {
                this.documentField = value;
            }
        }

        public DocumentCategory DocumentCategory {
            get {
                return this.documentCategoryField;
            }
            set {
                this.documentCategoryField = value;
            }
        }

        public DocumentStatusCode DocumentStatusCode {
            get {
                return this.documentStatusCodeField;
            }
            set {
                this.documentStatusCodeField = value;
            }
        }

        public EPS EPS {
            get {
                return this.ePSField;
            }
            set {
                this.ePSField = value;
            }
        }

        public ExpenseCategory ExpenseCategory {
            get {
                return this.expenseCategoryField;
            }
            set {
                this.expenseCategoryField = value;
            }
        }

        public FinancialPeriod FinancialPeriod {
            get {
                return this.financialPeriodField;
            }
            set {
                this.financialPeriodField = value;
            }
        }

        public FundingSource FundingSource {
            get {
                return this.fundingSourceField;
            }
            set {
                this.fundingSourceField = value;
            }
        }

        public NotebookTopic NotebookTopic {
            get {
                return this.notebookTopicField;
            }
            set {
                this.notebookTopicField = value;
            }
        }

        public OBS OBS {
            get {
                return this.oBSField;
            }
            set {
                this.oBSField = value;
            }
        }

        public Project Project {
            get {
                return this.projectField;
            }
            set {
                this.projectField = value;
            }
        }

        public ProjectBudgetChangeLog ProjectBudgetChangeLog {
            get {
                return this.projectBudgetChangeLogField;
            }
            set {
                this.projectBudgetChangeLogField = value;
            }
        }

        public ProjectCode ProjectCode {
            get {
                return this.projectCodeField;
            }
            set {
                this.projectCodeField = value;
            }
        }

        public ProjectCodeAssignment ProjectCodeAssignment {
            get {
                return this.projectCodeAssignmentField;
            }
            set {
                this.projectCodeAssignmentField = value;
            }
        }

        public ProjectCodeType ProjectCodeType {
            get {
                return this.projectCodeTypeField;
            }
            set {
                this.projectCodeTypeField = value;
            }
        }

        public ProjectDocument ProjectDocument {
            get {
                return this.projectDocumentField;
            }
            set {
                this.projectDocumentField = value;
            }
        }

        public ProjectFunding ProjectFunding {
            get {
                return this.projectFundingField;
            }
            set {
                this.projectFundingField = value;
            }
        }

        public ProjectIssue ProjectIssue {
            get {
                return this.projectIssueField;
            }
            set {
                this.projectIssueField = value;
            }
        }

        public ProjectNote ProjectNote {
            get {
                return this.projectNoteField;
            }
            set {
                this.projectNoteField = value;
            }
        }

        public ProjectResource ProjectResource {
            get {
                return this.projectResourceField;
            }
            set {
                this.projectResourceField = value;
            }
        }

        public ProjectResourceCategory ProjectResourceCategory {
            get {
                return this.projectResourceCategoryField;
            }
            set {
                this.projectResourceCategoryField = value;
            }
        }

        public ProjectResourceQuantity ProjectResourceQuantity {
            get {
                return this.projectResourceQuantityField;
            }
            set {
                this.projectResourceQuantityField = value;
            }
        }

        public ProjectSpendingPlan ProjectSpendingPlan {
            get {
                return this.projectSpendingPlanField;
            }
            set {
                this.projectSpendingPlanField = value;
            }
        }

        public ProjectThreshold ProjectThreshold {
            get {
                return this.projectThresholdField;
            }
            set {
                this.projectThresholdField = value;
            }
        }

        public Relationship Relationship {
            get {
                return this.relationshipField;
            }
            set {
                this.relationshipField = value;
            }
        }

        public Resource Resource {
            get {
                return this.resourceField;
            }
            set {
                this.resourceField = value;
            }
        }

        public ResourceAssignment ResourceAssignment {
            get {
                return this.resourceAssignmentField;
            }
            set {
                this.resourceAssignmentField = value;
            }
        }

        public ResourceAssignmentPeriodActual ResourceAssignmentPeriodActual {
            get {
                return this.resourceAssignmentPeriodActualField;
            }
            set {
                this.resourceAssignmentPeriodActualField = value;
            }
        }

        public ResourceCode ResourceCode {
            get {
                return this.resourceCodeField;
            }
            set {
                this.resourceCodeField = value;
            }
        }

        public ResourceCodeAssignment ResourceCodeAssignment {
            get {
                return this.resourceCodeAssignmentField;
            }
            set {
                this.resourceCodeAssignmentField = value;
            }
        }

        public ResourceCodeType ResourceCodeType {
            get {
                return this.resourceCodeTypeField;
            }
            set {
                this.resourceCodeTypeField = value;
            }
        }

        public ResourceCurve ResourceCurve {
            get {
                return this.resourceCurveField;
            }
            set {
                this.resourceCurveField = value;
            }
        }

        public ResourceRate ResourceRate {
            get {
                return this.resourceRateField;
            }
            set {
                this.resourceRateField = value;
            }
        }

        public ResourceRole ResourceRole {
            get {
                return this.resourceRoleField;
            }
            set {
                this.resourceRoleField = value;
            }
        }

        public Risk Risk {
            get {
                return this.riskField;
            }
            set {
                this.riskField = value;
            }
        }

        public RiskCategory RiskCategory {
            get {
                return this.riskCategoryField;
            }
            set {
                this.riskCategoryField = value;
            }
        }

        public RiskImpact RiskImpact {
            get {
                return this.riskImpactField;
            }
            set {
                this.riskImpactField = value;
            }
        }

        public RiskMatrixScore RiskMatrixScore {
            get {
                return this.riskMatrixScoreField;
            }
            set {
                this.riskMatrixScoreField = value;
            }
        }

        public RiskMatrixThreshold RiskMatrixThreshold {
            get {
                return this.riskMatrixThresholdField;
            }
            set {
                this.riskMatrixThresholdField = value;
            }
        }

        public RiskResponseAction RiskResponseAction {
            get {
                return this.riskResponseActionField;
            }
            set {
                this.riskResponseActionField = value;
            }
        }

        public RiskResponseActionImpact RiskResponseActionImpact {
            get {
                return this.riskResponseActionImpactField;
            }
            set {
                this.riskResponseActionImpactField = value;
            }
        }

        public RiskResponsePlan RiskResponsePlan {
            get {
                return this.riskResponsePlanField;
            }
            set {
                this.riskResponsePlanField = value;
            }
        }

        public RiskMatrix RiskMatrix {
            get {
                return this.riskMatrixField;
            }
            set {
                this.riskMatrixField = value;
            }
        }

        public RiskThresholdLevel RiskThresholdLevel {
            get {
                return this.riskThresholdLevelField;
            }
            set {
                this.riskThresholdLevelField = value;
            }
        }

        public RiskThreshold RiskThreshold {
            get {
                return this.riskThresholdField;
            }
            set {
                this.riskThresholdField = value;
            }
        }

        public Role Role {
            get {
                return this.roleField;
            }
            set {
                this.roleField = value;
            }
        }

        public RoleRate RoleRate {
            get {
                return this.roleRateField;
            }
            set {
                this.roleRateField = value;
            }
        }

        public RoleLimit RoleLimit {
            get {
                return this.roleLimitField;
            }
            set {
                this.roleLimitField = value;
            }
        }

        public Shift Shift {
            get {
                return this.shiftField;
            }
            set {
                this.shiftField = value;
            }
        }

        public ThresholdParameter ThresholdParameter {
            get {
                return this.thresholdParameterField;
            }
            set {
                this.thresholdParameterField = value;
            }
        }

        public UDFCode UDFCode {
            get {
                return this.uDFCodeField;
            }
            set {
                this.uDFCodeField = value;
            }
        }

        public UDFType UDFType {
            get {
                return this.uDFTypeField;
            }
            set {
                this.uDFTypeField = value;
            }
        }

        public UDFValue UDFValue {
            get {
                return this.uDFValueField;
            }
            set {
                this.uDFValueField = value;
            }
        }

        public UnitOfMeasure UnitOfMeasure {
            get {
                return this.unitOfMeasureField;
            }
            set {
                this.unitOfMeasureField = value;
            }
        }

        public WBS WBS {
            get {
                return this.wBSField;
            }
            set {
                this.wBSField = value;
            }
        }

        public WBSCategory WBSCategory {
            get {
                return this.wBSCategoryField;
            }
            set {
                this.wBSCategoryField = value;
            }
        }

        public WBSMilestone WBSMilestone {
            get {
                return this.wBSMilestoneField;
            }
            set {
                this.wBSMilestoneField = value;
            }
        }
    }
}
