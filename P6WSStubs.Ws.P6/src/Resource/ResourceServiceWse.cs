namespace P6WSStubs.Ws.P6.Resource
{
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Web.Services.WebServiceBinding(Name="ResourcePortBinding", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Resource/V1")]
    public class ResourceServiceWse : Microsoft.Web.Services3.WebServicesClientProtocol
    {
        public ResourceServiceWse()
        {
            this.Url = global::P6WSStubs.Properties.Settings.Default.P6WSStubs_Ws_P6_Resource_ResourceService;
        }

        [SoapDocumentMethod("ReadResources", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: XmlArray("ReadResourcesResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Resource/V1")]
        [return: XmlArrayItem(IsNullable=false)]
        public Resource[] ReadResources([XmlElement("ReadResources", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Resource/V1")] ReadResources ReadResources1)
        {
            object[] results = this.Invoke("ReadResources", new object[] {
                        ReadResources1});
            return ((Resource[])(results[0]));
        }
    }
}
