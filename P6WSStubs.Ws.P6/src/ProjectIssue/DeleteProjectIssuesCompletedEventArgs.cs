/*
 * Carries the outcome of an asynchronous DeleteProjectIssues call to its completion handlers, and
 * hands out the typed response only when that call succeeded.
 */
namespace P6WSStubs.Ws.P6.ProjectIssue {
    using System;
    
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DeleteProjectIssuesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal DeleteProjectIssuesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public DeleteProjectIssuesResponse Result {
            get {
                // Throws instead of returning when the call failed or was cancelled, so results[0]
                // is read and cast only after a successful call.
                this.RaiseExceptionIfNecessary();
                return ((DeleteProjectIssuesResponse)(this.results[0]));
            }
        }
    }
}
