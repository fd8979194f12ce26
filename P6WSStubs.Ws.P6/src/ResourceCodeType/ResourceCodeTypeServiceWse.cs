using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using Microsoft.Web.Services3;

namespace P6WSStubs.Ws.P6.ResourceCodeType {
    [GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [WebServiceBindingAttribute(Name="ResourceCodeTypePortBinding", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ResourceCodeType/V1")]
    public class ResourceCodeTypeServiceWse : WebServicesClientProtocol {
        private System.Threading.SendOrPostCallback CreateResourceCodeTypesOperationCompleted;
        private System.Threading.SendOrPostCallback ReadResourceCodeTypesOperationCompleted;
        private System.Threading.SendOrPostCallback UpdateResourceCodeTypesOperationCompleted;
        private System.Threading.SendOrPostCallback DeleteResourceCodeTypesOperationCompleted;
        private bool useDefaultCredentialsSetExplicitly;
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
        
        public event CreateResourceCodeTypesCompletedEventHandler CreateResourceCodeTypesCompleted;
        
        public event ReadResourceCodeTypesCompletedEventHandler ReadResourceCodeTypesCompleted;
        
        public event UpdateResourceCodeTypesCompletedEventHandler UpdateResourceCodeTypesCompleted;
        
        public event DeleteResourceCodeTypesCompletedEventHandler DeleteResourceCodeTypesCompleted;
        public ResourceCodeTypeServiceWse() {
            this.Url = global::P6WSStubs.Properties.Settings.Default.P6WSStubs_Ws_P6_ResourceCodeType_ResourceCodeTypeService;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        [SoapDocumentMethodAttribute("CreateResourceCodeTypes", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlArray("CreateResourceCodeTypesResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ResourceCodeType/V1")]
        [return: System.Xml.Serialization.XmlArrayItem("ObjectId", IsNullable=false)]
        public int[] CreateResourceCodeTypes([System.Xml.Serialization.XmlArrayItem(IsNullable=false)] [System.Xml.Serialization.XmlArray("CreateResourceCodeTypes", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ResourceCodeType/V1")] ResourceCodeType[] CreateResourceCodeTypes1) {
            object[] results = this.Invoke("CreateResourceCodeTypes", new object[] {
                        CreateResourceCodeTypes1});
            return ((int[])(results[0]));
        }
        
        public void CreateResourceCodeTypesAsync(ResourceCodeType[] CreateResourceCodeTypes1) {
            this.CreateResourceCodeTypesAsync(CreateResourceCodeTypes1, null);
        }
        
        public void CreateResourceCodeTypesAsync(ResourceCodeType[] CreateResourceCodeTypes1, object userState) {
            if ((this.CreateResourceCodeTypesOperationCompleted == null)) {
                this.CreateResourceCodeTypesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateResourceCodeTypesOperationCompleted);
            }
            this.InvokeAsync("CreateResourceCodeTypes", new object[] {
                        CreateResourceCodeTypes1}, this.CreateResourceCodeTypesOperationCompleted, userState);
        }
        
        private void OnCreateResourceCodeTypesOperationCompleted(object arg) {
            if ((this.CreateResourceCodeTypesCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.CreateResourceCodeTypesCompleted(this, new CreateResourceCodeTypesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [SoapDocumentMethodAttribute("ReadResourceCodeTypes", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlArrayItem(IsNullable=false)]
        [return: System.Xml.Serialization.XmlArray("ReadResourceCodeTypesResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ResourceCodeType/V1")]
        public ResourceCodeType[] ReadResourceCodeTypes([System.Xml.Serialization.XmlElement("ReadResourceCodeTypes", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ResourceCodeType/V1")] ReadResourceCodeTypes ReadResourceCodeTypes1) {
            object[] results = this.Invoke("ReadResourceCodeTypes", new object[] {
                        ReadResourceCodeTypes1});
            return ((ResourceCodeType[])(results[0]));
        }
        
        public void ReadResourceCodeTypesAsync(ReadResourceCodeTypes ReadResourceCodeTypes1) {
            this.ReadResourceCodeTypesAsync(ReadResourceCodeTypes1, null);
        }
        
        public void ReadResourceCodeTypesAsync(ReadResourceCodeTypes ReadResourceCodeTypes1, object userState) {
            if ((this.ReadResourceCodeTypesOperationCompleted == null)) {
                this.ReadResourceCodeTypesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReadResourceCodeTypesOperationCompleted);
            }
            this.InvokeAsync("ReadResourceCodeTypes", new object[] {
                        ReadResourceCodeTypes1}, this.ReadResourceCodeTypesOperationCompleted, userState);
        }
        
        private void OnReadResourceCodeTypesOperationCompleted(object arg) {
            if ((this.ReadResourceCodeTypesCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.ReadResourceCodeTypesCompleted(this, new ReadResourceCodeTypesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [SoapDocumentMethodAttribute("UpdateResourceCodeTypes", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElement("UpdateResourceCodeTypesResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ResourceCodeType/V1")]
        public UpdateResourceCodeTypesResponse UpdateResourceCodeTypes([System.Xml.Serialization.XmlArray("UpdateResourceCodeTypes", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ResourceCodeType/V1")] [System.Xml.Serialization.XmlArrayItem(IsNullable=false)] ResourceCodeType[] UpdateResourceCodeTypes1) {
            object[] results = this.Invoke("UpdateResourceCodeTypes", new object[] {
                        UpdateResourceCodeTypes1});
            return ((UpdateResourceCodeTypesResponse)(results[0]));
        }
        
        public void UpdateResourceCodeTypesAsync(ResourceCodeType[] UpdateResourceCodeTypes1) {
            this.UpdateResourceCodeTypesAsync(UpdateResourceCodeTypes1, null);
        }
        
        public void UpdateResourceCodeTypesAsync(ResourceCodeType[] UpdateResourceCodeTypes1, object userState) {
            if ((this.UpdateResourceCodeTypesOperationCompleted == null)) {
                this.UpdateResourceCodeTypesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateResourceCodeTypesOperationCompleted);
            }
            this.InvokeAsync("UpdateResourceCodeTypes", new object[] {
                        UpdateResourceCodeTypes1}, this.UpdateResourceCodeTypesOperationCompleted, userState);
        }
        
        private void OnUpdateResourceCodeTypesOperationCompleted(object arg) {
            if ((this.UpdateResourceCodeTypesCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.UpdateResourceCodeTypesCompleted(this, new UpdateResourceCodeTypesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [SoapDocumentMethodAttribute("DeleteResourceCodeTypes", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElement("DeleteResourceCodeTypesResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ResourceCodeType/V1")]
        public DeleteResourceCodeTypesResponse DeleteResourceCodeTypes([System.Xml.Serialization.XmlArray("DeleteResourceCodeTypes", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ResourceCodeType/V1")] [System.Xml.Serialization.XmlArrayItem("ObjectId", IsNullable=false)] int[] DeleteResourceCodeTypes1) {
            object[] results = this.Invoke("DeleteResourceCodeTypes", new object[] {
                        DeleteResourceCodeTypes1});
            return ((DeleteResourceCodeTypesResponse)(results[0]));
        }
        
        public void DeleteResourceCodeTypesAsync(int[] DeleteResourceCodeTypes1) {
            this.DeleteResourceCodeTypesAsync(DeleteResourceCodeTypes1, null);
        }
        
        public void DeleteResourceCodeTypesAsync(int[] DeleteResourceCodeTypes1, object userState) {
            if ((this.DeleteResourceCodeTypesOperationCompleted == null)) {
                this.DeleteResourceCodeTypesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteResourceCodeTypesOperationCompleted);
            }
            this.InvokeAsync("DeleteResourceCodeTypes", new object[] {
                        DeleteResourceCodeTypes1}, this.DeleteResourceCodeTypesOperationCompleted, userState);
        }
        
        private void OnDeleteResourceCodeTypesOperationCompleted(object arg) {
            if ((this.DeleteResourceCodeTypesCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.DeleteResourceCodeTypesCompleted(this, new DeleteResourceCodeTypesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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
}
