namespace P6WSStubs.Ws.P6.Project
{
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Web.Services.WebServiceBinding(Name="ProjectPortBinding", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Project/V2")]
    public class ProjectServiceWse : Microsoft.Web.Services3.WebServicesClientProtocol
    {
        public ProjectServiceWse()
        {
            this.Url = global::P6WSStubs.Properties.Settings.Default.P6WSStubs_Ws_P6_Project_ProjectService;
        }

        [SoapDocumentMethod("ReadProjects", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: XmlArray("ReadProjectsResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Project/V2")]
        [return: XmlArrayItem(IsNullable=false)]
        public Project[] ReadProjects([XmlElement("ReadProjects", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Project/V2")] ReadProjects ReadProjects1)
        {
            object[] results = this.Invoke("ReadProjects", new object[] {
                        ReadProjects1});
            return ((Project[])(results[0]));
        }
    }
}
