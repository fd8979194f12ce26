using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace P6WSStubs
{
    namespace Ws.P6.Export
    {

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
        [System.SerializableAttribute()]
        [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V2")]
        [System.ComponentModel.DesignerCategoryAttribute("code")]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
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

            public Activity Activity
            {
                get
                {
                    return this.activityField;
                }
                set
                {
                    this.activityField = value;
                }
            }

            public ActivityCode ActivityCode
            {
                get
                {
                    return this.activityCodeField;
                }
                set
                {
                    this.activityCodeField = value;
                }
            }

            public ActivityCodeAssignment ActivityCodeAssignment
            {
                get
                {
                    return this.activityCodeAssignmentField;
                }
                set
                {
                    this.activityCodeAssignmentField = value;
                }
            }

            public ActivityCodeType ActivityCodeType
            {
                get
                {
                    return this.activityCodeTypeField;
                }
                set
                {
                    this.activityCodeTypeField = value;
                }
            }

            public ActivityExpense ActivityExpense
            {
                get
                {
                    return this.activityExpenseField;
                }
                set
                {
                    this.activityExpenseField = value;
                }
            }

            public ActivityNote ActivityNote
            {
                get
                {
                    return this.activityNoteField;
                }
                set
                {
                    this.activityNoteField = value;
                }
            }

            public ActivityPeriodActual ActivityPeriodActual
            {
                get
                {
                    return this.activityPeriodActualField;
                }
                set
                {
                    this.activityPeriodActualField = value;
                }
            }

            public ActivityRisk ActivityRisk
            {
                get
                {
                    return this.activityRiskField;
                }
                set
                {
                    this.activityRiskField = value;
                }
            }

            public ActivityStep ActivityStep
            {
                get
                {
                    return this.activityStepField;
                }
                set
                {
                    this.activityStepField = value;
                }
            }

            public Calendar Calendar
            {
                get
                {
                    return this.calendarField;
                }
                set
                {
                    this.calendarField = value;
                }
            }

            public CostAccount CostAccount
            {
                get
                {
                    return this.costAccountField;
                }
                set
                {
                    this.costAccountField = value;
                }
            }

            public Currency Currency
            {
                get
                {
                    return this.currencyField;
                }
                set
                {
                    this.currencyField = value;
                }
            }

            public Document Document
            {
                get
                {
                    return this.documentField;
                }
                set
                {
                    this.documentField = value;
                }
            }

            public DocumentCategory DocumentCategory
            {
                get
                {
                    return this.documentCategoryField;
                }
                set
                {
                    this.documentCategoryField = value;
                }
            }

            public DocumentStatusCode DocumentStatusCode
            {
                get
                {
                    return this.documentStatusCodeField;
                }
                set
                {
                    this.documentStatusCodeField = value;
                }
            }

            public EPS EPS
            {
                get
                {
                    return this.ePSField;
                }
                set
                {
                    this.ePSField = value;
                }
            }

            public ExpenseCategory ExpenseCategory
            {
                get
                {
                    return this.expenseCategoryField;
                }
                set
                {
                    this.expenseCategoryField = value;
                }
            }

            public FinancialPeriod FinancialPeriod
            {
                get
                {
                    return this.financialPeriodField;
                }
                set
                {
                    this.financialPeriodField = value;
                }
            }

            public FundingSource FundingSource
            {
                get
                {
                    return this.fundingSourceField;
                }
                set
                {
                    this.fundingSourceField = value;
                }
            }

            public NotebookTopic NotebookTopic
            {
                get
                {
                    return this.notebookTopicField;
                }
                set
                {
                    this.notebookTopicField = value;
                }
            }

            public OBS OBS
            {
                get
                {
                    return this.oBSField;
                }
                set
                {
                    this.oBSField = value;
                }
            }

            public Project Project
            {
                get
                {
                    return this.projectField;
                }
                set
                {
                    this.projectField = value;
                }
            }

            public ProjectBudgetChangeLog ProjectBudgetChangeLog
            {
                get
                {
                    return this.projectBudgetChangeLogField;
                }
                set
                {
                    this.projectBudgetChangeLogField = value;
                }
            }

            public ProjectCode ProjectCode
            {
                get
                {
                    return this.projectCodeField;
                }
                set
                {
                    this.projectCodeField = value;
                }
            }

            public ProjectCodeAssignment ProjectCodeAssignment
            {
                get
                {
                    return this.projectCodeAssignmentField;
                }
                set
                {
                    this.projectCodeAssignmentField = value;
                }
            }

            public ProjectCodeType ProjectCodeType
            {
                get
                {
                    return this.projectCodeTypeField;
                }
                set
                {
                    this.projectCodeTypeField = value;
                }
            }

            public ProjectDocument ProjectDocument
            {
                get
                {
                    return this.projectDocumentField;
                }
                set
                {
                    this.projectDocumentField = value;
                }
            }

            public ProjectFunding ProjectFunding
            {
                get
                {
                    return this.projectFundingField;
                }
                set
                {
                    this.projectFundingField = value;
                }
            }

            public ProjectIssue ProjectIssue
            {
                get
                {
                    return this.projectIssueField;
                }
                set
                {
                    this.projectIssueField = value;
                }
            }

            public ProjectNote ProjectNote
            {
                get
                {
                    return this.projectNoteField;
                }
                set
                {
                    this.projectNoteField = value;
                }
            }

            public ProjectResource ProjectResource
            {
                get
                {
                    return this.projectResourceField;
                }
                set
                {
                    this.projectResourceField = value;
                }
            }

            public ProjectResourceCategory ProjectResourceCategory
            {
                get
                {
                    return this.projectResourceCategoryField;
                }
                set
                {
                    this.projectResourceCategoryField = value;
                }
            }

            public ProjectResourceQuantity ProjectResourceQuantity
            {
                get
                {
                    return this.projectResourceQuantityField;
                }
                set
                {
                    this.projectResourceQuantityField = value;
                }
            }

            public ProjectSpendingPlan ProjectSpendingPlan
            {
                get
                {
                    return this.projectSpendingPlanField;
                }
                set
                {
                    this.projectSpendingPlanField = value;
                }
            }

            public ProjectThreshold ProjectThreshold
            {
                get
                {
                    return this.projectThresholdField;
                }
                set
                {
                    this.projectThresholdField = value;
                }
            }

            public Relationship Relationship
            {
                get
                {
                    return this.relationshipField;
                }
                set
                {
                    this.relationshipField = value;
                }
            }

            public Resource Resource
            {
                get
                {
                    return this.resourceField;
                }
                set
                {
                    this.resourceField = value;
                }
            }

            public ResourceAssignment ResourceAssignment
            {
                get
                {
                    return this.resourceAssignmentField;
                }
                set
                {
                    this.resourceAssignmentField = value;
                }
            }

            public ResourceAssignmentPeriodActual ResourceAssignmentPeriodActual
            {
                get
                {
                    return this.resourceAssignmentPeriodActualField;
                }
                set
                {
                    this.resourceAssignmentPeriodActualField = value;
                }
            }

            public ResourceCode ResourceCode
            {
                get
                {
                    return this.resourceCodeField;
                }
                set
                {
                    this.resourceCodeField = value;
                }
            }

            public ResourceCodeAssignment ResourceCodeAssignment
            {
                get
                {
                    return this.resourceCodeAssignmentField;
                }
                set
                {
                    this.resourceCodeAssignmentField = value;
                }
            }

            public ResourceCodeType ResourceCodeType
            {
                get
                {
                    return this.resourceCodeTypeField;
                }
                set
                {
                    this.resourceCodeTypeField = value;
                }
            }

            public ResourceCurve ResourceCurve
            {
                get
                {
                    return this.resourceCurveField;
                }
                set
                {
                    this.resourceCurveField = value;
                }
            }

            public ResourceRate ResourceRate
            {
                get
                {
                    return this.resourceRateField;
                }
                set
                {
                    this.resourceRateField = value;
                }
            }

            public ResourceRole ResourceRole
            {
                get
                {
                    return this.resourceRoleField;
                }
                set
                {
                    this.resourceRoleField = value;
                }
            }

            public Risk Risk
            {
                get
                {
                    return this.riskField;
                }
                set
                {
                    this.riskField = value;
                }
            }

            public RiskCategory RiskCategory
            {
                get
                {
                    return this.riskCategoryField;
                }
                set
                {
                    this.riskCategoryField = value;
                }
            }

            public RiskImpact RiskImpact
            {
                get
                {
                    return this.riskImpactField;
                }
                set
                {
                    this.riskImpactField = value;
                }
            }

            public RiskMatrixScore RiskMatrixScore
            {
                get
                {
                    return this.riskMatrixScoreField;
                }
                set
                {
                    this.riskMatrixScoreField = value;
                }
            }

            public RiskMatrixThreshold RiskMatrixThreshold
            {
                get
                {
                    return this.riskMatrixThresholdField;
                }
                set
                {
                    this.riskMatrixThresholdField = value;
                }
            }

            public RiskResponseAction RiskResponseAction
            {
                get
                {
                    return this.riskResponseActionField;
                }
                set
                {
                    this.riskResponseActionField = value;
                }
            }

            public RiskResponseActionImpact RiskResponseActionImpact
            {
                get
                {
                    return this.riskResponseActionImpactField;
                }
                set
                {
                    this.riskResponseActionImpactField = value;
                }
            }

            public RiskResponsePlan RiskResponsePlan
            {
                get
                {
                    return this.riskResponsePlanField;
                }
                set
                {
                    this.riskResponsePlanField = value;
                }
            }

            public RiskMatrix RiskMatrix
            {
                get
                {
                    return this.riskMatrixField;
                }
                set
                {
                    this.riskMatrixField = value;
                }
            }

            public RiskThresholdLevel RiskThresholdLevel
            {
                get
                {
                    return this.riskThresholdLevelField;
                }
                set
                {
                    this.riskThresholdLevelField = value;
                }
            }

            public RiskThreshold RiskThreshold
            {
                get
                {
                    return this.riskThresholdField;
                }
                set
                {
                    this.riskThresholdField = value;
                }
            }

            public Role Role
            {
                get
                {
                    return this.roleField;
                }
                set
                {
                    this.roleField = value;
                }
            }

            public RoleRate RoleRate
            {
                get
                {
                    return this.roleRateField;
                }
                set
                {
                    this.roleRateField = value;
                }
            }

            public RoleLimit RoleLimit
            {
                get
                {
                    return this.roleLimitField;
                }
                set
                {
                    this.roleLimitField = value;
                }
            }

            public Shift Shift
            {
                get
                {
                    return this.shiftField;
                }
                set
                {
                    this.shiftField = value;
                }
            }

            public ThresholdParameter ThresholdParameter
            {
                get
                {
                    return this.thresholdParameterField;
                }
                set
                {
                    this.thresholdParameterField = value;
                }
            }

            public UDFCode UDFCode
            {
                get
                {
                    return this.uDFCodeField;
                }
                set
                {
                    this.uDFCodeField = value;
                }
            }

            public UDFType UDFType
            {
                get
                {
                    return this.uDFTypeField;
                }
                set
                {
                    this.uDFTypeField = value;
                }
            }

            public UDFValue UDFValue
            {
                get
                {
                    return this.uDFValueField;
                }
                set
                {
                    this.uDFValueField = value;
                }
            }

            public UnitOfMeasure UnitOfMeasure
            {
                get
                {
                    return this.unitOfMeasureField;
                }
                set
                {
                    this.unitOfMeasureField = value;
                }
            }

            public WBS WBS
            {
                get
                {
                    return this.wBSField;
                }
                set
                {
                    this.wBSField = value;
                }
            }

            public WBSCategory WBSCategory
            {
                get
                {
                    return this.wBSCategoryField;
                }
                set
                {
                    this.wBSCategoryField = value;
                }
            }

            public WBSMilestone WBSMilestone
            {
                get
                {
                    return this.wBSMilestoneField;
                }
                set
                {
                    this.wBSMilestoneField = value;
                }
            }
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
        [System.SerializableAttribute()]
        [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V2")]
        [System.ComponentModel.DesignerCategoryAttribute("code")]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        public class ExportProject
        {

            private string encodingField;

            private FileTypeType fileTypeField;

            private bool fileTypeFieldSpecified;

            private LineSeparator lineSeparatorField;

            private bool lineSeparatorFieldSpecified;

            private int projectObjectIdField;

            private SpreadPeriodType spreadPeriodTypeField;

            private bool spreadPeriodTypeFieldSpecified;

            private string spacingField;

            private BusinessObjectOptions businessObjectOptionsField;

            public string Encoding
            {
                get
                {
                    return this.encodingField;
                }
                set
                {
                    this.encodingField = value;
                }
            }

            public FileTypeType FileType
            {
                get
                {
                    return this.fileTypeField;
                }
                set
                {
                    this.fileTypeField = value;
                }
            }

            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool FileTypeSpecified
            {
                get
                {
                    return this.fileTypeFieldSpecified;
                }
                set
                {
                    this.fileTypeFieldSpecified = value;
                }
            }

            public LineSeparator LineSeparator
            {
                get
                {
                    return this.lineSeparatorField;
                }
                set
                {
                    this.lineSeparatorField = value;
                }
            }

            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool LineSeparatorSpecified
            {
                get
                {
                    return this.lineSeparatorFieldSpecified;
                }
                set
                {
                    this.lineSeparatorFieldSpecified = value;
                }
            }

            public int ProjectObjectId
            {
                get
                {
                    return this.projectObjectIdField;
                }
                set
                {
                    this.projectObjectIdField = value;
                }
            }

            public SpreadPeriodType SpreadPeriodType
            {
                get
                {
                    return this.spreadPeriodTypeField;
                }
                set
                {
                    this.spreadPeriodTypeField = value;
                }
            }

            [System.Xml.Serialization.XmlIgnoreAttribute()]
            public bool SpreadPeriodTypeSpecified
            {
                get
                {
                    return this.spreadPeriodTypeFieldSpecified;
                }
                set
                {
                    this.spreadPeriodTypeFieldSpecified = value;
                }
            }

            public string Spacing
            {
                get
                {
                    return this.spacingField;
                }
                set
                {
                    this.spacingField = value;
                }
            }

            public BusinessObjectOptions BusinessObjectOptions
            {
                get
                {
                    return this.businessObjectOptionsField;
                }
                set
                {
                    this.businessObjectOptionsField = value;
                }
            }
        }

        [System.Web.Services.WebServiceBindingAttribute(Name = "ExportPortBinding", Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V2")]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.ComponentModel.DesignerCategoryAttribute("code")]
        public class ExportServiceWse : Microsoft.Web.Services3.WebServicesClientProtocol
        {

            private System.Threading.SendOrPostCallback ExportProjectOperationCompleted;

            private System.Threading.SendOrPostCallback ExportProjectsOperationCompleted;

            private bool useDefaultCredentialsSetExplicitly;

            public ExportServiceWse()
            {
                this.Url = global::P6WSStubs.Properties.Settings.Default.P6WSStubs_Ws_P6_Export_ExportService;
                if ((this.IsLocalFileSystemWebService(this.Url) == true))
                {
                    this.UseDefaultCredentials = true;
                    this.useDefaultCredentialsSetExplicitly = false;
                }
                else
                {
                    this.useDefaultCredentialsSetExplicitly = true;
                }
            }

            public new string Url
            {
                get
                {
                    return base.Url;
                }
                set
                {
                    if ((((this.IsLocalFileSystemWebService(base.Url) == true)
                                && (this.useDefaultCredentialsSetExplicitly == false))
                                && (this.IsLocalFileSystemWebService(value) == false)))
                    {
                        base.UseDefaultCredentials = false;
                    }
                    base.Url = value;
                }
            }

            public new bool UseDefaultCredentials
            {
                get
                {
                    return base.UseDefaultCredentials;
                }
                set
                {
                    base.UseDefaultCredentials = value;
                    this.useDefaultCredentialsSetExplicitly = true;
                }
            }

            public event ExportProjectCompletedEventHandler ExportProjectCompleted;

            public event ExportProjectsCompletedEventHandler ExportProjectsCompleted;

            [System.Web.Services.Protocols.SoapDocumentMethodAttribute("ExportProject", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
            [return: System.Xml.Serialization.XmlElementAttribute("ExportProjectResponse", Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V2")]
            public ExportProjectResponse ExportProject([System.Xml.Serialization.XmlElementAttribute("ExportProject", Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V2")] ExportProject ExportProject1)
            {
                object[] results = this.Invoke("ExportProject", new object[] {
                            ExportProject1});
                return ((ExportProjectResponse)(results[0]));
            }

            public void ExportProjectAsync(ExportProject ExportProject1)
            {
                this.ExportProjectAsync(ExportProject1, null);
            }

            public void ExportProjectAsync(ExportProject ExportProject1, object userState)
            {
                if ((this.ExportProjectOperationCompleted == null))
                {
                    this.ExportProjectOperationCompleted = new System.Threading.SendOrPostCallback(this.OnExportProjectOperationCompleted);
                }
                this.InvokeAsync("ExportProject", new object[] {
                            ExportProject1}, this.ExportProjectOperationCompleted, userState);
            }

            private void OnExportProjectOperationCompleted(object arg)
            {
                if ((this.ExportProjectCompleted != null))
                {
                    System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                    this.ExportProjectCompleted(this, new ExportProjectCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
                }
            }

            [System.Web.Services.Protocols.SoapDocumentMethodAttribute("ExportProjects", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
            [return: System.Xml.Serialization.XmlElementAttribute("ExportProjectsResponse", Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V2")]
            public ExportProjectsResponse ExportProjects([System.Xml.Serialization.XmlElementAttribute("ExportProjects", Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V2")] ExportProjects ExportProjects1)
            {
                object[] results = this.Invoke("ExportProjects", new object[] {
                            ExportProjects1});
                return ((ExportProjectsResponse)(results[0]));
            }

            public void ExportProjectsAsync(ExportProjects ExportProjects1)
            {
                this.ExportProjectsAsync(ExportProjects1, null);
            }

            public void ExportProjectsAsync(ExportProjects ExportProjects1, object userState)
            {
                if ((this.ExportProjectsOperationCompleted == null))
                {
                    this.ExportProjectsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnExportProjectsOperationCompleted);
                }
                this.InvokeAsync("ExportProjects", new object[] {
                            ExportProjects1}, this.ExportProjectsOperationCompleted, userState);
            }

            private void OnExportProjectsOperationCompleted(object arg)
            {
                if ((this.ExportProjectsCompleted != null))
                {
                    System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                    this.ExportProjectsCompleted(this, new ExportProjectsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
                }
            }

            public new void CancelAsync(object userState)
            {
                base.CancelAsync(userState);
            }

            private bool IsLocalFileSystemWebService(string url)
            {
                if (((url == null)
                            || (url == string.Empty)))
                {
                    return false;
                }
                System.Uri wsUri = new System.Uri(url);
                if (((wsUri.Port >= 1024)
                            && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0)))
                {
                    return true;
                }
                return false;
            }
        }

        [System.Web.Services.WebServiceBindingAttribute(Name = "ExportPortBinding", Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V2")]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.ComponentModel.DesignerCategoryAttribute("code")]
        public class ExportService : System.Web.Services.Protocols.SoapHttpClientProtocol
        {

            private System.Threading.SendOrPostCallback ExportProjectOperationCompleted;

            private System.Threading.SendOrPostCallback ExportProjectsOperationCompleted;

            private bool useDefaultCredentialsSetExplicitly;

            public ExportService()
            {
                this.Url = global::P6WSStubs.Properties.Settings.Default.P6WSStubs_Ws_P6_Export_ExportService;
                if ((this.IsLocalFileSystemWebService(this.Url) == true))
                {
                    this.UseDefaultCredentials = true;
                    this.useDefaultCredentialsSetExplicitly = false;
                }
                else
                {
                    this.useDefaultCredentialsSetExplicitly = true;
                }
            }

            public new string Url
            {
                get
                {
                    return base.Url;
                }
                set
                {
                    if ((((this.IsLocalFileSystemWebService(base.Url) == true)
                                && (this.useDefaultCredentialsSetExplicitly == false))
                                && (this.IsLocalFileSystemWebService(value) == false)))
                    {
                        base.UseDefaultCredentials = false;
                    }
                    base.Url = value;
                }
            }

            public new bool UseDefaultCredentials
            {
                get
                {
                    return base.UseDefaultCredentials;
                }
                set
                {
                    base.UseDefaultCredentials = value;
                    this.useDefaultCredentialsSetExplicitly = true;
                }
            }

            public event ExportProjectCompletedEventHandler ExportProjectCompleted;

            public event ExportProjectsCompletedEventHandler ExportProjectsCompleted;

            [System.Web.Services.Protocols.SoapDocumentMethodAttribute("ExportProject", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
            [return: System.Xml.Serialization.XmlElementAttribute("ExportProjectResponse", Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V2")]
            public ExportProjectResponse ExportProject([System.Xml.Serialization.XmlElementAttribute("ExportProject", Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V2")] ExportProject ExportProject1)
            {
                object[] results = this.Invoke("ExportProject", new object[] {
                            ExportProject1});
                return ((ExportProjectResponse)(results[0]));
            }

            public void ExportProjectAsync(ExportProject ExportProject1)
            {
                this.ExportProjectAsync(ExportProject1, null);
            }

            public void ExportProjectAsync(ExportProject ExportProject1, object userState)
            {
                if ((this.ExportProjectOperationCompleted == null))
                {
                    this.ExportProjectOperationCompleted = new System.Threading.SendOrPostCallback(this.OnExportProjectOperationCompleted);
                }
                this.InvokeAsync("ExportProject", new object[] {
                            ExportProject1}, this.ExportProjectOperationCompleted, userState);
            }

            private void OnExportProjectOperationCompleted(object arg)
            {
                if ((this.ExportProjectCompleted != null))
                {
                    System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                    this.ExportProjectCompleted(this, new ExportProjectCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
                }
            }

            [System.Web.Services.Protocols.SoapDocumentMethodAttribute("ExportProjects", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
            [return: System.Xml.Serialization.XmlElementAttribute("ExportProjectsResponse", Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V2")]
            public ExportProjectsResponse ExportProjects([System.Xml.Serialization.XmlElementAttribute("ExportProjects", Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V2")] ExportProjects ExportProjects1)
            {
                object[] results = this.Invoke("ExportProjects", new object[] {
                            ExportProjects1});
                return ((ExportProjectsResponse)(results[0]));
            }

            public void ExportProjectsAsync(ExportProjects ExportProjects1)
            {
                this.ExportProjectsAsync(ExportProjects1, null);
            }

            public void ExportProjectsAsync(ExportProjects ExportProjects1, object userState)
            {
                if ((this.ExportProjectsOperationCompleted == null))
                {
                    this.ExportProjectsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnExportProjectsOperationCompleted);
                }
                this.InvokeAsync("ExportProjects", new object[] {
                            ExportProjects1}, this.ExportProjectsOperationCompleted, userState);
            }

            private void OnExportProjectsOperationCompleted(object arg)
            {
                if ((this.ExportProjectsCompleted != null))
                {
                    System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                    this.ExportProjectsCompleted(this, new ExportProjectsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
                }
            }

            public new void CancelAsync(object userState)
            {
                base.CancelAsync(userState);
            }

            private bool IsLocalFileSystemWebService(string url)
            {
                if (((url == null)
                            || (url == string.Empty)))
                {
                    return false;
                }
                System.Uri wsUri = new System.Uri(url);
                if (((wsUri.Port >= 1024)
                            && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0)))
                {
                    return true;
                }
                return false;
            }
        }
    }
}
