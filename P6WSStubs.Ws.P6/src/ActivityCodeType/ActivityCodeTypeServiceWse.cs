namespace P6WSStubs.Ws.P6.ActivityCodeType
{
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Web.Services.WebServiceBinding(Name="ActivityCodeTypePortBinding", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityCodeType/V1")]
    public class ActivityCodeTypeServiceWse : Microsoft.Web.Services3.WebServicesClientProtocol
    {
        public ActivityCodeTypeServiceWse()
        {
            this.Url = global::P6WSStubs.Properties.Settings.Default.P6WSStubs_Ws_P6_ActivityCodeTypeService_ActivityCodeTypeService;
        }

        [SoapDocumentMethod("ReadActivityCodeTypes", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: XmlArray("ReadActivityCodeTypesResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityCodeType/V1")]
        [return: XmlArrayItem(IsNullable=false)]
        public ActivityCodeType[] ReadActivityCodeTypes([XmlElement("ReadActivityCodeTypes", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityCodeType/V1")] ReadActivityCodeTypes ReadActivityCodeTypes1)
        {
            object[] results = this.Invoke("ReadActivityCodeTypes", new object[] {
                        ReadActivityCodeTypes1});
            return ((ActivityCodeType[])(results[0]));
        }
    }
}
