namespace P6WSStubs.Ws.P6.ResourceAssignment
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Threading;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using Microsoft.Web.Services3;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [WebServiceBindingAttribute(Name="ResourceAssignmentPortBinding", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ResourceAssignment/V1")]
    public class ResourceAssignmentServiceWse : Microsoft.Web.Services3.WebServicesClientProtocol {
        
        private System.Threading.SendOrPostCallback CreateResourceAssignmentsOperationCompleted;
        
        private System.Threading.SendOrPostCallback ReadResourceAssignmentsOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateResourceAssignmentsOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteResourceAssignmentsOperationCompleted;
        
        private System.Threading.SendOrPostCallback ReadAllResourceAssignmentsByWBSOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public ResourceAssignmentServiceWse() {
            this.Url = global::P6WSStubs.Properties.Settings.Default.P6WSStubs_Ws_P6_ResourceAssignment_ResourceAssignmentService;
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
        
        /// <remarks/>
        public event CreateResourceAssignmentsCompletedEventHandler CreateResourceAssignmentsCompleted;
        
        /// <remarks/>
        public event ReadResourceAssignmentsCompletedEventHandler ReadResourceAssignmentsCompleted;
        
        /// <remarks/>
        public event UpdateResourceAssignmentsCompletedEventHandler UpdateResourceAssignmentsCompleted;
        
        /// <remarks/>
        public event DeleteResourceAssignmentsCompletedEventHandler DeleteResourceAssignmentsCompleted;
        
        /// <remarks/>
        public event ReadAllResourceAssignmentsByWBSCompletedEventHandler ReadAllResourceAssignmentsByWBSCompleted;
        
        /// <remarks/>
        [SoapDocumentMethodAttribute("CreateResourceAssignments", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlArrayAttribute("CreateResourceAssignmentsResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ResourceAssignment/V1")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("ObjectId", IsNullable=false)]
        public int[] CreateResourceAssignments([System.Xml.Serialization.XmlArrayAttribute("CreateResourceAssignments", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ResourceAssignment/V1")] [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)] ResourceAssignment[] CreateResourceAssignments1) {
            object[] results = this.Invoke("CreateResourceAssignments", new object[] {
                        CreateResourceAssignments1});
            return ((int[])(results[0]));
        }
        
        /// <remarks/>
        public void CreateResourceAssignmentsAsync(ResourceAssignment[] CreateResourceAssignments1) {
            this.CreateResourceAssignmentsAsync(CreateResourceAssignments1, null);
        }
        
        /// <remarks/>
        public void CreateResourceAssignmentsAsync(ResourceAssignment[] CreateResourceAssignments1, object userState) {
            if ((this.CreateResourceAssignmentsOperationCompleted == null)) {
                this.CreateResourceAssignmentsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateResourceAssignmentsOperationCompleted);
            }
            this.InvokeAsync("CreateResourceAssignments", new object[] {
                        CreateResourceAssignments1}, this.CreateResourceAssignmentsOperationCompleted, userState);
        }
        
        private void OnCreateResourceAssignmentsOperationCompleted(object arg) {
            if ((this.CreateResourceAssignmentsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateResourceAssignmentsCompleted(this, new CreateResourceAssignmentsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [SoapDocumentMethodAttribute("ReadResourceAssignments", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlArrayAttribute("ReadResourceAssignmentsResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ResourceAssignment/V1")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public ResourceAssignment[] ReadResourceAssignments([System.Xml.Serialization.XmlElementAttribute("ReadResourceAssignments", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ResourceAssignment/V1")] ReadResourceAssignments ReadResourceAssignments1) {
            object[] results = this.Invoke("ReadResourceAssignments", new object[] {
                        ReadResourceAssignments1});
            return ((ResourceAssignment[])(results[0]));
        }
        
        /// <remarks/>
        public void ReadResourceAssignmentsAsync(ReadResourceAssignments ReadResourceAssignments1) {
            this.ReadResourceAssignmentsAsync(ReadResourceAssignments1, null);
        }
        
        /// <remarks/>
        public void ReadResourceAssignmentsAsync(ReadResourceAssignments ReadResourceAssignments1, object userState) {
            if ((this.ReadResourceAssignmentsOperationCompleted == null)) {
                this.ReadResourceAssignmentsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReadResourceAssignmentsOperationCompleted);
            }
            this.InvokeAsync("ReadResourceAssignments", new object[] {
                        ReadResourceAssignments1}, this.ReadResourceAssignmentsOperationCompleted, userState);
        }
        
        private void OnReadResourceAssignmentsOperationCompleted(object arg) {
            if ((this.ReadResourceAssignmentsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ReadResourceAssignmentsCompleted(this, new ReadResourceAssignmentsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [SoapDocumentMethodAttribute("UpdateResourceAssignments", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("UpdateResourceAssignmentsResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ResourceAssignment/V1")]
        public UpdateResourceAssignmentsResponse UpdateResourceAssignments([System.Xml.Serialization.XmlArrayAttribute("UpdateResourceAssignments", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ResourceAssignment/V1")] [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)] ResourceAssignment[] UpdateResourceAssignments1) {
            object[] results = this.Invoke("UpdateResourceAssignments", new object[] {
                        UpdateResourceAssignments1});
            return ((UpdateResourceAssignmentsResponse)(results[0]));
        }
        
        /// <remarks/>
        public void UpdateResourceAssignmentsAsync(ResourceAssignment[] UpdateResourceAssignments1) {
            this.UpdateResourceAssignmentsAsync(UpdateResourceAssignments1, null);
        }
        
        /// <remarks/>
        public void UpdateResourceAssignmentsAsync(ResourceAssignment[] UpdateResourceAssignments1, object userState) {
            if ((this.UpdateResourceAssignmentsOperationCompleted == null)) {
                this.UpdateResourceAssignmentsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateResourceAssignmentsOperationCompleted);
            }
            this.InvokeAsync("UpdateResourceAssignments", new object[] {
                        UpdateResourceAssignments1}, this.UpdateResourceAssignmentsOperationCompleted, userState);
        }
        
        private void OnUpdateResourceAssignmentsOperationCompleted(object arg) {
            if ((this.UpdateResourceAssignmentsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateResourceAssignmentsCompleted(this, new UpdateResourceAssignmentsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [SoapDocumentMethodAttribute("DeleteResourceAssignments", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("DeleteResourceAssignmentsResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ResourceAssignment/V1")]
        public DeleteResourceAssignmentsResponse DeleteResourceAssignments([System.Xml.Serialization.XmlArrayAttribute("DeleteResourceAssignments", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ResourceAssignment/V1")] [System.Xml.Serialization.XmlArrayItemAttribute("ObjectId", IsNullable=false)] int[] DeleteResourceAssignments1) {
            object[] results = this.Invoke("DeleteResourceAssignments", new object[] {
                        DeleteResourceAssignments1});
            return ((DeleteResourceAssignmentsResponse)(results[0]));
        }
        
        /// <remarks/>
        public void DeleteResourceAssignmentsAsync(int[] DeleteResourceAssignments1) {
            this.DeleteResourceAssignmentsAsync(DeleteResourceAssignments1, null);
        }
        
        /// <remarks/>
        public void DeleteResourceAssignmentsAsync(int[] DeleteResourceAssignments1, object userState) {
            if ((this.DeleteResourceAssignmentsOperationCompleted == null)) {
                this.DeleteResourceAssignmentsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteResourceAssignmentsOperationCompleted);
            }
            this.InvokeAsync("DeleteResourceAssignments", new object[] {
                        DeleteResourceAssignments1}, this.DeleteResourceAssignmentsOperationCompleted, userState);
        }
        
        private void OnDeleteResourceAssignmentsOperationCompleted(object arg) {
            if ((this.DeleteResourceAssignmentsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteResourceAssignmentsCompleted(this, new DeleteResourceAssignmentsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [SoapDocumentMethodAttribute("ReadAllResourceAssignmentsByWBS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlArrayAttribute("ReadAllResourceAssignmentsByWBSResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ResourceAssignment/V1")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public ResourceAssignment[] ReadAllResourceAssignmentsByWBS([System.Xml.Serialization.XmlElementAttribute("ReadAllResourceAssignmentsByWBS", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ResourceAssignment/V1")] ReadAllResourceAssignmentsByWBS ReadAllResourceAssignmentsByWBS1) {
            object[] results = this.Invoke("ReadAllResourceAssignmentsByWBS", new object[] {
                        ReadAllResourceAssignmentsByWBS1});
            return ((ResourceAssignment[])(results[0]));
        }
        
        /// <remarks/>
        public void ReadAllResourceAssignmentsByWBSAsync(ReadAllResourceAssignmentsByWBS ReadAllResourceAssignmentsByWBS1) {
            this.ReadAllResourceAssignmentsByWBSAsync(ReadAllResourceAssignmentsByWBS1, null);
        }
        
        /// <remarks/>
        public void ReadAllResourceAssignmentsByWBSAsync(ReadAllResourceAssignmentsByWBS ReadAllResourceAssignmentsByWBS1, object userState) {
            if ((this.ReadAllResourceAssignmentsByWBSOperationCompleted == null)) {
                this.ReadAllResourceAssignmentsByWBSOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReadAllResourceAssignmentsByWBSOperationCompleted);
            }
            this.InvokeAsync("ReadAllResourceAssignmentsByWBS", new object[] {
                        ReadAllResourceAssignmentsByWBS1}, this.ReadAllResourceAssignmentsByWBSOperationCompleted, userState);
        }
        
        private void OnReadAllResourceAssignmentsByWBSOperationCompleted(object arg) {
            if ((this.ReadAllResourceAssignmentsByWBSCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ReadAllResourceAssignmentsByWBSCompleted(this, new ReadAllResourceAssignmentsByWBSCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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
