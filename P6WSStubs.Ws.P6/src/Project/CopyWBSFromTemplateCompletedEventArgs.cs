using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Web.Services;
using System.ComponentModel;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace P6WSStubs.Ws.P6.Project
{
    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class CopyWBSFromTemplateCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal CopyWBSFromTemplateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
            base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public CopyWBSFromTemplateResponse Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((CopyWBSFromTemplateResponse)(this.results[0]));
            }
        }
    }
}
