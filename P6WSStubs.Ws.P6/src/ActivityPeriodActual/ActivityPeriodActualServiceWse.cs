/*
 * A SOAP client for four operations on activity period actual records: create, read, update and
 * delete. It builds on the Microsoft.Web.Services3 WebServicesClientProtocol. Each operation has a
 * blocking method that calls Invoke and casts the first result element. It also has an async pair
 * that caches a SendOrPostCallback, calls InvokeAsync, and on completion turns the
 * InvokeCompletedEventArgs into typed event args for the matching event. Url and
 * UseDefaultCredentials are hidden with new so that one flag records whether default credentials
 * were switched on automatically for a local endpoint or chosen by the caller.
 */
namespace P6WSStubs.Ws.P6.ActivityPeriodActual
{

    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Web.Services.WebServiceBindingAttribute(Name="ActivityPeriodActualPortBinding", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityPeriodActual/V1")]
    public class ActivityPeriodActualServiceWse : global::Microsoft.Web.Services3.WebServicesClientProtocol {
        
        /// <summary>
        /// Completion callbacks, one per operation, are created on the first async call and reused
        /// after that. Each one points at the matching On...OperationCompleted method.
        /// </summary>
        private System.Threading.SendOrPostCallback CreateActivityPeriodActualsOperationCompleted;
        
        private System.Threading.SendOrPostCallback ReadActivityPeriodActualsOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateActivityPeriodActualsOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteActivityPeriodActualsOperationCompleted;
        
        /// <summary>
        /// This is false only while default credentials were turned on by the constructor for a
        /// local endpoint. While it stays false, the Url setter may switch them off again when the
        /// endpoint moves away from localhost.
        /// </summary>
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public ActivityPeriodActualServiceWse() {
            // The endpoint comes from application settings. This assignment goes through the
            // hidden Url setter, but base.Url is still unset here, so the setter's credential
            // check does nothing.
            this.Url = global::P6WSStubs.Properties.Settings.Default.P6WSStubs_Ws_P6_ActivityPeriodActual_ActivityPeriodActualService;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                // The public UseDefaultCredentials setter marks the flag true, so the next line
                // must reset it to false to record that this choice was automatic.
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                // For a non-local endpoint, the credentials are left as the base class has them,
                // and the flag is set so that later Url changes never alter them.
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <summary>
        /// This hides the base Url so that changing the endpoint can undo the automatic credential
        /// choice made in the constructor.
        /// </summary>
        public new string Url {
            get {
                return base.Url;
            }
            set {
                // All three conditions must hold: the current endpoint is local, credentials were
                // not set by the caller, and the new endpoint is not local. For example, going
                // from localhost on port 8080 to a remote host clears them, but going from
                // localhost:8080 to localhost:9090 does not.
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    // This writes to base directly so the flag stays false and the choice still
                    // counts as automatic.
                    base.UseDefaultCredentials = false;
                }
                // The new value is stored after the check because the check has to look at the old
                // base.Url.
                base.Url = value;
            }
        }
        
        /// <summary>
        /// This hides the base property so that any caller assignment, true or false, marks the
        /// credentials as explicit and stops the Url setter from changing them.
        /// </summary>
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
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("CreateActivityPeriodActuals", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: global::System.Xml.Serialization.XmlArrayAttribute("CreateActivityPeriodActualsResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityPeriodActual/V1")]
        [return: global::System.Xml.Serialization.XmlArrayItemAttribute("ObjectId", IsNullable=false)]
        public CreateActivityPeriodActualsResponseObjectId[] CreateActivityPeriodActuals([global::System.Xml.Serialization.XmlArrayAttribute("CreateActivityPeriodActuals", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityPeriodActual/V1")][global::System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)] ActivityPeriodActual[] CreateActivityPeriodActuals1) {
            // Invoke sends the array as the bare literal body named by the attributes and returns
            // the deserialized response parts. Failures surface here as exceptions.
            object[] results = this.Invoke("CreateActivityPeriodActuals", new object[] {
                        CreateActivityPeriodActuals1});
            // The response element is deserialized into an array of ObjectId items, which is read
            // back from the first result slot.
            return ((CreateActivityPeriodActualsResponseObjectId[])(results[0]));
        }

        /// <remarks/>
        public void CreateActivityPeriodActualsAsync(ActivityPeriodActual[] CreateActivityPeriodActuals1) {
            // This overload passes a null user state, so it cannot be told apart in CancelAsync or
            // in the completed event.
            this.CreateActivityPeriodActualsAsync(CreateActivityPeriodActuals1, null);
        }
        
        /// <remarks/>
        public void CreateActivityPeriodActualsAsync(ActivityPeriodActual[] CreateActivityPeriodActuals1, object userState) {
            // The delegate is built once and reused, so repeated calls do not create new
            // callbacks.
            if ((this.CreateActivityPeriodActualsOperationCompleted == null)) {
                this.CreateActivityPeriodActualsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateActivityPeriodActualsOperationCompleted);
            }
            // InvokeAsync returns at once. The outcome, including any error or cancellation,
            // arrives only through the callback, never as an exception from this call.
            this.InvokeAsync("CreateActivityPeriodActuals", new object[] {
                        CreateActivityPeriodActuals1}, this.CreateActivityPeriodActualsOperationCompleted, userState);
        }
        
        private void OnCreateActivityPeriodActualsOperationCompleted(object arg) {
            // With no subscriber the result is dropped without notice, including any error.
            if ((this.CreateActivityPeriodActualsCompleted != null)) {
                global::System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((global::System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results, Error, Cancelled and UserState are copied unchanged into the typed
                // args. The typed args then expose the result.
                this.CreateActivityPeriodActualsCompleted(this, new CreateActivityPeriodActualsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("ReadActivityPeriodActuals", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: global::System.Xml.Serialization.XmlArrayAttribute("ReadActivityPeriodActualsResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityPeriodActual/V1")]
        [return: global::System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public ActivityPeriodActual[] ReadActivityPeriodActuals([global::System.Xml.Serialization.XmlElementAttribute("ReadActivityPeriodActuals", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityPeriodActual/V1")] ReadActivityPeriodActuals ReadActivityPeriodActuals1) {
            // The read request object is sent as a single element, not as an array.
            object[] results = this.Invoke("ReadActivityPeriodActuals", new object[] {
                        ReadActivityPeriodActuals1});
            // The reply comes back as an array of records taken from the first result slot.
            return ((ActivityPeriodActual[])(results[0]));
        }

        /// <remarks/>
        public void ReadActivityPeriodActualsAsync(ReadActivityPeriodActuals ReadActivityPeriodActuals1) {
            this.ReadActivityPeriodActualsAsync(ReadActivityPeriodActuals1, null);
        }
        
        /// <remarks/>
        public void ReadActivityPeriodActualsAsync(ReadActivityPeriodActuals ReadActivityPeriodActuals1, object userState) {
            // This is the same lazy callback setup as for create.
            if ((this.ReadActivityPeriodActualsOperationCompleted == null)) {
                this.ReadActivityPeriodActualsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReadActivityPeriodActualsOperationCompleted);
            }
            this.InvokeAsync("ReadActivityPeriodActuals", new object[] {
                        ReadActivityPeriodActuals1}, this.ReadActivityPeriodActualsOperationCompleted, userState);
        }
        
        private void OnReadActivityPeriodActualsOperationCompleted(object arg) {
            // If no handler is attached, completed reads are ignored.
            if ((this.ReadActivityPeriodActualsCompleted != null)) {
                global::System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((global::System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ReadActivityPeriodActualsCompleted(this, new ReadActivityPeriodActualsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("UpdateActivityPeriodActuals", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: global::System.Xml.Serialization.XmlElementAttribute("UpdateActivityPeriodActualsResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityPeriodActual/V1")]
        public UpdateActivityPeriodActualsResponse UpdateActivityPeriodActuals([global::System.Xml.Serialization.XmlArrayAttribute("UpdateActivityPeriodActuals", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityPeriodActual/V1")][global::System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)] ActivityPeriodActual[] UpdateActivityPeriodActuals1) {
            // The records passed in are sent as a bare literal array.
            object[] results = this.Invoke("UpdateActivityPeriodActuals", new object[] {
                        UpdateActivityPeriodActuals1});
            // Unlike create and read, the reply is a single response object, not an array.
            return ((UpdateActivityPeriodActualsResponse)(results[0]));
        }

        /// <remarks/>
        public void UpdateActivityPeriodActualsAsync(ActivityPeriodActual[] UpdateActivityPeriodActuals1) {
            this.UpdateActivityPeriodActualsAsync(UpdateActivityPeriodActuals1, null);
        }
        
        /// <remarks/>
        public void UpdateActivityPeriodActualsAsync(ActivityPeriodActual[] UpdateActivityPeriodActuals1, object userState) {
            // The cached update callback is created on first use.
            if ((this.UpdateActivityPeriodActualsOperationCompleted == null)) {
                this.UpdateActivityPeriodActualsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateActivityPeriodActualsOperationCompleted);
            }
            this.InvokeAsync("UpdateActivityPeriodActuals", new object[] {
                        UpdateActivityPeriodActuals1}, this.UpdateActivityPeriodActualsOperationCompleted, userState);
        }
        
        private void OnUpdateActivityPeriodActualsOperationCompleted(object arg) {
            // Errors and cancellation for update reach the caller only through this event.
            if ((this.UpdateActivityPeriodActualsCompleted != null)) {
                global::System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((global::System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateActivityPeriodActualsCompleted(this, new UpdateActivityPeriodActualsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("DeleteActivityPeriodActuals", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: global::System.Xml.Serialization.XmlElementAttribute("DeleteActivityPeriodActualsResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityPeriodActual/V1")]
        public DeleteActivityPeriodActualsResponse DeleteActivityPeriodActuals([global::System.Xml.Serialization.XmlArrayAttribute("DeleteActivityPeriodActuals", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityPeriodActual/V1")][global::System.Xml.Serialization.XmlArrayItemAttribute("ObjectId", IsNullable=false)] DeleteActivityPeriodActualsObjectId[] DeleteActivityPeriodActuals1) {
            // Deletion sends only ObjectId items, not full records.
            object[] results = this.Invoke("DeleteActivityPeriodActuals", new object[] {
                        DeleteActivityPeriodActuals1});
            // The reply is a single DeleteActivityPeriodActualsResponse object taken from the
            // first result slot.
            return ((DeleteActivityPeriodActualsResponse)(results[0]));
        }

        /// <remarks/>
        public void DeleteActivityPeriodActualsAsync(DeleteActivityPeriodActualsObjectId[] DeleteActivityPeriodActuals1) {
            this.DeleteActivityPeriodActualsAsync(DeleteActivityPeriodActuals1, null);
        }
        
        /// <remarks/>
        public void DeleteActivityPeriodActualsAsync(DeleteActivityPeriodActualsObjectId[] DeleteActivityPeriodActuals1, object userState) {
            // The cached delete callback is created on first use.
            if ((this.DeleteActivityPeriodActualsOperationCompleted == null)) {
                this.DeleteActivityPeriodActualsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteActivityPeriodActualsOperationCompleted);
            }
            this.InvokeAsync("DeleteActivityPeriodActuals", new object[] {
                        DeleteActivityPeriodActuals1}, this.DeleteActivityPeriodActualsOperationCompleted, userState);
        }
        
        private void OnDeleteActivityPeriodActualsOperationCompleted(object arg) {
            // If no handler is attached, completed deletes are ignored.
            if ((this.DeleteActivityPeriodActualsCompleted != null)) {
                global::System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((global::System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteActivityPeriodActualsCompleted(this, new DeleteActivityPeriodActualsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            // This passes the token to the base class, which cancels pending async calls started
            // with the same userState object. Calls made without a user state pass null.
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            // Null or empty URLs count as not local, so an unset endpoint never triggers the
            // credential logic.
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            // A relative or malformed URL makes the Uri constructor throw, and this propagates out
            // of the constructor or the Url setter.
            System.Uri wsUri = new System.Uri(url);
            // Both checks are needed. The host must be localhost under an ordinal,
            // case-insensitive compare, and the port must be 1024 or higher. Uri fills in the
            // scheme default when no port is given, so an http localhost URL with no port gets 80
            // and returns false. Numeric loopback addresses do not match the host name.
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", global::System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            // Every other host, or localhost on a port below 1024, counts as not local.
            return false;
        }
        
        /// <remarks/>
        public event CreateActivityPeriodActualsCompletedEventHandler CreateActivityPeriodActualsCompleted;
        
        /// <remarks/>
        public event ReadActivityPeriodActualsCompletedEventHandler ReadActivityPeriodActualsCompleted;
        
        /// <remarks/>
        public event UpdateActivityPeriodActualsCompletedEventHandler UpdateActivityPeriodActualsCompleted;
        
        /// <remarks/>
        public event DeleteActivityPeriodActualsCompletedEventHandler DeleteActivityPeriodActualsCompleted;
    }
}
