namespace P6WSStubs.Ws.P6.UDFCode
{
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Web.Services.WebServiceBinding(Name="UDFCodePortBinding", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/UDFCode/V1")]
    public class UDFCodeServiceWse : Microsoft.Web.Services3.WebServicesClientProtocol
    {
        public UDFCodeServiceWse()
        {
            this.Url = global::P6WSStubs.Properties.Settings.Default.P6WSStubs_Ws_P6_UDFCode_UDFCodeService;
        }

        [SoapDocumentMethod("ReadUDFCodes", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: XmlArray("ReadUDFCodesResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/UDFCode/V1")]
        [return: XmlArrayItem(IsNullable=false)]
        public UDFCode[] ReadUDFCodes([XmlElement("ReadUDFCodes", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/UDFCode/V1")] ReadUDFCodes ReadUDFCodes1)
        {
            object[] results = this.Invoke("ReadUDFCodes", new object[] {
                        ReadUDFCodes1});
            return ((UDFCode[])(results[0]));
        }
    }
}
