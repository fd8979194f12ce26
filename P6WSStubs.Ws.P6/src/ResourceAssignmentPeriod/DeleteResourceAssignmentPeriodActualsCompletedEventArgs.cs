namespace P6WSStubs.Ws.P6.ResourceAssignmentPeriod
{
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [DesignerCategoryAttribute("code")]
    [DebuggerStepThroughAttribute()]
    public class DeleteResourceAssignmentPeriodActualsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal DeleteResourceAssignmentPeriodActualsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public DeleteResourceAssignmentPeriodActualsResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((DeleteResourceAssignmentPeriodActualsResponse)(this.results[0]));
            }
        }
    }
}
