namespace P6WSStubs.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0" +
        ".0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
          get {
            return defaultInstance;
          }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ActivityCodeAssignmentService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ActivityCodeAssignmentService_ActivityCodeAssignmentService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ActivityCodeAssignmentService_ActivityCodeAssignmentService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ActivityCodeService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ActivityCodeService_ActivityCodeService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ActivityCodeService_ActivityCodeService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ActivityCodeTypeService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ActivityCodeTypeService_ActivityCodeTypeService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ActivityCodeTypeService_ActivityCodeTypeService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ActivityCommentService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ActivityComment_ActivityCommentService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ActivityComment_ActivityCommentService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ActivityExpenseService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ActivityExpense_ActivityExpenseService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ActivityExpense_ActivityExpenseService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ActivityNoteService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ActivityNote_ActivityNoteService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ActivityNote_ActivityNoteService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ActivityOwnerService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ActivityOwner_ActivityOwnerService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ActivityOwner_ActivityOwnerService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ActivityPeriodActualService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ActivityPeriodActual_ActivityPeriodActualService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ActivityPeriodActual_ActivityPeriodActualService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ActivityService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_Activity_ActivityService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_Activity_ActivityService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ActivityRiskService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ActivityRisk_ActivityRiskService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ActivityRisk_ActivityRiskService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ActivityStepService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ActivityStep_ActivityStepService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ActivityStep_ActivityStepService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ActivityStepTemplateItemService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ActivityStepTemplateItem_ActivityStepTemplateItemService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ActivityStepTemplateItem_ActivityStepTemplateItemService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ActivityStepTemplateService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ActivityStepTemplate_ActivityStepTemplateService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ActivityStepTemplate_ActivityStepTemplateService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/AuthenticationService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_Authentication_AuthenticationService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_Authentication_AuthenticationService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/V1/BaselineProjectService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_BaselineProject_BaselineProjectService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_BaselineProject_BaselineProjectService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/BaselineProjectService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_BaselineProject1_BaselineProjectService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_BaselineProject1_BaselineProjectService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/BaselineTypeService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_BaselineType_BaselineTypeService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_BaselineType_BaselineTypeService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/CalendarService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_Calendar_CalendarService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_Calendar_CalendarService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/CostAccountService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_CostAccount_CostAccountService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_CostAccount_CostAccountService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/CurrencyService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_Currency_CurrencyService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_Currency_CurrencyService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/DocumentCategoryService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_DocumentCategory_DocumentCategoryService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_DocumentCategory_DocumentCategoryService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/DocumentService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_Document_DocumentService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_Document_DocumentService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/DocumentStatusCodeService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_DocumentStatusCode_DocumentStatusCodeService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_DocumentStatusCode_DocumentStatusCodeService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/EPSBudgetChangeLogService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_EPSBudgetChangeLog_EPSBudgetChangeLogService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_EPSBudgetChangeLog_EPSBudgetChangeLogService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/EPSFundingService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_EPSFunding_EPSFundingService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_EPSFunding_EPSFundingService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/EPSNoteService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_EPSNote_EPSNoteService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_EPSNote_EPSNoteService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/EPSService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_EPS_EPSService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_EPS_EPSService"]));
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/EPSSpendingPlanService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_EPSSpendingPlan_EPSSpendingPlanService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_EPSSpendingPlan_EPSSpendingPlanService"]));
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ExpenseCategoryService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ExpenseCategory_ExpenseCategoryService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ExpenseCategory_ExpenseCategoryService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ExportService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_Export_ExportService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_Export_ExportService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/V1/ExportService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ExportV1_ExportService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ExportV1_ExportService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/FinancialPeriodService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_FinancialPeriod_FinancialPeriodService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_FinancialPeriod_FinancialPeriodService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/FundingSourceService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_FundingSource_FundingSourceService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_FundingSource_FundingSourceService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/GlobalPreferencesService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_GlobalPreferences_GlobalPreferencesService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_GlobalPreferences_GlobalPreferencesService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/GlobalProfileService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_GlobalProfile_GlobalProfileService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_GlobalProfile_GlobalProfileService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ImportService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_Import_ImportService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_Import_ImportService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/IssueHistoryService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_IssueHistory_IssueHistoryService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_IssueHistory_IssueHistoryService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/JobService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_Job_JobService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_Job_JobService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/V1/JobService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_JobV1_JobService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_JobV1_JobService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/LocationService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_Location_LocationService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_Location_LocationService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/NotebookTopicService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_NotebookTopic_NotebookTopicService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_NotebookTopic_NotebookTopicService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/OBSService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_OBS_OBSService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_OBS_OBSService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/OverheadCodeService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_OverheadCode_OverheadCodeService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_OverheadCode_OverheadCodeService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ProjectBudgetChangeLogService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ProjectBudgetChangeLog_ProjectBudgetChangeLogService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ProjectBudgetChangeLog_ProjectBudgetChangeLogService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ProjectCodeAssignmentService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ProjectCodeAssignment_ProjectCodeAssignmentService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ProjectCodeAssignment_ProjectCodeAssignmentService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ProjectCodeService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ProjectCode_ProjectCodeService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ProjectCode_ProjectCodeService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ProjectCodeTypeService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ProjectCodeType_ProjectCodeTypeService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ProjectCodeType_ProjectCodeTypeService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ProjectDocumentService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ProjectDocument_ProjectDocumentService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ProjectDocument_ProjectDocumentService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ProjectFundingService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ProjectFunding_ProjectFundingService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ProjectFunding_ProjectFundingService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ProjectIssueService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ProjectIssue_ProjectIssueService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ProjectIssue_ProjectIssueService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ProjectNoteService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ProjectNote_ProjectNoteService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ProjectNote_ProjectNoteService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ProjectService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_Project_ProjectService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_Project_ProjectService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/V1/ProjectService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ProjectV1_ProjectService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ProjectV1_ProjectService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ProjectPortfolioService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ProjectPortfolio_ProjectPortfolioService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ProjectPortfolio_ProjectPortfolioService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ProjectProfileService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ProjectProfile_ProjectProfileService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ProjectProfile_ProjectProfileService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ProjectResourceCategoryService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ProjectResourceCategory_ProjectResourceCategoryService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ProjectResourceCategory_ProjectResourceCategoryService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ProjectResourceService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ProjectResource_ProjectResourceService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ProjectResource_ProjectResourceService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ProjectResourceQuantityService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ProjectResourceQuantity_ProjectResourceQuantityService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ProjectResourceQuantity_ProjectResourceQuantityService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ProjectSpendingPlanService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ProjectSpendingPlan_ProjectSpendingPlanService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ProjectSpendingPlan_ProjectSpendingPlanService"]));
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ProjectThresholdService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ProjectThreshold_ProjectThresholdService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ProjectThreshold_ProjectThresholdService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/RelationshipService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_Relationship_RelationshipService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_Relationship_RelationshipService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ResourceAccessService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ResourceAccess_ResourceAccessService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ResourceAccess_ResourceAccessService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ResourceAssignmentPeriodActualService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ResourceAssignmentPeriod_ResourceAssignmentPeriodActualService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ResourceAssignmentPeriod_ResourceAssignmentPeriodActualService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ResourceAssignmentService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ResourceAssignment_ResourceAssignmentService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ResourceAssignment_ResourceAssignmentService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ResourceCodeAssignmentService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ResourceCodeAssignment_ResourceCodeAssignmentService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ResourceCodeAssignment_ResourceCodeAssignmentService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ResourceCodeService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ResourceCode_ResourceCodeService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ResourceCode_ResourceCodeService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ResourceCodeTypeService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ResourceCodeType_ResourceCodeTypeService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ResourceCodeType_ResourceCodeTypeService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ResourceCurveService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ResourceCurve_ResourceCurveService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ResourceCurve_ResourceCurveService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ResourceHourService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ResourceHour_ResourceHourService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ResourceHour_ResourceHourService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ResourceLocationService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ResourceLocation_ResourceLocationService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ResourceLocation_ResourceLocationService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ResourceService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_Resource_ResourceService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_Resource_ResourceService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ResourceRateService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ResourceRate_ResourceRateService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ResourceRate_ResourceRateService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ResourceRoleService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ResourceRole_ResourceRoleService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ResourceRole_ResourceRoleService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ResourceTeamService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ResourceTeam_ResourceTeamService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ResourceTeam_ResourceTeamService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/RiskCategoryService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_RiskCategory_RiskCategoryService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_RiskCategory_RiskCategoryService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/V1/RiskCategoryService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_RiskCategoryV1_RiskCategoryService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_RiskCategoryV1_RiskCategoryService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/RiskImpactService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_RiskImpact_RiskImpactService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_RiskImpact_RiskImpactService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/RiskMatrixService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_RiskMatrix_RiskMatrixService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_RiskMatrix_RiskMatrixService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/RiskMatrixScoreService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_RiskMatrixScore_RiskMatrixScoreService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_RiskMatrixScore_RiskMatrixScoreService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/RiskMatrixThresholdService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_RiskMatrixThreshold_RiskMatrixThresholdService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_RiskMatrixThreshold_RiskMatrixThresholdService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/V1/RiskService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_RiskV1_RiskService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_RiskV1_RiskService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/RiskService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_Risk_RiskService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_Risk_RiskService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/RiskResponseActionImpactService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_RiskResponseActionImpact_RiskResponseActionImpactService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_RiskResponseActionImpact_RiskResponseActionImpactService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/RiskResponseActionService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_RiskResponseAction_RiskResponseActionService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_RiskResponseAction_RiskResponseActionService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/RiskResponsePlanService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_RiskResponsePlan_RiskResponsePlanService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_RiskResponsePlan_RiskResponsePlanService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/RiskThresholdLevelService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_RiskThresholdLevel_RiskThresholdLevelService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_RiskThresholdLevel_RiskThresholdLevelService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/RiskThresholdService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_RiskThreshold_RiskThresholdService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_RiskThreshold_RiskThresholdService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/V1/RiskThresholdService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_RiskThreshold1_RiskThresholdService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_RiskThreshold1_RiskThresholdService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/RoleLimitService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_RoleLimit_RoleLimitService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_RoleLimit_RoleLimitService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/RoleService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_Role_RoleService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_Role_RoleService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/RoleRateService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_RoleRate_RoleRateService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_RoleRate_RoleRateService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/RoleTeamService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_RoleTeam_RoleTeamService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_RoleTeam_RoleTeamService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ScheduleOptionsService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ScheduleOptions_ScheduleOptionsService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ScheduleOptions_ScheduleOptionsService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ShiftService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_Shift_ShiftService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_Shift_ShiftService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/SpreadService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_Spread_SpreadService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_Spread_SpreadService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/ThresholdParameterService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_ThresholdParameter_ThresholdParameterService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_ThresholdParameter_ThresholdParameterService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/TimesheetAuditService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_TimesheetAudit_TimesheetAuditService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_TimesheetAudit_TimesheetAuditService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/TimesheetDelegateService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_TimesheetDelegate_TimesheetDelegateService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_TimesheetDelegate_TimesheetDelegateService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/TimesheetPeriodService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_TimesheetPeriod_TimesheetPeriodService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_TimesheetPeriod_TimesheetPeriodService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/TimesheetService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_Timesheet_TimesheetService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_Timesheet_TimesheetService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/UDFCodeService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_UDFCode_UDFCodeService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_UDFCode_UDFCodeService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/UDFTypeService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_UDFType_UDFTypeService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_UDFType_UDFTypeService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/UDFValueService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_UDFValue_UDFValueService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_UDFValue_UDFValueService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/UnitOfMeasureService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_UnitOfMeasure_UnitOfMeasureService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_UnitOfMeasure_UnitOfMeasureService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/UserFieldTitleService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_UserFieldTitle_UserFieldTitleService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_UserFieldTitle_UserFieldTitleService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/UserInterfaceViewService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_UserInterfaceView_UserInterfaceViewService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_UserInterfaceView_UserInterfaceViewService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/UserLicenseService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_UserLicense_UserLicenseService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_UserLicense_UserLicenseService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/UserOBSService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_UserOBS_UserOBSService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_UserOBS_UserOBSService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/UserService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_User_UserService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_User_UserService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/WBSCategoryService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_WBSCategory_WBSCategoryService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_WBSCategory_WBSCategoryService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/WBSMilestoneService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_WBSMilestone_WBSMilestoneService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_WBSMilestone_WBSMilestoneService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/WBSService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_WBS_WBSService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_WBS_WBSService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8206/p6ws/services/V1/WBSService")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string P6WSStubs_Ws_P6_WBSV1_WBSService {
            get {
                return ((string)(this["P6WSStubs_Ws_P6_WBSV1_WBSService"]));
            }
        }
    }
}
