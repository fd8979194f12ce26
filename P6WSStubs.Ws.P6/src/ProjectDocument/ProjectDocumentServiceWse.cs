namespace P6WSStubs.Ws.P6.ProjectDocument {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    using Microsoft.Web.Services3;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ProjectDocumentPortBinding", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectDocument/V1")]
    public class ProjectDocumentServiceWse : Microsoft.Web.Services3.WebServicesClientProtocol {
        private System.Threading.SendOrPostCallback CreateProjectDocumentsOperationCompleted;
        private System.Threading.SendOrPostCallback ReadProjectDocumentsOperationCompleted;
        private System.Threading.SendOrPostCallback UpdateProjectDocumentsOperationCompleted;
        private System.Threading.SendOrPostCallback DeleteProjectDocumentsOperationCompleted;
        private bool useDefaultCredentialsSetExplicitly;
        /// <remarks/>
        public ProjectDocumentServiceWse() {
            this.Url = global::P6WSStubs.Properties.Settings.Default.P6WSStubs_Ws_P6_ProjectDocument_ProjectDocumentService;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }

        /// <remarks/>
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

        /// <remarks/>
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }

        /// <remarks/>
        public event CreateProjectDocumentsCompletedEventHandler CreateProjectDocumentsCompleted;

        /// <remarks/>
        public event ReadProjectDocumentsCompletedEventHandler ReadProjectDocumentsCompleted;

        /// <remarks/>
        public event UpdateProjectDocumentsCompletedEventHandler UpdateProjectDocumentsCompleted;

        /// <remarks/>
        public event DeleteProjectDocumentsCompletedEventHandler DeleteProjectDocumentsCompleted;

        /// <remarks/>
        [return: System.Xml.Serialization.XmlArrayItemAttribute("ObjectId", IsNullable=false)]
        [return: System.Xml.Serialization.XmlArrayAttribute("CreateProjectDocumentsResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectDocument/V1")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("CreateProjectDocuments", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        public int[] CreateProjectDocuments([System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)] [System.Xml.Serialization.XmlArrayAttribute("CreateProjectDocuments", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectDocument/V1")] ProjectDocument[] CreateProjectDocuments1) {
            object[] results = this.Invoke("CreateProjectDocuments", new object[] {
                        CreateProjectDocuments1});
            return ((int[])(results[0]));
        }

        /// <remarks/>
        public void CreateProjectDocumentsAsync(ProjectDocument[] CreateProjectDocuments1) {
            this.CreateProjectDocumentsAsync(CreateProjectDocuments1, null);
        }

        /// <remarks/>
        public void CreateProjectDocumentsAsync(ProjectDocument[] CreateProjectDocuments1, object userState) {
            if ((this.CreateProjectDocumentsOperationCompleted == null)) {
                this.CreateProjectDocumentsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateProjectDocumentsOperationCompleted);
            }
            this.InvokeAsync("CreateProjectDocuments", new object[] {
                        CreateProjectDocuments1}, this.CreateProjectDocumentsOperationCompleted, userState);
        }

        private void OnCreateProjectDocumentsOperationCompleted(object arg) {
            if ((this.CreateProjectDocumentsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateProjectDocumentsCompleted(this, new CreateProjectDocumentsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [return: System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        [return: System.Xml.Serialization.XmlArrayAttribute("ReadProjectDocumentsResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectDocument/V1")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("ReadProjectDocuments", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        public ProjectDocument[] ReadProjectDocuments([System.Xml.Serialization.XmlElementAttribute("ReadProjectDocuments", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectDocument/V1")] ReadProjectDocuments ReadProjectDocuments1) {
            object[] results = this.Invoke("ReadProjectDocuments", new object[] {
                        ReadProjectDocuments1});
            return ((ProjectDocument[])(results[0]));
        }

        /// <remarks/>
        public void ReadProjectDocumentsAsync(ReadProjectDocuments ReadProjectDocuments1) {
            this.ReadProjectDocumentsAsync(ReadProjectDocuments1, null);
        }

        /// <remarks/>
        public void ReadProjectDocumentsAsync(ReadProjectDocuments ReadProjectDocuments1, object userState) {
            if ((this.ReadProjectDocumentsOperationCompleted == null)) {
                this.ReadProjectDocumentsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReadProjectDocumentsOperationCompleted);
            }
            this.InvokeAsync("ReadProjectDocuments", new object[] {
                        ReadProjectDocuments1}, this.ReadProjectDocumentsOperationCompleted, userState);
        }

        private void OnReadProjectDocumentsOperationCompleted(object arg) {
            if ((this.ReadProjectDocumentsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ReadProjectDocumentsCompleted(this, new ReadProjectDocumentsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [return: System.Xml.Serialization.XmlElementAttribute("UpdateProjectDocumentsResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectDocument/V1")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("UpdateProjectDocuments", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        public UpdateProjectDocumentsResponse UpdateProjectDocuments([System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)] [System.Xml.Serialization.XmlArrayAttribute("UpdateProjectDocuments", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectDocument/V1")] ProjectDocument[] UpdateProjectDocuments1) {
            object[] results = this.Invoke("UpdateProjectDocuments", new object[] {
                        UpdateProjectDocuments1});
            return ((UpdateProjectDocumentsResponse)(results[0]));
        }

        /// <remarks/>
        public void UpdateProjectDocumentsAsync(ProjectDocument[] UpdateProjectDocuments1) {
            this.UpdateProjectDocumentsAsync(UpdateProjectDocuments1, null);
        }

        /// <remarks/>
        public void UpdateProjectDocumentsAsync(ProjectDocument[] UpdateProjectDocuments1, object userState) {
            if ((this.UpdateProjectDocumentsOperationCompleted == null)) {
                this.UpdateProjectDocumentsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateProjectDocumentsOperationCompleted);
            }
            this.InvokeAsync("UpdateProjectDocuments", new object[] {
                        UpdateProjectDocuments1}, this.UpdateProjectDocumentsOperationCompleted, userState);
        }

        private void OnUpdateProjectDocumentsOperationCompleted(object arg) {
            if ((this.UpdateProjectDocumentsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateProjectDocumentsCompleted(this, new UpdateProjectDocumentsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [return: System.Xml.Serialization.XmlElementAttribute("DeleteProjectDocumentsResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectDocument/V1")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("DeleteProjectDocuments", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        public DeleteProjectDocumentsResponse DeleteProjectDocuments([System.Xml.Serialization.XmlArrayItemAttribute("ObjectId", IsNullable=false)] [System.Xml.Serialization.XmlArrayAttribute("DeleteProjectDocuments", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectDocument/V1")] int[] DeleteProjectDocuments1) {
            object[] results = this.Invoke("DeleteProjectDocuments", new object[] {
                        DeleteProjectDocuments1});
            return ((DeleteProjectDocumentsResponse)(results[0]));
        }

        /// <remarks/>
        public void DeleteProjectDocumentsAsync(int[] DeleteProjectDocuments1) {
            this.DeleteProjectDocumentsAsync(DeleteProjectDocuments1, null);
        }

        /// <remarks/>
        public void DeleteProjectDocumentsAsync(int[] DeleteProjectDocuments1, object userState) {
            if ((this.DeleteProjectDocumentsOperationCompleted == null)) {
                this.DeleteProjectDocumentsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteProjectDocumentsOperationCompleted);
            }
            this.InvokeAsync("DeleteProjectDocuments", new object[] {
                        DeleteProjectDocuments1}, this.DeleteProjectDocumentsOperationCompleted, userState);
        }

        private void OnDeleteProjectDocumentsOperationCompleted(object arg) {
            if ((this.DeleteProjectDocumentsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteProjectDocumentsCompleted(this, new DeleteProjectDocumentsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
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
}
