/*
 * Two SOAP client proxies for the ProjectNote service offer the same create, read, update and
 * delete operations: one is built on the WSE 3 client protocol and one on the standard SOAP HTTP
 * client protocol. Each synchronous method sends its argument as a bare document-literal body
 * through Invoke and casts the first result. Each Async method starts InvokeAsync with a cached
 * callback, which raises the matching Completed event. Both start at the same configured endpoint
 * and turn default credentials on for a local endpoint and back off when leaving it, unless the
 * caller chose them.
 */
namespace P6WSStubs.Ws.P6.ProjectNote {
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [global::System.Web.Services.WebServiceBindingAttribute(Name="ProjectNotePortBinding", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectNote/V1")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ProjectNoteServiceWse : Microsoft.Web.Services3.WebServicesClientProtocol {
        
        /// <summary>
        /// Delegate handed to InvokeAsync for create calls; it stays null until the first
        /// asynchronous create, and later calls reuse it.
        /// </summary>
        private System.Threading.SendOrPostCallback CreateProjectNotesOperationCompleted;
        
        private System.Threading.SendOrPostCallback ReadProjectNotesOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateProjectNotesOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteProjectNotesOperationCompleted;
        
        /// <summary>
        /// True once the credential setting counts as settled, either because the caller assigned
        /// it or because the starting endpoint was not local; while it is false, the Url setter may
        /// switch default credentials back off.
        /// </summary>
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public ProjectNoteServiceWse() {
            // Assigning through this class's Url property rather than base.Url runs the
            // local-endpoint check in the setter below.
            this.Url = global::P6WSStubs.Properties.Settings.Default.P6WSStubs_Ws_P6_ProjectNote_ProjectNoteService;
            // A localhost endpoint on port 1024 or higher is given the current user's default
            // credentials without the caller asking.
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                // The UseDefaultCredentials setter has just marked the choice as explicit, so the
                // flag must be cleared after it. Swapping these two lines would make the automatic
                // choice look like the caller's, and the Url setter would then never undo it.
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                // A non-local starting endpoint marks the credentials as settled, so no later Url
                // change alters them.
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                // Default credentials are dropped only when all three conditions hold: the current
                // endpoint is local, the setting was automatic, and the new endpoint is not local.
                // For example, moving from localhost on port 8080 to another host clears them,
                // while moving to localhost on port 9090 keeps them.
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                // The new URL is stored only after the check, because the check reads the old
                // value from base.Url.
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                // Any assignment, even of the value already in place, counts as the caller's
                // choice and stops the Url setter from resetting it.
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public event CreateProjectNotesCompletedEventHandler CreateProjectNotesCompleted;
        
        /// <remarks/>
        public event ReadProjectNotesCompletedEventHandler ReadProjectNotesCompleted;
        
        /// <remarks/>
        public event UpdateProjectNotesCompletedEventHandler UpdateProjectNotesCompleted;
        
        /// <remarks/>
        public event DeleteProjectNotesCompletedEventHandler DeleteProjectNotesCompleted;
        
        /// <remarks/>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("CreateProjectNotes", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: global::System.Xml.Serialization.XmlArrayItemAttribute("ObjectId", IsNullable=false)]
        [return: global::System.Xml.Serialization.XmlArrayAttribute("CreateProjectNotesResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectNote/V1")]
        public int[] CreateProjectNotes([global::System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)] [global::System.Xml.Serialization.XmlArrayAttribute("CreateProjectNotes", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectNote/V1")] ProjectNote[] CreateProjectNotes1) {
            // With the bare parameter style the notes array itself is the SOAP body, written as a
            // CreateProjectNotes element with one item per note; a SOAP fault comes back as an
            // exception from Invoke, not as a result.
            object[] results = this.Invoke("CreateProjectNotes", new object[] {
                        CreateProjectNotes1});
            // The new ObjectId values are read from ObjectId items inside
            // CreateProjectNotesResponse and arrive as the only entry of the results array.
            return ((int[])(results[0]));
        }
        
        /// <remarks/>
        public void CreateProjectNotesAsync(ProjectNote[] CreateProjectNotes1) {
            // Forwards with a null user state, so handlers of the completed event see null in
            // UserState.
            this.CreateProjectNotesAsync(CreateProjectNotes1, null);
        }
        
        /// <remarks/>
        public void CreateProjectNotesAsync(ProjectNote[] CreateProjectNotes1, object userState) {
            // The delegate is built on first use rather than in the constructor, so only
            // operations that are actually called asynchronously ever get one.
            if ((this.CreateProjectNotesOperationCompleted == null)) {
                this.CreateProjectNotesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateProjectNotesOperationCompleted);
            }
            // The user state travels with the request and is handed back on the completed event's
            // arguments, which lets one handler tell several pending calls apart.
            this.InvokeAsync("CreateProjectNotes", new object[] {
                        CreateProjectNotes1}, this.CreateProjectNotesOperationCompleted, userState);
        }
        
        /// <summary>
        /// Receives the InvokeCompletedEventArgs produced by InvokeAsync; if no handler is
        /// attached, this class reports the outcome, including any error, nowhere.
        /// </summary>
        private void OnCreateProjectNotesOperationCompleted(object arg) {
            if ((this.CreateProjectNotesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Error and Cancelled are passed along with the raw results, so a handler can
                // check them before using the response.
                this.CreateProjectNotesCompleted(this, new CreateProjectNotesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("ReadProjectNotes", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: global::System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        [return: global::System.Xml.Serialization.XmlArrayAttribute("ReadProjectNotesResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectNote/V1")]
        public ProjectNote[] ReadProjectNotes([global::System.Xml.Serialization.XmlElementAttribute("ReadProjectNotes", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectNote/V1")] ReadProjectNotes ReadProjectNotes1) {
            // Unlike the other operations, read sends a single ReadProjectNotes object as one
            // element rather than an array.
            object[] results = this.Invoke("ReadProjectNotes", new object[] {
                        ReadProjectNotes1});
            // Items inside the ReadProjectNotesResponse wrapper are collected into a ProjectNote
            // array.
            return ((ProjectNote[])(results[0]));
        }
        
        /// <remarks/>
        public void ReadProjectNotesAsync(ReadProjectNotes ReadProjectNotes1) {
            this.ReadProjectNotesAsync(ReadProjectNotes1, null);
        }
        
        /// <remarks/>
        public void ReadProjectNotesAsync(ReadProjectNotes ReadProjectNotes1, object userState) {
            // Same lazy creation as for create, kept in its own field so each operation's
            // completion goes to its own event.
            if ((this.ReadProjectNotesOperationCompleted == null)) {
                this.ReadProjectNotesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReadProjectNotesOperationCompleted);
            }
            this.InvokeAsync("ReadProjectNotes", new object[] {
                        ReadProjectNotes1}, this.ReadProjectNotesOperationCompleted, userState);
        }
        
        private void OnReadProjectNotesOperationCompleted(object arg) {
            if ((this.ReadProjectNotesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the outcome in read-specific event arguments before raising
                // ReadProjectNotesCompleted.
                this.ReadProjectNotesCompleted(this, new ReadProjectNotesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("UpdateProjectNotes", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: global::System.Xml.Serialization.XmlElementAttribute("UpdateProjectNotesResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectNote/V1")]
        public UpdateProjectNotesResponse UpdateProjectNotes([global::System.Xml.Serialization.XmlArrayAttribute("UpdateProjectNotes", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectNote/V1")] [global::System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)] ProjectNote[] UpdateProjectNotes1) {
            // Update sends whole notes but gets back a single response object read from the
            // UpdateProjectNotesResponse element, not a list of ids.
            object[] results = this.Invoke("UpdateProjectNotes", new object[] {
                        UpdateProjectNotes1});
            return ((UpdateProjectNotesResponse)(results[0]));
        }
        
        /// <remarks/>
        public void UpdateProjectNotesAsync(ProjectNote[] UpdateProjectNotes1) {
            this.UpdateProjectNotesAsync(UpdateProjectNotes1, null);
        }
        
        /// <remarks/>
        public void UpdateProjectNotesAsync(ProjectNote[] UpdateProjectNotes1, object userState) {
            if ((this.UpdateProjectNotesOperationCompleted == null)) {
                this.UpdateProjectNotesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateProjectNotesOperationCompleted);
            }
            // Completion is routed to OnUpdateProjectNotesOperationCompleted through the cached
            // delegate.
            this.InvokeAsync("UpdateProjectNotes", new object[] {
                        UpdateProjectNotes1}, this.UpdateProjectNotesOperationCompleted, userState);
        }
        
        private void OnUpdateProjectNotesOperationCompleted(object arg) {
            if ((this.UpdateProjectNotesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateProjectNotesCompleted(this, new UpdateProjectNotesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("DeleteProjectNotes", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: global::System.Xml.Serialization.XmlElementAttribute("DeleteProjectNotesResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectNote/V1")]
        public DeleteProjectNotesResponse DeleteProjectNotes([global::System.Xml.Serialization.XmlArrayAttribute("DeleteProjectNotes", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectNote/V1")] [global::System.Xml.Serialization.XmlArrayItemAttribute("ObjectId", IsNullable=false)] int[] DeleteProjectNotes1) {
            // Delete sends only ObjectId values, each written as an ObjectId item, not whole
            // notes.
            object[] results = this.Invoke("DeleteProjectNotes", new object[] {
                        DeleteProjectNotes1});
            // The reply is read from the DeleteProjectNotesResponse element as a single object.
            return ((DeleteProjectNotesResponse)(results[0]));
        }
        
        /// <remarks/>
        public void DeleteProjectNotesAsync(int[] DeleteProjectNotes1) {
            this.DeleteProjectNotesAsync(DeleteProjectNotes1, null);
        }
        
        /// <remarks/>
        public void DeleteProjectNotesAsync(int[] DeleteProjectNotes1, object userState) {
            if ((this.DeleteProjectNotesOperationCompleted == null)) {
                this.DeleteProjectNotesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteProjectNotesOperationCompleted);
            }
            // Completion is routed to OnDeleteProjectNotesOperationCompleted, which raises
            // DeleteProjectNotesCompleted.
            this.InvokeAsync("DeleteProjectNotes", new object[] {
                        DeleteProjectNotes1}, this.DeleteProjectNotesOperationCompleted, userState);
        }
        
        private void OnDeleteProjectNotesOperationCompleted(object arg) {
            if ((this.DeleteProjectNotesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteProjectNotesCompleted(this, new DeleteProjectNotesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            // Hides the base method but only forwards to it; a call is matched by the userState
            // that was given to its Async method.
            base.CancelAsync(userState);
        }
        
        /// <summary>
        /// Treats an endpoint as local only when its host is the name localhost, compared without
        /// regard to case, and its port is 1024 or above. For example, localhost on port 8080
        /// counts as local, localhost on port 80 does not, and a numeric loopback address does not
        /// either, because only the host name is compared.
        /// </summary>
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                // A null or empty URL returns false before parsing, so an unset endpoint never
                // counts as local.
                return false;
            }
            // A non-empty string that is not an absolute URI makes the Uri constructor throw, and
            // the exception escapes from the constructor or the Url setter that asked.
            System.Uri wsUri = new System.Uri(url);
            // When the URL gives no port, Uri supplies the scheme default, such as 80 for http or
            // 443 for https, and both fall below 1024.
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Same operations and credential rule as the WSE proxy above, but derived from the standard
    /// SOAP HTTP client protocol. Both classes read the same configured endpoint setting, so
    /// changing that setting moves both.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [global::System.Web.Services.WebServiceBindingAttribute(Name="ProjectNotePortBinding", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectNote/V1")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ProjectNoteService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Null until the first asynchronous create, and reused after that.
        /// </summary>
        private System.Threading.SendOrPostCallback CreateProjectNotesOperationCompleted;
        
        private System.Threading.SendOrPostCallback ReadProjectNotesOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateProjectNotesOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteProjectNotesOperationCompleted;
        
        /// <summary>
        /// Settled-credentials flag with the same meaning as in the WSE proxy; it lets the Url
        /// setter undo default credentials only when they were turned on automatically.
        /// </summary>
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public ProjectNoteService() {
            // Going through the overriding Url property runs the local check below on every
            // assignment, this one included.
            this.Url = global::P6WSStubs.Properties.Settings.Default.P6WSStubs_Ws_P6_ProjectNote_ProjectNoteService;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                // Must follow the line above, because the UseDefaultCredentials setter sets this
                // flag to true.
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                // A non-local start means later Url changes leave the credential setting alone.
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                // The old URL is still in base.Url at this point; for example, with automatic
                // credentials, a change from localhost on port 8080 to a remote host switches them
                // off.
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
                // The base property is written directly here; writing this property again would
                // recurse.
                base.UseDefaultCredentials = value;
                // From now on the caller's choice survives any later URL change.
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public event CreateProjectNotesCompletedEventHandler CreateProjectNotesCompleted;
        
        /// <remarks/>
        public event ReadProjectNotesCompletedEventHandler ReadProjectNotesCompleted;
        
        /// <remarks/>
        public event UpdateProjectNotesCompletedEventHandler UpdateProjectNotesCompleted;
        
        /// <remarks/>
        public event DeleteProjectNotesCompletedEventHandler DeleteProjectNotesCompleted;
        
        /// <remarks/>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("CreateProjectNotes", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: global::System.Xml.Serialization.XmlArrayItemAttribute("ObjectId", IsNullable=false)]
        [return: global::System.Xml.Serialization.XmlArrayAttribute("CreateProjectNotesResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectNote/V1")]
        public int[] CreateProjectNotes([global::System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)] [global::System.Xml.Serialization.XmlArrayAttribute("CreateProjectNotes", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectNote/V1")] ProjectNote[] CreateProjectNotes1) {
            // The input notes form the bare CreateProjectNotes body; the returned ids come back as
            // the first result.
            object[] results = this.Invoke("CreateProjectNotes", new object[] {
                        CreateProjectNotes1});
            return ((int[])(results[0]));
        }
        
        /// <remarks/>
        public void CreateProjectNotesAsync(ProjectNote[] CreateProjectNotes1) {
            this.CreateProjectNotesAsync(CreateProjectNotes1, null);
        }
        
        /// <remarks/>
        public void CreateProjectNotesAsync(ProjectNote[] CreateProjectNotes1, object userState) {
            // Lazily built, as in the WSE proxy.
            if ((this.CreateProjectNotesOperationCompleted == null)) {
                this.CreateProjectNotesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateProjectNotesOperationCompleted);
            }
            this.InvokeAsync("CreateProjectNotes", new object[] {
                        CreateProjectNotes1}, this.CreateProjectNotesOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises nothing when no handler is subscribed.
        /// </summary>
        private void OnCreateProjectNotesOperationCompleted(object arg) {
            if ((this.CreateProjectNotesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateProjectNotesCompleted(this, new CreateProjectNotesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("ReadProjectNotes", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: global::System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        [return: global::System.Xml.Serialization.XmlArrayAttribute("ReadProjectNotesResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectNote/V1")]
        public ProjectNote[] ReadProjectNotes([global::System.Xml.Serialization.XmlElementAttribute("ReadProjectNotes", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectNote/V1")] ReadProjectNotes ReadProjectNotes1) {
            // Sends a single ReadProjectNotes element and casts the first result to a note array.
            object[] results = this.Invoke("ReadProjectNotes", new object[] {
                        ReadProjectNotes1});
            return ((ProjectNote[])(results[0]));
        }
        
        /// <remarks/>
        public void ReadProjectNotesAsync(ReadProjectNotes ReadProjectNotes1) {
            this.ReadProjectNotesAsync(ReadProjectNotes1, null);
        }
        
        /// <remarks/>
        public void ReadProjectNotesAsync(ReadProjectNotes ReadProjectNotes1, object userState) {
            // Each operation keeps its own delegate so completions reach the right event.
            if ((this.ReadProjectNotesOperationCompleted == null)) {
                this.ReadProjectNotesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReadProjectNotesOperationCompleted);
            }
            this.InvokeAsync("ReadProjectNotes", new object[] {
                        ReadProjectNotes1}, this.ReadProjectNotesOperationCompleted, userState);
        }
        
        private void OnReadProjectNotesOperationCompleted(object arg) {
            if ((this.ReadProjectNotesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ReadProjectNotesCompleted(this, new ReadProjectNotesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("UpdateProjectNotes", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: global::System.Xml.Serialization.XmlElementAttribute("UpdateProjectNotesResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectNote/V1")]
        public UpdateProjectNotesResponse UpdateProjectNotes([global::System.Xml.Serialization.XmlArrayAttribute("UpdateProjectNotes", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectNote/V1")] [global::System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)] ProjectNote[] UpdateProjectNotes1) {
            // Returns the single UpdateProjectNotesResponse object rather than ids.
            object[] results = this.Invoke("UpdateProjectNotes", new object[] {
                        UpdateProjectNotes1});
            return ((UpdateProjectNotesResponse)(results[0]));
        }
        
        /// <remarks/>
        public void UpdateProjectNotesAsync(ProjectNote[] UpdateProjectNotes1) {
            this.UpdateProjectNotesAsync(UpdateProjectNotes1, null);
        }
        
        /// <remarks/>
        public void UpdateProjectNotesAsync(ProjectNote[] UpdateProjectNotes1, object userState) {
            if ((this.UpdateProjectNotesOperationCompleted == null)) {
                this.UpdateProjectNotesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateProjectNotesOperationCompleted);
            }
            this.InvokeAsync("UpdateProjectNotes", new object[] {
                        UpdateProjectNotes1}, this.UpdateProjectNotesOperationCompleted, userState);
        }
        
        private void OnUpdateProjectNotesOperationCompleted(object arg) {
            if ((this.UpdateProjectNotesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateProjectNotesCompleted(this, new UpdateProjectNotesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("DeleteProjectNotes", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: global::System.Xml.Serialization.XmlElementAttribute("DeleteProjectNotesResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectNote/V1")]
        public DeleteProjectNotesResponse DeleteProjectNotes([global::System.Xml.Serialization.XmlArrayAttribute("DeleteProjectNotes", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectNote/V1")] [global::System.Xml.Serialization.XmlArrayItemAttribute("ObjectId", IsNullable=false)] int[] DeleteProjectNotes1) {
            // Only ObjectId values are sent for deletion.
            object[] results = this.Invoke("DeleteProjectNotes", new object[] {
                        DeleteProjectNotes1});
            return ((DeleteProjectNotesResponse)(results[0]));
        }
        
        /// <remarks/>
        public void DeleteProjectNotesAsync(int[] DeleteProjectNotes1) {
            this.DeleteProjectNotesAsync(DeleteProjectNotes1, null);
        }
        
        /// <remarks/>
        public void DeleteProjectNotesAsync(int[] DeleteProjectNotes1, object userState) {
            // Reuses the cached delegate after the first asynchronous delete.
            if ((this.DeleteProjectNotesOperationCompleted == null)) {
                this.DeleteProjectNotesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteProjectNotesOperationCompleted);
            }
            this.InvokeAsync("DeleteProjectNotes", new object[] {
                        DeleteProjectNotes1}, this.DeleteProjectNotesOperationCompleted, userState);
        }
        
        private void OnDeleteProjectNotesOperationCompleted(object arg) {
            if ((this.DeleteProjectNotesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Error, cancellation flag and user state reach the handler alongside the raw
                // results.
                this.DeleteProjectNotesCompleted(this, new DeleteProjectNotesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            // Forwards to the base cancellation, matched by the userState given to the Async call.
            base.CancelAsync(userState);
        }
        
        /// <summary>
        /// Same rule as the WSE proxy: local means host localhost, in any case, and port 1024 or
        /// higher.
        /// </summary>
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            // A relative or malformed non-empty URL throws here.
            System.Uri wsUri = new System.Uri(url);
            // A URL without a port gets the scheme default, for example 80 for http, so it does
            // not count as local.
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}
