namespace P6WSStubs.Ws.P6.Shift {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ShiftPortBinding", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Shift/V1")]
    public partial class ShiftServiceWse : Microsoft.Web.Services3.WebServicesClientProtocol {
        
        private System.Threading.SendOrPostCallback CreateShiftsOperationCompleted;

        private System.Threading.SendOrPostCallback ReadShiftsOperationCompleted;

        private System.Threading.SendOrPostCallback UpdateShiftsOperationCompleted;

        private System.Threading.SendOrPostCallback DeleteShiftsOperationCompleted;

        private bool useDefaultCredentialsSetExplicitly;

        public ShiftServiceWse() {
            this.Url = P6WSStubs.Properties.Settings.Default.P6WSStubs_Ws_P6_Shift_ShiftService;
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
        public event CreateShiftsCompletedEventHandler CreateShiftsCompleted;
        
        /// <remarks/>
        public event ReadShiftsCompletedEventHandler ReadShiftsCompleted;
        
        /// <remarks/>
        public event UpdateShiftsCompletedEventHandler UpdateShiftsCompleted;
        
        /// <remarks/>
        public event DeleteShiftsCompletedEventHandler DeleteShiftsCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("CreateShifts", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlArrayAttribute("CreateShiftsResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Shift/V1")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("ObjectId", IsNullable=false)]
        public int[] CreateShifts([System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)] [System.Xml.Serialization.XmlArrayAttribute("CreateShifts", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Shift/V1")] Shift[] CreateShifts1) {
            object[] results = this.Invoke("CreateShifts", new object[] {
                        CreateShifts1});
            return ((int[])(results[0]));
        }
        
        /// <remarks/>
        public void CreateShiftsAsync(Shift[] CreateShifts1) {
            this.CreateShiftsAsync(CreateShifts1, null);
        }
        
        /// <remarks/>
        public void CreateShiftsAsync(Shift[] CreateShifts1, object userState) {
            if ((this.CreateShiftsOperationCompleted == null)) {
                this.CreateShiftsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateShiftsOperationCompleted);
            }
            this.InvokeAsync("CreateShifts", new object[] {
                        CreateShifts1}, this.CreateShiftsOperationCompleted, userState);
        }
        
        private void OnCreateShiftsOperationCompleted(object arg) {
            if ((this.CreateShiftsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateShiftsCompleted(this, new CreateShiftsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("ReadShifts", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlArrayAttribute("ReadShiftsResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Shift/V1")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public Shift[] ReadShifts([System.Xml.Serialization.XmlElementAttribute("ReadShifts", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Shift/V1")] ReadShifts ReadShifts1) {
            object[] results = this.Invoke("ReadShifts", new object[] {
                        ReadShifts1});
            return ((Shift[])(results[0]));
        }
        
        /// <remarks/>
        public void ReadShiftsAsync(ReadShifts ReadShifts1) {
            this.ReadShiftsAsync(ReadShifts1, null);
        }
        
        /// <remarks/>
        public void ReadShiftsAsync(ReadShifts ReadShifts1, object userState) {
            if ((this.ReadShiftsOperationCompleted == null)) {
                this.ReadShiftsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReadShiftsOperationCompleted);
            }
            this.InvokeAsync("ReadShifts", new object[] {
                        ReadShifts1}, this.ReadShiftsOperationCompleted, userState);
        }
        
        private void OnReadShiftsOperationCompleted(object arg) {
            if ((this.ReadShiftsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ReadShiftsCompleted(this, new ReadShiftsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("UpdateShifts", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("UpdateShiftsResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Shift/V1")]
        public UpdateShiftsResponse UpdateShifts([System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)] [System.Xml.Serialization.XmlArrayAttribute("UpdateShifts", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Shift/V1")] Shift[] UpdateShifts1) {
            object[] results = this.Invoke("UpdateShifts", new object[] {
                        UpdateShifts1});
            return ((UpdateShiftsResponse)(results[0]));
        }
        
        /// <remarks/>
        public void UpdateShiftsAsync(Shift[] UpdateShifts1) {
            this.UpdateShiftsAsync(UpdateShifts1, null);
        }
        
        /// <remarks/>
        public void UpdateShiftsAsync(Shift[] UpdateShifts1, object userState) {
            if ((this.UpdateShiftsOperationCompleted == null)) {
                this.UpdateShiftsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateShiftsOperationCompleted);
            }
            this.InvokeAsync("UpdateShifts", new object[] {
                        UpdateShifts1}, this.UpdateShiftsOperationCompleted, userState);
        }
        
        private void OnUpdateShiftsOperationCompleted(object arg) {
            if ((this.UpdateShiftsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateShiftsCompleted(this, new UpdateShiftsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("DeleteShifts", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("DeleteShiftsResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Shift/V1")]
        public DeleteShiftsResponse DeleteShifts([System.Xml.Serialization.XmlArrayAttribute("DeleteShifts", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Shift/V1")] [System.Xml.Serialization.XmlArrayItemAttribute("ObjectId", IsNullable=false)] int[] DeleteShifts1) {
            object[] results = this.Invoke("DeleteShifts", new object[] {
                        DeleteShifts1});
            return ((DeleteShiftsResponse)(results[0]));
        }
        
        /// <remarks/>
        public void DeleteShiftsAsync(int[] DeleteShifts1) {
            this.DeleteShiftsAsync(DeleteShifts1, null);
        }
        
        /// <remarks/>
        public void DeleteShiftsAsync(int[] DeleteShifts1, object userState) {
            if ((this.DeleteShiftsOperationCompleted == null)) {
                this.DeleteShiftsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteShiftsOperationCompleted);
            }
            this.InvokeAsync("DeleteShifts", new object[] {
                        DeleteShifts1}, this.DeleteShiftsOperationCompleted, userState);
        }
        
        private void OnDeleteShiftsOperationCompleted(object arg) {
            if ((this.DeleteShiftsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteShiftsCompleted(this, new DeleteShiftsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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
