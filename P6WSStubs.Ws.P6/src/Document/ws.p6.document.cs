namespace P6WSStubs.Ws.P6.Document {
    using System;
    using System.Web.Services;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="DocumentPortBinding", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Document/V1")]
    public class DocumentService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        private System.Threading.SendOrPostCallback CreateDocumentsOperationCompleted;
        
        private System.Threading.SendOrPostCallback ReadDocumentsOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateDocumentsOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteDocumentsOperationCompleted;
        
        private System.Threading.SendOrPostCallback ReadDocumentPathOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        public DocumentService() {
            this.Url = global::P6WSStubs.Properties.Settings.Default.P6WSStubs_Ws_P6_Document_DocumentService;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public event CreateDocumentsCompletedEventHandler CreateDocumentsCompleted;

        public event ReadDocumentsCompletedEventHandler ReadDocumentsCompleted;

        public event UpdateDocumentsCompletedEventHandler UpdateDocumentsCompleted;

        public event DeleteDocumentsCompletedEventHandler DeleteDocumentsCompleted;

        public event ReadDocumentPathCompletedEventHandler ReadDocumentPathCompleted;

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("CreateDocuments", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("ObjectId", IsNullable=false)]
        [return: System.Xml.Serialization.XmlArrayAttribute("CreateDocumentsResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Document/V1")]
        public int[] CreateDocuments([System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)] [System.Xml.Serialization.XmlArrayAttribute("CreateDocuments", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Document/V1")] Document[] CreateDocuments1) {
            object[] results = this.Invoke("CreateDocuments", new object[] {
                        CreateDocuments1});
            return ((int[])(results[0]));
        }
        
        public void CreateDocumentsAsync(Document[] CreateDocuments1) {
            this.CreateDocumentsAsync(CreateDocuments1, null);
        }
        
        public void CreateDocumentsAsync(Document[] CreateDocuments1, object userState) {
            if ((this.CreateDocumentsOperationCompleted == null)) {
                this.CreateDocumentsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateDocumentsOperationCompleted);
            }
            this.InvokeAsync("CreateDocuments", new object[] {
                        CreateDocuments1}, this.CreateDocumentsOperationCompleted, userState);
        }
        
        private void OnCreateDocumentsOperationCompleted(object arg) {
            if ((this.CreateDocumentsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateDocumentsCompleted(this, new CreateDocumentsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("ReadDocuments", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        [return: System.Xml.Serialization.XmlArrayAttribute("ReadDocumentsResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Document/V1")]
        public Document[] ReadDocuments([System.Xml.Serialization.XmlElementAttribute("ReadDocuments", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Document/V1")] ReadDocuments ReadDocuments1) {
            object[] results = this.Invoke("ReadDocuments", new object[] {
                        ReadDocuments1});
            return ((Document[])(results[0]));
        }
        
        public void ReadDocumentsAsync(ReadDocuments ReadDocuments1) {
            this.ReadDocumentsAsync(ReadDocuments1, null);
        }
        
        public void ReadDocumentsAsync(ReadDocuments ReadDocuments1, object userState) {
            if ((this.ReadDocumentsOperationCompleted == null)) {
                this.ReadDocumentsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReadDocumentsOperationCompleted);
            }
            this.InvokeAsync("ReadDocuments", new object[] {
                        ReadDocuments1}, this.ReadDocumentsOperationCompleted, userState);
        }
        
        private void OnReadDocumentsOperationCompleted(object arg) {
            if ((this.ReadDocumentsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ReadDocumentsCompleted(this, new ReadDocumentsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("UpdateDocuments", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("UpdateDocumentsResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Document/V1")]
        public UpdateDocumentsResponse UpdateDocuments([System.Xml.Serialization.XmlArrayAttribute("UpdateDocuments", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Document/V1")] [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)] Document[] UpdateDocuments1) {
            object[] results = this.Invoke("UpdateDocuments", new object[] {
                        UpdateDocuments1});
            return ((UpdateDocumentsResponse)(results[0]));
        }
        
        public void UpdateDocumentsAsync(Document[] UpdateDocuments1) {
            this.UpdateDocumentsAsync(UpdateDocuments1, null);
        }
        
        public void UpdateDocumentsAsync(Document[] UpdateDocuments1, object userState) {
            if ((this.UpdateDocumentsOperationCompleted == null)) {
                this.UpdateDocumentsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateDocumentsOperationCompleted);
            }
            this.InvokeAsync("UpdateDocuments", new object[] {
                        UpdateDocuments1}, this.UpdateDocumentsOperationCompleted, userState);
        }
        
        private void OnUpdateDocumentsOperationCompleted(object arg) {
            if ((this.UpdateDocumentsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateDocumentsCompleted(this, new UpdateDocumentsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("DeleteDocuments", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("DeleteDocumentsResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Document/V1")]
        public DeleteDocumentsResponse DeleteDocuments([System.Xml.Serialization.XmlArrayItemAttribute("ObjectId", IsNullable=false)] [System.Xml.Serialization.XmlArrayAttribute("DeleteDocuments", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Document/V1")] int[] DeleteDocuments1) {
            object[] results = this.Invoke("DeleteDocuments", new object[] {
                        DeleteDocuments1});
            return ((DeleteDocumentsResponse)(results[0]));
        }
        
        public void DeleteDocumentsAsync(int[] DeleteDocuments1) {
            this.DeleteDocumentsAsync(DeleteDocuments1, null);
        }
        
        public void DeleteDocumentsAsync(int[] DeleteDocuments1, object userState) {
            if ((this.DeleteDocumentsOperationCompleted == null)) {
                this.DeleteDocumentsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteDocumentsOperationCompleted);
            }
            this.InvokeAsync("DeleteDocuments", new object[] {
                        DeleteDocuments1}, this.DeleteDocumentsOperationCompleted, userState);
        }
        
        private void OnDeleteDocumentsOperationCompleted(object arg) {
            if ((this.DeleteDocumentsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteDocumentsCompleted(this, new DeleteDocumentsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("ReadDocumentPath", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        [return: System.Xml.Serialization.XmlArrayAttribute("ReadDocumentPathResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Document/V1")]
        public Document[] ReadDocumentPath([System.Xml.Serialization.XmlElementAttribute("ReadDocumentPath", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Document/V1")] ReadDocumentPath ReadDocumentPath1) {
            object[] results = this.Invoke("ReadDocumentPath", new object[] {
                        ReadDocumentPath1});
            return ((Document[])(results[0]));
        }
        
        public void ReadDocumentPathAsync(ReadDocumentPath ReadDocumentPath1) {
            this.ReadDocumentPathAsync(ReadDocumentPath1, null);
        }
        
        public void ReadDocumentPathAsync(ReadDocumentPath ReadDocumentPath1, object userState) {
            if ((this.ReadDocumentPathOperationCompleted == null)) {
                this.ReadDocumentPathOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReadDocumentPathOperationCompleted);
            }
            this.InvokeAsync("ReadDocumentPath", new object[] {
                        ReadDocumentPath1}, this.ReadDocumentPathOperationCompleted, userState);
        }
        
        private void OnReadDocumentPathOperationCompleted(object arg) {
            if ((this.ReadDocumentPathCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ReadDocumentPathCompleted(this, new ReadDocumentPathCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Document/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.SerializableAttribute()]
    public class Document {
        
        private string authorField;
        
        private string contentRepositoryDocumentInternalIdField;
        
        private System.Nullable<System.DateTime> createDateField;
        
        private bool createDateFieldSpecified;
        
        private string createUserField;
        
        private bool deliverableField;
        
        private bool deliverableFieldSpecified;
        
        private string descriptionField;
        
        private string documentCategoryNameField;
        
        private System.Nullable<int> documentCategoryObjectIdField;
        
        private bool documentCategoryObjectIdFieldSpecified;
        
        private string documentStatusCodeNameField;
        
        private System.Nullable<int> documentStatusCodeObjectIdField;
        
        private bool documentStatusCodeObjectIdFieldSpecified;
        
        private DocumentDocumentType documentTypeField;
        
        private bool documentTypeFieldSpecified;
        
        private string gUIDField;
        
        private System.Nullable<bool> isBaselineField;
        
        private bool isBaselineFieldSpecified;
        
        private bool isTemplateField;
        
        private bool isTemplateFieldSpecified;
        
        private System.Nullable<System.DateTime> lastUpdateDateField;
        
        private bool lastUpdateDateFieldSpecified;
        
        private string lastUpdateUserField;
        
        private int objectIdField;
        
        private bool objectIdFieldSpecified;
        
        private System.Nullable<int> parentObjectIdField;
        
        private bool parentObjectIdFieldSpecified;
        
        private string privateLocationField;
        
        private string projectIdField;
        
        private System.Nullable<int> projectObjectIdField;
        
        private bool projectObjectIdFieldSpecified;
        
        private string publicLocationField;
        
        private string referenceNumberField;
        
        private string resourceIdField;
        
        private string resourceNameField;
        
        private System.Nullable<int> resourceObjectIdField;
        
        private bool resourceObjectIdFieldSpecified;
        
        private System.Nullable<System.DateTime> revisionDateField;
        
        private bool revisionDateFieldSpecified;
        
        private int sequenceNumberField;
        
        private bool sequenceNumberFieldSpecified;
        
        private string titleField;
        
        private string versionField;
        
        public string Author {
            get {
                return this.authorField;
            }
            set {
                this.authorField = value;
            }
        }
        
        public string ContentRepositoryDocumentInternalId {
            get {
                return this.contentRepositoryDocumentInternalIdField;
            }
            set {
                this.contentRepositoryDocumentInternalIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> CreateDate {
            get {
                return this.createDateField;
            }
            set {
                this.createDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CreateDateSpecified {
            get {
                return this.createDateFieldSpecified;
            }
            set {
                this.createDateFieldSpecified = value;
            }
        }
        
        public string CreateUser {
            get {
                return this.createUserField;
            }
            set {
                this.createUserField = value;
            }
        }
        
        public bool Deliverable {
            get {
                return this.deliverableField;
            }
            set {
                this.deliverableField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DeliverableSpecified {
            get {
                return this.deliverableFieldSpecified;
            }
            set {
                this.deliverableFieldSpecified = value;
            }
        }
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public string DocumentCategoryName {
            get {
                return this.documentCategoryNameField;
            }
            set {
                this.documentCategoryNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> DocumentCategoryObjectId {
            get {
                return this.documentCategoryObjectIdField;
            }
            set {
                this.documentCategoryObjectIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DocumentCategoryObjectIdSpecified {
            get {
                return this.documentCategoryObjectIdFieldSpecified;
            }
            set {
                this.documentCategoryObjectIdFieldSpecified = value;
            }
        }
        
        public string DocumentStatusCodeName {
            get {
                return this.documentStatusCodeNameField;
            }
            set {
                this.documentStatusCodeNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> DocumentStatusCodeObjectId {
            get {
                return this.documentStatusCodeObjectIdField;
            }
            set {
                this.documentStatusCodeObjectIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DocumentStatusCodeObjectIdSpecified {
            get {
                return this.documentStatusCodeObjectIdFieldSpecified;
            }
            set {
                this.documentStatusCodeObjectIdFieldSpecified = value;
            }
        }
        
        public DocumentDocumentType DocumentType {
            get {
                return this.documentTypeField;
            }
            set {
                this.documentTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DocumentTypeSpecified {
            get {
                return this.documentTypeFieldSpecified;
            }
            set {
                this.documentTypeFieldSpecified = value;
            }
        }
        
        public string GUID {
            get {
                return this.gUIDField;
            }
            set {
                this.gUIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsBaseline {
            get {
                return this.isBaselineField;
            }
            set {
                this.isBaselineField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsBaselineSpecified {
            get {
                return this.isBaselineFieldSpecified;
            }
            set {
                this.isBaselineFieldSpecified = value;
            }
        }
        
        public bool IsTemplate {
            get {
                return this.isTemplateField;
            }
            set {
                this.isTemplateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsTemplateSpecified {
            get {
                return this.isTemplateFieldSpecified;
            }
            set {
                this.isTemplateFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> LastUpdateDate {
            get {
                return this.lastUpdateDateField;
            }
            set {
                this.lastUpdateDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LastUpdateDateSpecified {
            get {
                return this.lastUpdateDateFieldSpecified;
            }
            set {
                this.lastUpdateDateFieldSpecified = value;
            }
        }
        
        public string LastUpdateUser {
            get {
                return this.lastUpdateUserField;
            }
            set {
                this.lastUpdateUserField = value;
            }
        }
        
        public int ObjectId {
            get {
                return this.objectIdField;
            }
            set {
                this.objectIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ObjectIdSpecified {
            get {
                return this.objectIdFieldSpecified;
            }
            set {
                this.objectIdFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> ParentObjectId {
            get {
                return this.parentObjectIdField;
            }
            set {
                this.parentObjectIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ParentObjectIdSpecified {
            get {
                return this.parentObjectIdFieldSpecified;
            }
            set {
                this.parentObjectIdFieldSpecified = value;
            }
        }
        
        public string PrivateLocation {
            get {
                return this.privateLocationField;
            }
            set {
                this.privateLocationField = value;
            }
        }
        
        public string ProjectId {
            get {
                return this.projectIdField;
            }
            set {
                this.projectIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> ProjectObjectId {
            get {
                return this.projectObjectIdField;
            }
            set {
                this.projectObjectIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProjectObjectIdSpecified {
            get {
                return this.projectObjectIdFieldSpecified;
            }
            set {
                this.projectObjectIdFieldSpecified = value;
            }
        }
        
        public string PublicLocation {
            get {
                return this.publicLocationField;
            }
            set {
                this.publicLocationField = value;
            }
        }
        
        public string ReferenceNumber {
            get {
                return this.referenceNumberField;
            }
            set {
                this.referenceNumberField = value;
            }
        }
        
        public string ResourceId {
            get {
                return this.resourceIdField;
            }
            set {
                this.resourceIdField = value;
            }
        }
        
        public string ResourceName {
            get {
                return this.resourceNameField;
            }
            set {
                this.resourceNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> ResourceObjectId {
            get {
                return this.resourceObjectIdField;
            }
            set {
                this.resourceObjectIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ResourceObjectIdSpecified {
            get {
                return this.resourceObjectIdFieldSpecified;
            }
            set {
                this.resourceObjectIdFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> RevisionDate {
            get {
                return this.revisionDateField;
            }
            set {
                this.revisionDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RevisionDateSpecified {
            get {
                return this.revisionDateFieldSpecified;
            }
            set {
                this.revisionDateFieldSpecified = value;
            }
        }
        
        public int SequenceNumber {
            get {
                return this.sequenceNumberField;
            }
            set {
                this.sequenceNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SequenceNumberSpecified {
            get {
                return this.sequenceNumberFieldSpecified;
            }
            set {
                this.sequenceNumberFieldSpecified = value;
            }
        }
        
        public string Title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
            }
        }
        
        public string Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Document/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.SerializableAttribute()]
    public class ReadDocumentPath {
        
        private int[] objectIdField;
        
        private DocumentFieldType[] fieldField;
        
        [System.Xml.Serialization.XmlElementAttribute("ObjectId")]
        public int[] ObjectId {
            get {
                return this.objectIdField;
            }
            set {
                this.objectIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Field")]
        public DocumentFieldType[] Field {
            get {
                return this.fieldField;
            }
            set {
                this.fieldField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Document/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.SerializableAttribute()]
    public class DeleteDocumentsResponse {
        
        private bool returnField;
        
        public bool Return {
            get {
                return this.returnField;
            }
            set {
                this.returnField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Document/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.SerializableAttribute()]
    public class UpdateDocumentsResponse {
        
        private bool returnField;
        
        public bool Return {
            get {
                return this.returnField;
            }
            set {
                this.returnField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Document/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.SerializableAttribute()]
    public class ReadDocuments {
        
        private DocumentFieldType[] fieldField;
        
        private string filterField;
        
        private string orderByField;
        
        [System.Xml.Serialization.XmlElementAttribute("Field")]
        public DocumentFieldType[] Field {
            get {
                return this.fieldField;
            }
            set {
                this.fieldField = value;
            }
        }
        
        public string Filter {
            get {
                return this.filterField;
            }
            set {
                this.filterField = value;
            }
        }
        
        public string OrderBy {
            get {
                return this.orderByField;
            }
            set {
                this.orderByField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CreateDocumentsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal CreateDocumentsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public int[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int[])(this.results[0]));
            }
        }
    }
}
