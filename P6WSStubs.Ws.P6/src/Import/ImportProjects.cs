namespace P6WSStubs.Ws.P6.Import {
    [System.SerializableAttribute()]
    [
    System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSImport/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class GlobalBusinessObjectOptions
    {
        
        private BusinessObjectType activityCodeField;
        
        private BusinessObjectType activityCodeTypeField;
        
        private BusinessObjectType calendarField;
        
        private BusinessObjectType costAccountField;
        
        private BusinessObjectType currencyField;
        
        private BusinessObjectType expenseCategoryField;
        
        private BusinessObjectType financialPeriodField;
        
        private BusinessObjectType fundingSourceField;
        
        private BusinessObjectType notebookTopicField;
        
        private BusinessObjectType oBSField;
        
        private BusinessObjectType projectCodeField;
        
        private BusinessObjectType projectCodeTypeField;
        
        private BusinessObjectType projectResourceCategoryField;
        
        private BusinessObjectType resourceField;
        
        private BusinessObjectType resourceCodeField;
        
        private BusinessObjectType resourceCodeTypeField;
        
        private BusinessObjectType resourceCurveField;
        
        private BusinessObjectType resourceRateField;
        
        private BusinessObjectType resourceRoleField;
        
        private BusinessObjectType riskCategoryField;
        
        private BusinessObjectType riskMatrixScoreField;
        
        private BusinessObjectType riskMatrixThresholdField;
        
        private BusinessObjectType riskMatrixField;
        
        private BusinessObjectType riskThresholdField;
        
        private BusinessObjectType riskThresholdLevelField;
        
        private BusinessObjectType roleField;
        
        private BusinessObjectType roleRateField;
        
        private BusinessObjectType roleLimitField;
        
        private BusinessObjectType shiftField;
        
        private BusinessObjectType thresholdParameterField;
        
        private BusinessObjectType uDFCodeField;
        
        private BusinessObjectType uDFTypeField;
        
        private BusinessObjectType unitOfMeasureField;
        
        private BusinessObjectType wBSCategoryField;
        
        /// <remarks/>
        public BusinessObjectType ActivityCode {
            get {
                return this.activityCodeField;
            }
            set {
                this.activityCodeField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType ActivityCodeType {
            get {
                return this.activityCodeTypeField;
            }
            set {
                this.activityCodeTypeField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType Calendar {
            get {
                return this.calendarField;
            }
            set {
                this.calendarField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType CostAccount {
            get {
                return this.costAccountField;
            }
            set {
                this.costAccountField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType Currency {
            get {
                return this.currencyField;
            }
            set {
                this.currencyField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType ExpenseCategory {
            get {
                return this.expenseCategoryField;
            }
            set {
                this.expenseCategoryField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType FinancialPeriod {
            get {
                return this.financialPeriodField;
            }
            set {
                this.financialPeriodField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType FundingSource {
            get {
                return this.fundingSourceField;
            }
            set {
                this.fundingSourceField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType NotebookTopic {
            get {
                return this.notebookTopicField;
            }
            set {
                this.notebookTopicField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType OBS {
            get {
                return this.oBSField;
            }
            set {
                this.oBSField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType ProjectCode {
            get {
                return this.projectCodeField;
            }
            set {
                this.projectCodeField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType ProjectCodeType {
            get {
                return this.projectCodeTypeField;
            }
            set {
                this.projectCodeTypeField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType ProjectResourceCategory {
            get {
                return this.projectResourceCategoryField;
            }
            set {
                this.projectResourceCategoryField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType Resource {
            get {
                return this.resourceField;
            }
            set {
                this.resourceField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType ResourceCode {
            get {
                return this.resourceCodeField;
            }
            set {
                this.resourceCodeField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType ResourceCodeType {
            get {
                return this.resourceCodeTypeField;
            }
            set {
                this.resourceCodeTypeField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType ResourceCurve {
            get {
                return this.resourceCurveField;
            }
            set {
                this.resourceCurveField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType ResourceRate {
            get {
                return this.resourceRateField;
            }
            set {
                this.resourceRateField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType ResourceRole {
            get {
                return this.resourceRoleField;
            }
            set {
                this.resourceRoleField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType RiskCategory {
            get {
                return this.riskCategoryField;
            }
            set {
                this.riskCategoryField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType RiskMatrixScore {
            get {
                return this.riskMatrixScoreField;
            }
            set {
                this.riskMatrixScoreField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType RiskMatrixThreshold {
            get {
                return this.riskMatrixThresholdField;
            }
            set {
                this.riskMatrixThresholdField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType RiskMatrix {
            get {
                return this.riskMatrixField;
            }
            set {
                this.riskMatrixField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType RiskThreshold {
            get {
                return this.riskThresholdField;
            }
            set {
                this.riskThresholdField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType RiskThresholdLevel {
            get {
                return this.riskThresholdLevelField;
            }
            set {
                this.riskThresholdLevelField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType Role {
            get {
                return this.roleField;
            }
            set {
                this.roleField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType RoleRate {
            get {
                return this.roleRateField;
            }
            set {
                this.roleRateField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType RoleLimit {
            get {
                return this.roleLimitField;
            }
            set {
                this.roleLimitField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType Shift {
            get {
                return this.shiftField;
            }
            set {
                this.shiftField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType ThresholdParameter {
            get {
                return this.thresholdParameterField;
            }
            set {
                this.thresholdParameterField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType UDFCode {
            get {
                return this.uDFCodeField;
            }
            set {
                this.uDFCodeField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType UDFType {
            get {
                return this.uDFTypeField;
            }
            set {
                this.uDFTypeField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType UnitOfMeasure {
            get {
                return this.unitOfMeasureField;
            }
            set {
                this.unitOfMeasureField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType WBSCategory {
            get {
                return this.wBSCategoryField;
            }
            set {
                this.wBSCategoryField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSImport/V1", IncludeInSchema=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class BusinessObjectType {
        
        private ImportOption importOptionField;
        
        private bool importOptionFieldSpecified;
        
        /// <remarks/>
        public ImportOption ImportOption {
            get {
                return this.importOptionField;
            }
            set {
                this.importOptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ImportOptionSpecified {
            get {
                return this.importOptionFieldSpecified;
            }
            set {
                this.importOptionFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSImport/V1", IncludeInSchema=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ImportProjectsResponse {
        
        private byte[] logFileField;
        
        private string errorMessageField;
        
        private bool successField;
        
        private int[] projectObjectIdField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] LogFile {
            get {
                return this.logFileField;
            }
            set {
                this.logFileField = value;
            }
        }
        
        /// <remarks/>
        public string ErrorMessage {
            get {
                return this.errorMessageField;
            }
            set {
                this.errorMessageField = value;
            }
        }
        
        /// <remarks/>
        public bool Success {
            get {
                return this.successField;
            }
            set {
                this.successField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ProjectObjectId")]
        public int[] ProjectObjectId {
            get {
                return this.projectObjectIdField;
            }
            set {
                this.projectObjectIdField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSImport/V1", IncludeInSchema=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ImportProject {
        
        private int projectObjectIdField;
        
        private bool projectObjectIdFieldSpecified;
        
        private ImportOption importOptionField;
        
        private bool importOptionFieldSpecified;
        
        private int ePSObjectIdField;
        
        /// <remarks/>
        public int ProjectObjectId {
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
        public ImportOption ImportOption {
            get {
                return this.importOptionField;
            }
            set {
                this.importOptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ImportOptionSpecified {
            get {
                return this.importOptionFieldSpecified;
            }
            set {
                this.importOptionFieldSpecified = value;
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
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSImport/V1", IncludeInSchema=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ImportProjects {
        
        private ImportProject[] importProjectField;
        
        private byte[] projectDataField;
        
        private FileType fileTypeField;
        
        private bool fileTypeFieldSpecified;
        
        private BusinessObjectOptions businessObjectOptionsField;
        
        private bool ignoreGUIDField;
        
        private bool ignoreGUIDFieldSpecified;
        
        private bool ignoreSequenceNumberField;
        
        private bool ignoreSequenceNumberFieldSpecified;
        
        private LogLevel logLevelField;
        
        private bool logLevelFieldSpecified;
        
        private ImportOption defaultGlobalImportOptionField;
        
        private bool defaultGlobalImportOptionFieldSpecified;
        
        private ImportOption defaultProjectSpecificImportOptionField;
        
        private bool defaultProjectSpecificImportOptionFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ImportProject")]
        public ImportProject[] ImportProject {
            get {
                return this.importProjectField;
            }
            set {
                this.importProjectField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] ProjectData {
            get {
                return this.projectDataField;
            }
            set {
                this.projectDataField = value;
            }
        }
        
        /// <remarks/>
        public FileType FileType {
            get {
                return this.fileTypeField;
            }
            set {
                this.fileTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FileTypeSpecified {
            get {
                return this.fileTypeFieldSpecified;
            }
            set {
                this.fileTypeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectOptions BusinessObjectOptions {
            get {
                return this.businessObjectOptionsField;
            }
            set {
                this.businessObjectOptionsField = value;
            }
        }
        
        /// <remarks/>
        public bool IgnoreGUID {
            get {
                return this.ignoreGUIDField;
            }
            set {
                this.ignoreGUIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IgnoreGUIDSpecified {
            get {
                return this.ignoreGUIDFieldSpecified;
            }
            set {
                this.ignoreGUIDFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool IgnoreSequenceNumber {
            get {
                return this.ignoreSequenceNumberField;
            }
            set {
                this.ignoreSequenceNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IgnoreSequenceNumberSpecified {
            get {
                return this.ignoreSequenceNumberFieldSpecified;
            }
            set {
                this.ignoreSequenceNumberFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public LogLevel LogLevel {
            get {
                return this.logLevelField;
            }
            set {
                this.logLevelField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LogLevelSpecified {
            get {
                return this.logLevelFieldSpecified;
            }
            set {
                this.logLevelFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public ImportOption DefaultGlobalImportOption {
            get {
                return this.defaultGlobalImportOptionField;
            }
            set {
                this.defaultGlobalImportOptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DefaultGlobalImportOptionSpecified {
            get {
                return this.defaultGlobalImportOptionFieldSpecified;
            }
            set {
                this.defaultGlobalImportOptionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public ImportOption DefaultProjectSpecificImportOption {
            get {
                return this.defaultProjectSpecificImportOptionField;
            }
            set {
                this.defaultProjectSpecificImportOptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DefaultProjectSpecificImportOptionSpecified {
            get {
                return this.defaultProjectSpecificImportOptionFieldSpecified;
            }
            set {
                this.defaultProjectSpecificImportOptionFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSImport/V1", IncludeInSchema=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class UpdateExistingProjectResponse {
        
        private byte[] logFileField;
        
        private string errorMessageField;
        
        private bool successField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] LogFile {
            get {
                return this.logFileField;
            }
            set {
                this.logFileField = value;
            }
        }
        
        /// <remarks/>
        public string ErrorMessage {
            get {
                return this.errorMessageField;
            }
            set {
                this.errorMessageField = value;
            }
        }
        
        /// <remarks/>
        public bool Success {
            get {
                return this.successField;
            }
            set {
                this.successField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSImport/V1", IncludeInSchema=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class UpdateExistingProject {
        
        private ImportOption defaultGlobalImportOptionField;
        
        private bool defaultGlobalImportOptionFieldSpecified;
        
        private ImportOption defaultProjectSpecificImportOptionField;
        
        private bool defaultProjectSpecificImportOptionFieldSpecified;
        
        private int projectObjectIdField;
        
        private FileType fileTypeField;
        
        private bool fileTypeFieldSpecified;
        
        private bool ignoreGUIDField;
        
        private bool ignoreGUIDFieldSpecified;
        
        private bool ignoreSequenceNumberField;
        
        private bool ignoreSequenceNumberFieldSpecified;
        
        private LogLevel logLevelField;
        
        private bool logLevelFieldSpecified;
        
        private byte[] projectDataField;
        
        private BusinessObjectOptions businessObjectOptionsField;
        
        /// <remarks/>
        public ImportOption DefaultGlobalImportOption {
            get {
                return this.defaultGlobalImportOptionField;
            }
            set {
                this.defaultGlobalImportOptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DefaultGlobalImportOptionSpecified {
            get {
                return this.defaultGlobalImportOptionFieldSpecified;
            }
            set {
                this.defaultGlobalImportOptionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public ImportOption DefaultProjectSpecificImportOption {
            get {
                return this.defaultProjectSpecificImportOptionField;
            }
            set {
                this.defaultProjectSpecificImportOptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DefaultProjectSpecificImportOptionSpecified {
            get {
                return this.defaultProjectSpecificImportOptionFieldSpecified;
            }
            set {
                this.defaultProjectSpecificImportOptionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int ProjectObjectId {
            get {
                return this.projectObjectIdField;
            }
            set {
                this.projectObjectIdField = value;
            }
        }
        
        /// <remarks/>
        public FileType FileType {
            get {
                return this.fileTypeField;
            }
            set {
                this.fileTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FileTypeSpecified {
            get {
                return this.fileTypeFieldSpecified;
            }
            set {
                this.fileTypeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool IgnoreGUID {
            get {
                return this.ignoreGUIDField;
            }
            set {
                this.ignoreGUIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IgnoreGUIDSpecified {
            get {
                return this.ignoreGUIDFieldSpecified;
            }
            set {
                this.ignoreGUIDFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool IgnoreSequenceNumber {
            get {
                return this.ignoreSequenceNumberField;
            }
            set {
                this.ignoreSequenceNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IgnoreSequenceNumberSpecified {
            get {
                return this.ignoreSequenceNumberFieldSpecified;
            }
            set {
                this.ignoreSequenceNumberFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public LogLevel LogLevel {
            get {
                return this.logLevelField;
            }
            set {
                this.logLevelField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LogLevelSpecified {
            get {
                return this.logLevelFieldSpecified;
            }
            set {
                this.logLevelFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] ProjectData {
            get {
                return this.projectDataField;
            }
            set {
                this.projectDataField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectOptions BusinessObjectOptions {
            get {
                return this.businessObjectOptionsField;
            }
            set {
                this.businessObjectOptionsField = value;
            }
        }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSImport/V1", IncludeInSchema=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CreateNewProjectResponse {
        
        private byte[] logFileField;
        
        private string errorMessageField;
        
        private int projectObjectIdField;
        
        private bool successField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] LogFile {
            get {
                return this.logFileField;
            }
            set {
                this.logFileField = value;
            }
        }
        
        /// <remarks/>
        public string ErrorMessage {
            get {
                return this.errorMessageField;
            }
            set {
                this.errorMessageField = value;
            }
        }
        
        /// <remarks/>
        public int ProjectObjectId {
            get {
                return this.projectObjectIdField;
            }
            set {
                this.projectObjectIdField = value;
            }
        }
        
        /// <remarks/>
        public bool Success {
            get {
                return this.successField;
            }
            set {
                this.successField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSImport/V1", IncludeInSchema=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class DeleteUnreferencedType {
        
        private ImportOption importOptionField;
        
        private bool importOptionFieldSpecified;
        
        private bool deleteUnreferencedField;
        
        private bool deleteUnreferencedFieldSpecified;
        
        /// <remarks/>
        public ImportOption ImportOption {
            get {
                return this.importOptionField;
            }
            set {
                this.importOptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ImportOptionSpecified {
            get {
                return this.importOptionFieldSpecified;
            }
            set {
                this.importOptionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool DeleteUnreferenced {
            get {
                return this.deleteUnreferencedField;
            }
            set {
                this.deleteUnreferencedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DeleteUnreferencedSpecified {
            get {
                return this.deleteUnreferencedFieldSpecified;
            }
            set {
                this.deleteUnreferencedFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSImport/V1", IncludeInSchema=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ProjectSpecificBusinessObjectOptions {
        
        private DeleteUnreferencedType activityField;
        
        private BusinessObjectType activityCodeField;
        
        private BusinessObjectType activityCodeTypeField;
        
        private BusinessObjectType activityExpenseField;
        
        private BusinessObjectType activityNoteField;
        
        private BusinessObjectType activityPeriodActualField;
        
        private BusinessObjectType activityRiskField;
        
        private BusinessObjectType activityStepField;
        
        private BusinessObjectType calendarField;
        
        private BusinessObjectType projectBudgetChangeLogField;
        
        private BusinessObjectType projectFundingField;
        
        private BusinessObjectType projectIssueField;
        
        private BusinessObjectType projectNoteField;
        
        private BusinessObjectType projectResourceField;
        
        private BusinessObjectType projectResourceQuantityField;
        
        private BusinessObjectType projectSpendingPlanField;
        
        private DeleteUnreferencedType projectThresholdField;
        
        private DeleteUnreferencedType relationshipField;
        
        private DeleteUnreferencedType resourceAssignmentField;
        
        private BusinessObjectType resourceAssignmentPeriodActualField;
        
        private BusinessObjectType riskField;
        
        private BusinessObjectType riskImpactField;
        
        private BusinessObjectType riskResponseActionField;
        
        private BusinessObjectType riskResponseActionImpactField;
        
        private BusinessObjectType riskResponsePlanField;
        
        private BusinessObjectType wBSField;
        
        private BusinessObjectType wBSMilestoneField;
        
        /// <remarks/>
        public DeleteUnreferencedType Activity {
            get {
                return this.activityField;
            }
            set {
                this.activityField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType ActivityCode {
            get {
                return this.activityCodeField;
            }
            set {
                this.activityCodeField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType ActivityCodeType {
            get {
                return this.activityCodeTypeField;
            }
            set {
                this.activityCodeTypeField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType ActivityExpense {
            get {
                return this.activityExpenseField;
            }
            set {
                this.activityExpenseField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType ActivityNote {
            get {
                return this.activityNoteField;
            }
            set {
                this.activityNoteField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType ActivityPeriodActual {
            get {
                return this.activityPeriodActualField;
            }
            set {
                this.activityPeriodActualField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType ActivityRisk {
            get {
                return this.activityRiskField;
            }
            set {
                this.activityRiskField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType ActivityStep {
            get {
                return this.activityStepField;
            }
            set {
                this.activityStepField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType Calendar {
            get {
                return this.calendarField;
            }
            set {
                this.calendarField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType ProjectBudgetChangeLog {
            get {
                return this.projectBudgetChangeLogField;
            }
            set {
                this.projectBudgetChangeLogField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType ProjectFunding {
            get {
                return this.projectFundingField;
            }
            set {
                this.projectFundingField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType ProjectIssue {
            get {
                return this.projectIssueField;
            }
            set {
                this.projectIssueField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType ProjectNote {
            get {
                return this.projectNoteField;
            }
            set {
                this.projectNoteField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType ProjectResource {
            get {
                return this.projectResourceField;
            }
            set {
                this.projectResourceField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType ProjectResourceQuantity {
            get {
                return this.projectResourceQuantityField;
            }
            set {
                this.projectResourceQuantityField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType ProjectSpendingPlan {
            get {
                return this.projectSpendingPlanField;
            }
            set {
                this.projectSpendingPlanField = value;
            }
        }
        
        /// <remarks/>
        public DeleteUnreferencedType ProjectThreshold {
            get {
                return this.projectThresholdField;
            }
            set {
                this.projectThresholdField = value;
            }
        }
        
        /// <remarks/>
        public DeleteUnreferencedType Relationship {
            get {
                return this.relationshipField;
            }
            set {
                this.relationshipField = value;
            }
        }
        
        /// <remarks/>
        public DeleteUnreferencedType ResourceAssignment {
            get {
                return this.resourceAssignmentField;
            }
            set {
                this.resourceAssignmentField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType ResourceAssignmentPeriodActual {
            get {
                return this.resourceAssignmentPeriodActualField;
            }
            set {
                this.resourceAssignmentPeriodActualField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType Risk {
            get {
                return this.riskField;
            }
            set {
                this.riskField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType RiskImpact {
            get {
                return this.riskImpactField;
            }
            set {
                this.riskImpactField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType RiskResponseAction {
            get {
                return this.riskResponseActionField;
            }
            set {
                this.riskResponseActionField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType RiskResponseActionImpact {
            get {
                return this.riskResponseActionImpactField;
            }
            set {
                this.riskResponseActionImpactField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType RiskResponsePlan {
            get {
                return this.riskResponsePlanField;
            }
            set {
                this.riskResponsePlanField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType WBS {
            get {
                return this.wBSField;
            }
            set {
                this.wBSField = value;
            }
        }
        
        /// <remarks/>
        public BusinessObjectType WBSMilestone {
            get {
                return this.wBSMilestoneField;
            }
            set {
                this.wBSMilestoneField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CreateNewProjectCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal CreateNewProjectCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <remarks/>
        public CreateNewProjectResponse Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((CreateNewProjectResponse)(this.results[0]));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class UpdateExistingProjectCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal UpdateExistingProjectCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public UpdateExistingProjectResponse Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((UpdateExistingProjectResponse)(this.results[0]));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ImportProjectsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal ImportProjectsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public ImportProjectsResponse Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ImportProjectsResponse)(this.results[0]));
            }
        }
    }
}
