using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Web.Services;
using System.ComponentModel;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace P6WSStubs.Ws.P6.Project
{
    [GeneratedCode("System.Xml", "4.0.30319.1026")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/Project/V2")]
    public class UpdateProjectsResponse
    {
        private bool returnField;

        public bool Return
        {
            get
            {
                return this.returnField;
            }
            set
            {
                this.returnField = value;
            }
        }
    }
}
