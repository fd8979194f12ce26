namespace P6WSStubs.Ws.P6.ActivityCode
{
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Web.Services.WebServiceBinding(Name="ActivityCodePortBinding", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityCode/V1")]
    public class ActivityCodeServiceWse : Microsoft.Web.Services3.WebServicesClientProtocol
    {
        public ActivityCodeServiceWse()
        {
            this.Url = global::P6WSStubs.Properties.Settings.Default.P6WSStubs_Ws_P6_ActivityCodeService_ActivityCodeService;
        }

        [SoapDocumentMethod("ReadActivityCodes", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: XmlArray("ReadActivityCodesResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityCode/V1")]
        [return: XmlArrayItem(IsNullable=false)]
        public ActivityCode[] ReadActivityCodes([XmlElement("ReadActivityCodes", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityCode/V1")] ReadActivityCodes ReadActivityCodes1)
        {
            object[] results = this.Invoke("ReadActivityCodes", new object[] {
                        ReadActivityCodes1});
            return ((ActivityCode[])(results[0]));
        }
    }
}
